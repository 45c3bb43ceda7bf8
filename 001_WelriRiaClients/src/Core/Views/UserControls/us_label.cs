/*
 * Wraps a centred Label in a borderless Frame and exposes Text, FontSize, background and corner
 * radius as bindable properties. Each property's change handler copies the new value onto the
 * inner Label or Frame. A label is filled in one of two ways. From a layout file's ULabel, it sets
 * those properties directly. From a DSP module, Text is bound one-way to the channel or module
 * property named in BindingProperties.
 */
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.InfiniteModels;
using WelriRia.Clients.InfiniteModels.DSPModels;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Views.UserControls
{
    /// <summary>
    /// A line of text on a rounded background: a layout file's static text, a mixer's In/Out
    /// caption, or (as a LevelLabel) a channel value bound through BindingProperties.
    /// </summary>
    public class us_label : BindView
    {
        /// <summary>
        /// Xamarin runs a change handler only when the new value differs from the current one, so
        /// each default here equals the inner control's starting value: null text, font size 12,
        /// Transparent background and corner 0. If a default differed, setting the property to that
        /// default would never reach the control.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(us_label), null,
            propertyChanged: (bindable, oldValue, newValue) => ((us_label)bindable).label.Text = (string)newValue);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(us_label), 12d,
            propertyChanged: (bindable, oldValue, newValue) => ((us_label)bindable).label.FontSize = (double)newValue);
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }

        public static readonly BindableProperty MBackgroundProperty = BindableProperty.Create("MBackground", typeof(Color), typeof(us_label), Color.Transparent,
            propertyChanged: (bindable, oldValue, newValue) => ((us_label)bindable).frame.BackgroundColor = (Color)newValue);
        public Color MBackground { get => (Color)GetValue(MBackgroundProperty); set => SetValue(MBackgroundProperty, value); }

        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(float), typeof(us_label), 0f,
            propertyChanged: (bindable, oldValue, newValue) => ((us_label)bindable).frame.CornerRadius = (float)newValue);
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }

        private readonly Label label = new Label { FontSize = 12d, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
        private readonly Frame frame = new Frame { Padding = 0, HasShadow = false, CornerRadius = 0f, BackgroundColor = Color.Transparent };

        public us_label()
        {
            // The Frame holds the Label and becomes the view's content once, here; after that the
            // bindable properties only change these two existing controls.
            frame.Content = label;
            Content = frame;
        }

        /// <summary>
        /// Applies the layout file's text, colours, size and corner; a font size of 0 keeps the
        /// current one.
        /// </summary>
        public void BindData(ULabel uLabel)
        {
            Text = uLabel.UTitle;
            // Text colour has no bindable property and goes straight to the inner Label, so the
            // Text binding set up later leaves it alone.
            label.TextColor = uLabel.UTextColor;
            // A font size of 0 or less leaves the current size, which is 12 unless something set
            // it before.
            if (uLabel.UFontSize > 0)
            {
                FontSize = uLabel.UFontSize;
            }
            MBackground = uLabel.UBackground;
            CornerRadius = uLabel.UCornerRadius;
        }

        /// <summary>
        /// Binds Text to the channel at InIndex (or to the module when it has none) through the
        /// TextProperty entry of BindingProperties, "path|format". Labels without
        /// BindingProperties keep their text.
        /// </summary>
        public override void BindData(BaseParam baseParam)
        {
            if (BindingProperties == null)
            {
                return;
            }
            // The binding source starts as the whole module. The switch narrows it to one channel
            // only when the module type, the object's class and InIndex all fit. Otherwise, and
            // for any module type not listed, the label binds to the module itself.
            object param = baseParam;
            switch (DSPModuleType)
            {
                case Enum_DSPModuleType.AnaInput:
                case Enum_DSPModuleType.DanteInput:
                case Enum_DSPModuleType.USBInput:
                case Enum_DSPModuleType.AECInput:
                    // For example, AnaInput with InIndex 2 and an InputSource of 4 channels binds
                    // to ChanInputList[2]; InIndex 4 or -1 falls back to the module.
                    if (InIndex >= 0 && baseParam is InputSource input && input.ChanInputList.Count > InIndex)
                        param = input.ChanInputList[InIndex];
                    break;
                case Enum_DSPModuleType.AnaOutput:
                case Enum_DSPModuleType.DanteOutput:
                case Enum_DSPModuleType.USBOutput:
                    if (InIndex >= 0 && baseParam is OutputSource output && output.ChanOutputList.Count > InIndex)
                        param = output.ChanOutputList[InIndex];
                    break;
                case Enum_DSPModuleType.Meter:
                    if (InIndex >= 0 && baseParam is Meter meter && meter.ChanMeterList.Count > InIndex)
                        param = meter.ChanMeterList[InIndex];
                    break;
                case Enum_DSPModuleType.AEC:
                    if (InIndex >= 0 && baseParam is AEC aec && aec.ChanInputList.Count > InIndex)
                        param = aec.ChanInputList[InIndex];
                    break;
            }
            if (BindingProperties.TryGetValue(EnumCtrlProperty.TextProperty, out string bindField))
            {
                // "Level|{0:F1}" gives Path Level and StringFormat {0:F1}; without '|' there is no
                // format, and parts after the second are ignored.
                string[] paths = bindField.Split('|');
                // One-way: changes on the source update Text, but Text never writes back. A second
                // call replaces the earlier binding on TextProperty.
                SetBinding(TextProperty, new Binding
                {
                    Source = param,
                    Path = paths[0],
                    StringFormat = paths.Length > 1 ? paths[1] : null,
                    Mode = BindingMode.OneWay
                });
            }
        }
    }
}

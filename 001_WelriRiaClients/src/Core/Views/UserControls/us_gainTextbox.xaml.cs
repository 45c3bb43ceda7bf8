/*
 * A gain entry box that shows a float as text with one decimal place and commits typed input to
 * the bindable Value only when editing completes. On completion the input is clamped to
 * MinValue–MaxValue (by default -60 to 24). BindData picks a data object, which is either a DSP
 * parameter or one of its channels, and binds both Value and the entry's text to that object's
 * Gain. Value is bound two-way, so a committed entry writes back into Gain, while the text binding
 * is one-way. Four SkiaSharp paint handlers draw gradient shading from each edge, and the
 * remaining bindable properties copy colours, sizes and corner radius onto the inner entry and
 * frame.
 */
using WelriRia.Clients.InfiniteModels.DSPModels;
using WelriRia.Clients.InfiniteModels;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.Controls;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_gainTextbox : BindView
    {

        /// <summary>
        /// Value defaults to 0 and binds two-way by default, so a committed edit flows back to
        /// whatever source is bound to it.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(float), typeof(us_gainTextbox), 0f, BindingMode.TwoWay, propertyChanged:OnValueChanged);

        public float Value
        {
            get { return (float)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Reformats the entry text whenever Value changes, so a change from the binding source
        /// also updates the box; for example, -6 shows as "-6.0".
        /// </summary>
        private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_gainTextbox us = (us_gainTextbox)bindable;


            if (newValue != null)
            {
                us.tbox_gain.Text = string.Format("{0:N1}", newValue);
            }

        }


        /// <summary>
        /// These limits are read only when an edit is committed, in Tbox_gain_Completed. Setting
        /// Value directly is not clamped.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create("MaxValue", typeof(float), typeof(us_gainTextbox), defaultValue: 24f, BindingMode.TwoWay);

        public override float MaxValue
        {
            get { return (float)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public static readonly BindableProperty MinValueProperty = BindableProperty.Create("MinValue", typeof(float), typeof(us_gainTextbox), defaultValue: -60f, BindingMode.TwoWay);

        public override float MinValue
        {
            get { return (float)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }


        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(us_gainTextbox)
            ,defaultValue:Color.White,BindingMode.TwoWay,propertyChanged:OnTextColorChanged);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// Applies the same colour to both the text and the placeholder, so an empty box keeps the
        /// colour of the filled one.
        /// </summary>
        private static void OnTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null) return;
            us_gainTextbox us = (us_gainTextbox)bindable;
            us.tbox_gain.TextColor = (Color)(newValue);
            us.tbox_gain.PlaceholderColor = (Color)(newValue);
        }

        public static readonly BindableProperty MBackgroundProperty = BindableProperty.Create("MBackground", typeof(Color), typeof(us_gainTextbox)
            , defaultValue: Color.Transparent, BindingMode.TwoWay, propertyChanged: OnMBackgroundChanged);

        public Color MBackground
        {
            get { return (Color)GetValue(MBackgroundProperty); }
            set { SetValue(MBackgroundProperty, value); }
        }

        private static void OnMBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null) return;
            us_gainTextbox us = (us_gainTextbox)bindable;
            us.frame_border.BackgroundColor  = (Color)(newValue);
        }

        public static readonly BindableProperty CornerProperty = BindableProperty.Create("Corner", typeof(float), typeof(us_gainTextbox)
            , defaultValue:0f, BindingMode.TwoWay, propertyChanged: OnCornerValueChanged);

        public float Corner
        {
            get { return (float)GetValue(CornerProperty); }
            set { SetValue(CornerProperty, value); }
        }

        /// <summary>
        /// The boxed float is converted to float through its string form before it is assigned to
        /// the frame's CornerRadius. This is separate from the fixed _corner used by the canvas
        /// drawings.
        /// </summary>
        private static void OnCornerValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null) return;
            us_gainTextbox us = (us_gainTextbox)bindable;
            us.frame_border.CornerRadius = float.Parse(newValue.ToString());
        }

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(float), typeof(us_gainTextbox)
            , defaultValue: 10f, BindingMode.TwoWay, propertyChanged: OnFontSizeChanged);

        public float FontSize
        {
            get { return (float)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }



        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create("BorderWidth", typeof(float), typeof(us_gainTextbox)
            , defaultValue: 1f, BindingMode.TwoWay, propertyChanged: OnBorderWidthValueChanged);

        public float BorderWidth
        {
            get { return (float)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }


        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(us_gainTextbox)
           , defaultValue: Color.Black, BindingMode.TwoWay, propertyChanged: OnBorderColorChanged);

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }


        private static void OnBorderColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null) return;
            us_gainTextbox us = (us_gainTextbox)bindable;
            us.frame_border.BorderColor = (Color)(newValue);
        }

        private static void OnBorderWidthValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null) return;
        }
        /// <summary>
        /// The boxed float is converted to float through its string form and pushed to the inner
        /// entry's FontSize.
        /// </summary>
        private static void OnFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null) return;
            us_gainTextbox us = (us_gainTextbox)bindable;
            var font = float.Parse(newValue.ToString());
             us.tbox_gain.FontSize = font;
        }

        public EnumSystemCmdType ChanType { get; set; }

        public us_gainTextbox()
        {
            InitializeComponent();
            registEvent();
        }

        /// <summary>
        /// Called after InitializeComponent, because tbox_gain only exists once the XAML has been
        /// loaded.
        /// </summary>
        private void registEvent()
        {
            tbox_gain.Completed += Tbox_gain_Completed;

        }

        /// <summary>
        /// _bgColor is the end colour of every edge gradient, and _shadowColor is the start colour
        /// of the top, right and bottom gradients.
        /// </summary>
        private SKColor _bgColor = SKColor.Parse("#00000000");
        private SKColor _shadowColor = SKColor.Parse("#88000000");

        /// <summary>
        /// A fixed corner radius for all four canvas drawings. It does not follow the Corner
        /// property.
        /// </summary>
        private float _corner = 6.0f;

        /// <summary>
        /// Commits the typed text. The trimmed text is parsed with float.TryParse, clamped, and
        /// stored in Value. For example, with MaxValue 24, typing "30" stores 24 and shows "24.0".
        /// Unparseable text such as "abc" is replaced by the current Value, formatted with N1.
        /// </summary>
        private void Tbox_gain_Completed(object sender, EventArgs e)
        {
            if (float.TryParse(tbox_gain.Text.Trim(), out var val))
            {
                if (val > this.MaxValue)
                {
                    val = this.MaxValue;
                }
                else if (val < this.MinValue)
                {
                    val = this.MinValue;
                }
                Value = val;
                // A clamp to the value already held raises no change, so the box is set here too.
                tbox_gain.Text = string.Format("{0:N1}", Value);
            }
            else
            {
                tbox_gain.Text = string.Format("{0:N1}", Value);
            }
            

        }

        /// <summary>
        /// Binds the entry text to "Gain" on the control's own binding context, two-way and
        /// formatted with N1. The entry is then given the same context so that the path resolves.
        /// </summary>
        private void Us_gainTextbox_BindingContextChanged(object sender, EventArgs e)
        {
            tbox_gain.SetBinding(Entry.TextProperty, "Gain", BindingMode.TwoWay, stringFormat: "{0:N1}");
            tbox_gain.BindingContext = BindingContext;
        }

        /// <summary>
        /// Fills the canvas with a horizontal gradient from opaque black at the left edge to
        /// _bgColor at the horizontal midpoint. Clamp mode holds _bgColor across the rest of the
        /// width. For a width of 101, integer division puts the midpoint at x = 50.
        /// </summary>
        private void CanvasView_left_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;


            SKPoint start = new SKPoint(0, 0);
            SKPoint end = new SKPoint(info.Width / 2, 0);
            canvas.Clear();

            SKColor[] colors =
            {
                SKColors.Black,_bgColor
            };

            SKShaderTileMode mode = SKShaderTileMode.Clamp;

            using (SKPaint paint = new SKPaint())
            {
                paint.Shader = SKShader.CreateLinearGradient(start, end, colors, null, mode);
                canvas.DrawRoundRect(info.Rect, _corner, _corner, paint);
            }
        }

        /// <summary>
        /// Fills the canvas with a vertical gradient from _shadowColor at the top edge to _bgColor
        /// at half the height. Clamp mode keeps the lower half at _bgColor.
        /// </summary>
        private void CanvasView_top_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;


            SKPoint start = new SKPoint(0, 0);
            SKPoint end = new SKPoint(0, info.Height / 2);
            canvas.Clear();

            SKColor[] colors =
            {
                _shadowColor,_bgColor
            };

            SKShaderTileMode mode = SKShaderTileMode.Clamp;

            using (SKPaint paint = new SKPaint())
            {
                paint.Shader = SKShader.CreateLinearGradient(start, end, colors, null, mode);
                canvas.DrawRoundRect(info.Rect, _corner, _corner, paint);
            }
        }

        /// <summary>
        /// Fills the canvas with a gradient from _shadowColor at the right edge to _bgColor at the
        /// midpoint. The gradient runs right to left because the start point is at x = Width.
        /// </summary>
        private void CanvasView_right_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;


            SKPoint start = new SKPoint(info.Width, 0);
            SKPoint end = new SKPoint(info.Width / 2, 0);
            canvas.Clear();

            SKColor[] colors =
            {
                _shadowColor,_bgColor
            };

            SKShaderTileMode mode = SKShaderTileMode.Clamp;

            using (SKPaint paint = new SKPaint())
            {
                paint.Shader = SKShader.CreateLinearGradient(start, end, colors, null, mode);
                canvas.DrawRoundRect(info.Rect, _corner, _corner, paint);
            }
        }

        /// <summary>
        /// Fills the canvas with a gradient from _shadowColor at the bottom edge to _bgColor at
        /// half the height, running bottom to top.
        /// </summary>
        private void CanvasView_bottom_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;


            SKPoint start = new SKPoint(0, info.Height);
            SKPoint end = new SKPoint(0, info.Height / 2);
            canvas.Clear();

            SKColor[] colors =
            {
                _shadowColor,_bgColor
            };

            SKShaderTileMode mode = SKShaderTileMode.Clamp;

            using (SKPaint paint = new SKPaint())
            {
                paint.Shader = SKShader.CreateLinearGradient(start, end, colors, null, mode);
                canvas.DrawRoundRect(info.Rect, _corner, _corner, paint);
            }
        }


        /// <summary>
        /// Chooses the object whose Gain property is bound, then wires Value and the entry text to
        /// it.
        /// </summary>
        public override void BindData(BaseParam baseParam)
        {
            var data = (object)baseParam;
            // For each listed module type, InIndex selects one channel from the matching list when
            // it is at least 0 and less than the list's Count. For example, a Gain with four
            // ChanInputList entries and InIndex 2 binds ChanInputList[2]. With InIndex 5, a
            // negative index, a failed cast, or any other module type, data stays the whole
            // parameter object, and "Gain" is resolved on that object instead.
            switch (DSPModuleType)
            {
                case Enum_DSPModuleType.AnaInput:
                case Enum_DSPModuleType.DanteInput:
                case Enum_DSPModuleType.USBInput:
                case Enum_DSPModuleType.AECInput:
                    var inputBaseParam = data as InputSource;
                    if (InIndex >= 0 && inputBaseParam != null)
                    {
                        if (inputBaseParam.ChanInputList.Count > InIndex)
                        {
                            data = inputBaseParam.ChanInputList[InIndex];
                        }
                    }
                    break;
                case Enum_DSPModuleType.AnaOutput:
                case Enum_DSPModuleType.DanteOutput:
                case Enum_DSPModuleType.USBOutput:
                    var outputBaseParam = data as OutputSource;
                    if (InIndex >= 0 && outputBaseParam != null)
                    {
                        if (outputBaseParam.ChanOutputList.Count > InIndex)
                        {
                            data = outputBaseParam.ChanOutputList[InIndex];
                        }
                    }
                    break;
                case Enum_DSPModuleType.Gain:
                    var gainBase = data as Gain;
                    if (InIndex >= 0 && gainBase != null)
                    {
                        if (gainBase.ChanInputList.Count > InIndex)
                        {
                            data = gainBase.ChanInputList[InIndex];
                        }
                    }
                    break;
                case Enum_DSPModuleType.Meter:
                    var meter= data as Meter;
                    if (InIndex >= 0 && meter != null)
                    {
                        if (meter.ChanMeterList.Count > InIndex)
                        {
                            data = meter.ChanMeterList[InIndex];
                        }
                    }
                    break;
            }

            // Value is bound two-way to data.Gain, so setting Value in Tbox_gain_Completed writes
            // the clamped number back into the model.
            var bindGain = new Binding { Source = data, Path = "Gain", Mode = BindingMode.TwoWay };

            this.SetBinding(ValueProperty, bindGain);

            // The entry text is bound only one-way, so keystrokes do not reach the model. Edits
            // are committed only through the Completed handler and Value. The path "Gain" resolves
            // against the entry's BindingContext, which is set to data two lines below.
            tbox_gain.SetBinding(Entry.TextProperty, "Gain", BindingMode.OneWay, stringFormat: "{0:N1}");
            this.BindingContext = data;
            tbox_gain.BindingContext = this.BindingContext;
        }

        /// <summary>
        /// Gives callers direct access to the inner entry, for example to attach their own
        /// handlers.
        /// </summary>
        public ExtendedEntry GetGainTbx()
        {
            return tbox_gain;
        }
    }
}

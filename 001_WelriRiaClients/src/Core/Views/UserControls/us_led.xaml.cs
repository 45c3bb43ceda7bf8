/*
 * An LED indicator control that shows a float Value as one of four colour bands measured against
 * MinValue and MaxValue, or, for status LEDs, switches between the related label's foreground and
 * background colours through IsActive. BindData picks the binding source: for the listed DSP
 * module types it narrows the passed parameter to the channel at InIndex. It then binds the
 * configured Value path two-way to that source, so later source changes flow into ValueChanged and
 * recolour the box. Meter frames arriving through IMeterReciver are passed on to the whole stored
 * parameter, not to the narrowed channel.
 */
using WelriRia.Clients.InfiniteModels;
using WelriRia.Common;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_led : BindView, IMeterReciver
    {
        /// <summary>
        /// Holds the un-narrowed parameter from BindData so that ReceiveMeter can forward to it;
        /// until BindData runs it is null and incoming meter frames are dropped.
        /// </summary>
        BaseParam mBaseParam;

        /// <summary>
        /// Written by ValueChanged with the current colour band, and declared two-way so a binding
        /// can read the band back.
        /// </summary>
        public static readonly BindableProperty ValueLevelProperty =
            BindableProperty.Create(propertyName: "ValueLevel",returnType: typeof(Enum_ValueLevel), declaringType: typeof(us_led), defaultValue: Enum_ValueLevel.GRAY, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Each change runs ValueChanged, which recolours the box; assigning the value it already
        /// holds raises no change, so the colour is left as it is.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(propertyName: "Value",
                returnType: typeof(float),
                declaringType: typeof(us_led),
                defaultValue: 0f,
                defaultBindingMode: BindingMode.TwoWay
                ,propertyChanged: ValueChanged
                );


        /// <summary>
        /// Its handler recolours the box only when RelateBtnType is StatusLED; for other LEDs the
        /// flag is just stored.
        /// </summary>
        public static BindableProperty IsActiveProperty =
            BindableProperty.Create(
                propertyName: "IsActive",
                returnType: typeof(bool),
                declaringType: typeof(us_led),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnIsActiveChanged);

        static void OnIsActiveChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var ctrl = bindable as us_led;

            // RelateIFControl is read as an IFLabel here, and its FgGround and BgGround strings
            // are used as hex colours.
            if (ctrl.RelateBtnType == RelateBtnType.StatusLED)
            {
                bool isActive = (bool)newValue;
                if (isActive)
                {
                    // Active shows the label's foreground colour and inactive its background
                    // colour, so the label's colours define both LED states.
                    ctrl.boxview_background.BackgroundColor = Color.FromHex((ctrl.RelateIFControl as IFLabel).FgGround);
                }
                else
                {
                    ctrl.boxview_background.BackgroundColor = Color.FromHex((ctrl.RelateIFControl as IFLabel).BgGround);
                }
            }
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set
            {
                SetValue(IsActiveProperty, value);
            }
        }

        public float Value
        {
            get => (float)GetValue(ValueProperty);
            set
            {
                SetValue(ValueProperty, value);
            }
        }

       public Enum_ValueLevel ValueLevel
        {
            get => (Enum_ValueLevel)GetValue(ValueLevelProperty);
            set
            {
                SetValue(ValueLevelProperty, value);
            }
        }


        static void ValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var ctrl = bindable as us_led;
            if (ctrl != null)
            {
                // The band thresholds are the minimum and the points at 70% and 85% of the span.
                // With Min -60 and Max 0, they are -60, -18 and -9. A value of -5 is red, -12 is
                // yellow, -30 is green, and -60 is gray, because every comparison is strictly
                // greater-than.
                double[] arr = new double[] { ctrl.MinValue, (ctrl.MaxValue - ctrl.MinValue) * 0.7 + ctrl.MinValue, (ctrl.MaxValue - ctrl.MinValue) * 0.85 + ctrl.MinValue };
                if ( arr.Length > 2 )
                {
                    if (ctrl.Value > arr[2])
                    {
                        ctrl.ValueLevel = Enum_ValueLevel.RED;
                        ctrl.boxview_background.BackgroundColor = Color.Red;
                    }
                    else if (ctrl.Value > arr[1])
                    {
                        ctrl.ValueLevel = Enum_ValueLevel.YELLOW;
                        ctrl.boxview_background.BackgroundColor = Color.Yellow;
                    }
                    else if (ctrl.Value > arr[0])
                    {
                        ctrl.ValueLevel = Enum_ValueLevel.GREEN;
                        ctrl.boxview_background.BackgroundColor = Color.GreenYellow;
                    }
                    else
                    {
                        ctrl.ValueLevel = Enum_ValueLevel.GRAY;
                        ctrl.boxview_background.BackgroundColor = Color.FromHex("#616161");
                    }
                }
            }
        }


        public us_led()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Width and height both take MWidth, and the corner radius is half of it, so the box draws
        /// as a circle; an MWidth of 20 gives a 20 by 20 box with radius 10.
        /// </summary>
        public void SetLEDSize(IFLabel ifLabel)
        {
            this.boxview_background.WidthRequest = ifLabel.MWidth;
            this.boxview_background.HeightRequest = ifLabel.MWidth;
            this.boxview_background.CornerRadius = (float)ifLabel.MWidth / 2f;

            // A status LED starts in the label's inactive background colour, matching the IsActive
            // default of false.
            if (RelateBtnType == RelateBtnType.StatusLED)
            {
                boxview_background.BackgroundColor = Color.FromHex((RelateIFControl as IFLabel).BgGround);
            }
        }

        public override void BindData(BaseParam baseParam)
        {
            object srcObj = baseParam;
            mBaseParam = baseParam;
            // Each case swaps in the channel at InIndex only when the cast succeeds and the index
            // is in range; otherwise, and for module types not listed, srcObj stays the whole
            // parameter.
            switch (this.DSPModuleType)
            {
                case Enum_DSPModuleType.AnaInput:
                case Enum_DSPModuleType.DanteInput:
                case Enum_DSPModuleType.USBInput:
                case Enum_DSPModuleType.AECInput:
                    {
                        var inputSource = baseParam as InfiniteModels.DSPModels.InputSource;
                        if (this.InIndex >= 0 && inputSource != null && inputSource.ChanInputList.Count > this.InIndex)
                        {
                            srcObj = inputSource.ChanInputList[this.InIndex];
                        }
                    }
                    break;
                case Enum_DSPModuleType.AnaOutput:
                case Enum_DSPModuleType.DanteOutput:
                case Enum_DSPModuleType.USBOutput:
                    {
                        var outputSource = baseParam as InfiniteModels.DSPModels.OutputSource;
                        if (this.InIndex >= 0 && outputSource != null && outputSource.ChanOutputList.Count > this.InIndex)
                        {
                            srcObj = outputSource.ChanOutputList[this.InIndex];
                        }
                    }
                    break;
                case Enum_DSPModuleType.Gain:
                    {
                        var gain = baseParam as InfiniteModels.DSPModels.Gain;
                        if (this.InIndex >= 0 && gain != null && gain.ChanInputList.Count > this.InIndex)
                        {
                            srcObj = gain.ChanInputList[this.InIndex];
                        }
                    }
                    break;
                case Enum_DSPModuleType.Meter:
                    {
                        var meter = baseParam as InfiniteModels.DSPModels.Meter;
                        if (this.InIndex >= 0 && meter != null && meter.ChanMeterList.Count  > this.InIndex)
                        {
                            srcObj = meter.ChanMeterList[this.InIndex];
                        }
                    }
                    break;
                case Enum_DSPModuleType.AEC:
                    {
                        var aec = baseParam as InfiniteModels.DSPModels.AEC;
                        if (this.InIndex >= 0 && aec != null && aec.ChanInputList.Count > this.InIndex)
                        {
                            srcObj = aec.ChanInputList[this.InIndex];
                        }
                    }
                    break;



            }

            foreach (var bdProperty in this.BindingProperties.Keys)
            {
                // A binding string may hold several '|'-separated parts; only the first is used,
                // as the property path on srcObj.
                string[] paths = this.BindingProperties[bdProperty].Split('|');
                Binding binding = new Binding
                {
                    Source = srcObj,
                    Path = paths[0],
                    Mode = BindingMode.TwoWay,
                    
                };
                // Only ValueProperty gets a binding; any other configured key is passed over.
                switch (bdProperty)
                {
                    case EnumCtrlProperty.ValueProperty:
                        this.SetBinding(ValueProperty, binding);
                        break;
                    default:
                        break;
                }
            }
            // Setting the context to the same source lets bindings declared in the XAML resolve
            // against the chosen channel as well.
            this.BindingContext = srcObj;
        }

        /// <summary>
        /// The raw array is handed unchanged to the stored parameter, cast to IMeterReciver, rather
        /// than to the channel chosen in BindData.
        /// </summary>
        public void ReceiveMeter(float[] data)
        {
            if(mBaseParam != null)
            {
                (mBaseParam as IMeterReciver).ReceiveMeter(data);
            }
        }

    }
}

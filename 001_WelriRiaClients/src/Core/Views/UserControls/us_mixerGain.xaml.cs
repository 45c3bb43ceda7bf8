/*
 * Combines a marked slider (slider_gain) and a gain text box (gainTxt) over a background box into
 * one mixer gain control. Its bindable properties pass values to the child controls through change
 * callbacks. MaxValue and MinValue reach only the slider, while the limit pair, the text colour
 * and the background and corner settings each reach specific children. BindData and BindNlpData
 * attach the data context only when both InIndex and OutIndex are non-negative. Otherwise they
 * leave the current BindingContext untouched.
 */
using WelriRia.Clients.InfiniteModels.DSPModels;
using Xamarin.Forms;
using WelriRia.Clients.InfiniteModels;
using WelriRia.Clients.Core.DSPModels;
using MainMixer = WelriRia.Clients.InfiniteModels.DSPModels.MainMixer;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class us_mixerGain : BindView
    {
        public int ChanDir = 0; //mixer通道号：0为output，1为input
        #region 可编辑的属性
        /// <summary>
        /// Color.FromHex reads an eight-digit value as ARGB, so the default is white text at alpha
        /// 0x33, which is mostly transparent.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create("TextColor",
                typeof(Color),
                typeof(us_mixerGain),
                Color.FromHex("#33ffffff"),
                BindingMode.TwoWay,
                propertyChanged: OnTextColorChanged);
        public static readonly BindableProperty CornerProperty =
            BindableProperty.Create("Corner",
                typeof(float),
                typeof(us_mixerGain),
                0f,
                BindingMode.TwoWay,
                propertyChanged: OnCornerValueChanged);
        public static readonly BindableProperty MBackgroundProperty =
            BindableProperty.Create("MBackground",
                typeof(Color),
                typeof(us_mixerGain),
                Color.Transparent,
                BindingMode.TwoWay,
                propertyChanged: OnMBackgroundChanged);
        /// <summary>
        /// The default marks run from 24 down to -60 in steps of 12, matching the MaxValue and
        /// MinValue defaults. The string reaches the slider unchanged, so any parsing happens
        /// there.
        /// </summary>
        public static readonly BindableProperty MarkValuesProperty =
            BindableProperty.Create("MarkValues",
                typeof(string),
                typeof(us_mixerGain),
                "24,12,0,-12,-24,-36,-48,-60",
                BindingMode.OneWay,
                propertyChanged: OnMarkValuesChanged);
        /// <summary>
        /// A propertyChanged callback does not run for a default value. The slider therefore keeps
        /// its own range until MaxValue or MinValue is set to a different value.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty =
            BindableProperty.Create("MaxValue",
                typeof(float),
                typeof(us_mixerGain),
                24.0f,
                propertyChanged: OnMaxValueChanged);
        public static readonly BindableProperty MinValueProperty =
            BindableProperty.Create("MinValue",
                typeof(float),
                typeof(us_mixerGain),
                -60.0f,
                propertyChanged: OnMinValueChanged);
        /// <summary>
        /// Unlike MaxValue and MinValue, the limit pair also sets the text box's own range. The
        /// typed value and the slider are bounded by the same numbers.
        /// </summary>
        public static readonly BindableProperty MaxValueLimitProperty =
            BindableProperty.Create("MaxValueLimit",
                typeof(float),
                typeof(us_mixerGain),
                24.0f,
                BindingMode.TwoWay,
                propertyChanged: OnMaxValueLimitChanged);
        public static readonly BindableProperty MinValueLimitProperty =
            BindableProperty.Create("MinValueLimit",
                typeof(float),
                typeof(us_mixerGain),
                -60.0f,
                BindingMode.TwoWay,
                propertyChanged: OnMinValueLimitChanged);
        public float Corner
        {
            get { return (float)GetValue(CornerProperty); }
            set { SetValue(CornerProperty, value); }
        }
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }
        public Color MBackground
        {
            get { return (Color)GetValue(MBackgroundProperty); }
            set { SetValue(MBackgroundProperty, value); }
        }
        /// <summary>
        /// Overrides the base view's range so that reads and writes go through the bindable
        /// property and fire OnMaxValueChanged.
        /// </summary>
        public override float MaxValue
        {
            get { return (float)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        public override float MinValue
        {
            get { return (float)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        public float MaxValueLimit
        {
            get { return (float)GetValue(MaxValueLimitProperty); }
            set { SetValue(MaxValueLimitProperty, value); }
        }
        public float MinValueLimit
        {
            get { return (float)GetValue(MinValueLimitProperty); }
            set { SetValue(MinValueLimitProperty, value); }
        }
        public string MarkValues
        {
            get { return (string)GetValue(MarkValuesProperty); }
            set { SetValue(MarkValuesProperty, value); }
        }
        private static void OnMaxValueChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            us_mixerGain cntrl = (us_mixerGain)bindable;
            // The value arrives boxed as object. The check keeps a null from reaching the unboxing
            // cast, where it would throw.
            if (newValue != null)
            {
                cntrl.slider_gain.MaxValue = (float)newValue;
            }
        }
        private static void OnMinValueChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            us_mixerGain cntrl = (us_mixerGain)bindable;
            if (newValue != null)
            {
                cntrl.slider_gain.MinValue = (float)newValue;
            }
        }
        private static void OnMaxValueLimitChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            us_mixerGain cntrl = (us_mixerGain)bindable;
            if (newValue != null)
            {
                cntrl.slider_gain.MaxValueLimit = (float)newValue;
                cntrl.gainTxt.MaxValue = (float)newValue;
            }
        }
        private static void OnMinValueLimitChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            us_mixerGain cntrl = (us_mixerGain)bindable;
            if (newValue != null)
            {
                cntrl.slider_gain.MinValueLimit = (float)newValue;
                cntrl.gainTxt.MinValue = (float)newValue;
            }
        }
        /// <summary>
        /// One colour is applied to both children so the text box and the slider marks always
        /// match.
        /// </summary>
        private static void OnTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_mixerGain cntrl = (us_mixerGain)bindable;
            if (newValue != null)
            {
                cntrl.gainTxt.TextColor = (Color)newValue;
                cntrl.slider_gain.TextColor = (Color)newValue;
            }
        }
        private static void OnMBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_mixerGain cntrl = (us_mixerGain)bindable;
            if (newValue != null)
            {
                cntrl.boxview_background.BackgroundColor = (Color)newValue;
            }
        }
        private static void OnCornerValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_mixerGain cntrl = (us_mixerGain)bindable;
            if (newValue != null)
            {
                // The float is converted through its text form to a number that sets one uniform
                // radius on all four corners of the background box.
                cntrl.boxview_background.CornerRadius = float.Parse(newValue.ToString());
            }
        }
        private static void OnMarkValuesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_mixerGain cntrl = (us_mixerGain)bindable;
            // Unlike the other callbacks, this one does not check for null. A null string is
            // passed straight to the slider.
            cntrl.slider_gain.MarkValues = (string)newValue;
        }
        #endregion
        public us_mixerGain()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Forwards the thumb size to the inner slider. This control applies no scaling or checks
        /// of its own.
        /// </summary>
        public void SetThumbSizeOfNlp(float thumbBackGroudWidth, float thumbBackGroudHeight)
        {
            slider_gain.SetThumbSizeOfNlp(thumbBackGroudWidth, thumbBackGroudHeight);
        }
        /// <summary>
        /// Gives callers direct access to the inner slider for settings this control does not wrap.
        /// </summary>
        public us_sliderWithMark SliderGain { get { return slider_gain; } }
        /// <summary>
        /// The parameter is cast with "as", so anything other than a MainMixer leaves the context
        /// unchanged. For example, InIndex 2 and OutIndex 0 select cell InputGain[2, 0].
        /// </summary>
        public override void BindData(BaseParam baseParam)
        {
            IRouter router = baseParam as IRouter;
            if (InIndex >= 0 && OutIndex >= 0)
            {
                if (router is MainMixer)
                {
                    BindingContext = (router as MainMixer).InputGain[InIndex, OutIndex];

                }
            }
        }
        /// <summary>
        /// Both children bind Gain two-way on the same MixerData object. Moving the slider updates
        /// the text box through the shared source, and typing in the text box moves the slider.
        /// </summary>
        public void BindNlpData(MixerData dataContext)
        {
            if (InIndex >= 0 && OutIndex >= 0)
            {
                BindingContext = dataContext;
                // The explicit source ties this binding to dataContext regardless of gainTxt's own
                // BindingContext.
                gainTxt.SetBinding(us_gainTextbox.ValueProperty, new Binding("Gain", BindingMode.TwoWay, source: dataContext));
                // The inner Entry only displays Gain, with one decimal place in the current
                // culture's number format. For example, -12.345 shows as "-12.3". Writes go back
                // through the two-way Value binding above.
                gainTxt.GetGainTbx().SetBinding(Entry.TextProperty, "Gain", BindingMode.OneWay, stringFormat: "{0:N1}");
                gainTxt.GetGainTbx().BindingContext = dataContext;
                // This binding has no source, so it resolves against the BindingContext assigned
                // on the next line.
                slider_gain.SetBinding(us_sliderWithMark.ValueProperty, new Binding("Gain", BindingMode.TwoWay, stringFormat: "{0:N1}"));
                slider_gain.BindingContext = dataContext;

            }
        }
    }
}

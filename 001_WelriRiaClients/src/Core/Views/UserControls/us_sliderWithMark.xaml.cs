/*
 * Implements a vertical slider that links knob position to the edited value through a
 * piecewise-linear scale. The mark values (MarkValues, parsed into ascending DividedPoints) are
 * spread evenly over the MinValue..MaxValue track, so uneven gaps between marks get equal screen
 * space. A drag arrives from us_panContainer as a fraction from the top, becomes a track value and
 * then, through calcRealValue, becomes Value. Setting Value from outside runs the mapping
 * backwards in OnValueChanged and writes the fraction to us_panContainer.Pos, while
 * isValueChanging, isRealValueChanging and _valueChangedLock keep the two directions from feeding
 * each other. Three SkiaSharp paint handlers draw tick lines, mark labels and the base64 thumb
 * image, and BindData binds Value and the limits to a channel chosen from a DSP parameter.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Net;
using Xamarin.Essentials;
using Xamarin.Forms;
using WelriRia.Clients.Core.Controls;
using Xamarin.Forms.Xaml;
using WelriRia.Clients.Core.DSPModels;
using WelriRia.NetHelper;
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.InfiniteModels;
using WelriRia.Clients.Core.Utils;
using static WelriRia.NetHelper.HelperCollection;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_sliderWithMark : BindView
    {
        /// <summary>
        /// A change only repaints the tick canvas; CanvasView_PaintSurface draws with a fixed grey
        /// and does not read this property.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create("TextColor",
                typeof(Color),
                typeof(us_sliderWithMark),
                Color.FromHex("#33ffffff"),
                BindingMode.TwoWay,
                null,
                OnTextColorChanged);

        public static readonly BindableProperty MBackgroundProperty =
            BindableProperty.Create("MBackground",
                typeof(Color),
                typeof(us_sliderWithMark),
                Color.Transparent,
                BindingMode.TwoWay,
                null,
                OnMBackgroundChanged);

        public static readonly BindableProperty CornerProperty =
            BindableProperty.Create("Corner",
                typeof(float),
                typeof(us_sliderWithMark),
                0f,
                BindingMode.TwoWay,
                null,
                OnCornerValueChanged);


        /// <summary>
        /// Value is in mark units (the numbers in DividedPoints), not track units. TwoWay lets
        /// drags write back to a bound source. The default itself raises no change callback.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(
                "Value",
                typeof(float),
                typeof(us_sliderWithMark),
                -73f,
                BindingMode.TwoWay,
                null,
                OnValueChanged);

        /// <summary>
        /// MaxValue and MinValue define the track coordinate, with MaxValue at the top (Pos 0) and
        /// MinValue at the bottom (Pos 1); changing either re-spreads the marks over the track.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty =
            BindableProperty.Create(
                "MaxValue",
                typeof(float),
                typeof(us_sliderWithMark),
                24f,
                BindingMode.OneWay,
                null,
                OnMaxValueChanged);

        public static readonly BindableProperty MinValueProperty =
            BindableProperty.Create(
                "MinValue",
                typeof(float),
                typeof(us_sliderWithMark),
                -60f,
                BindingMode.OneWay,
                null,
                OnMinValueChanged);

        /// <summary>
        /// The limits are only forwarded to us_panContainer; nothing in this control clamps Value
        /// against them.
        /// </summary>
        public static readonly BindableProperty MaxValueLimitProperty =
            BindableProperty.Create(
                "MaxValueLimit",
                typeof(float),
                typeof(us_sliderWithMark),
                24f,
                BindingMode.TwoWay,
                null,
                OnMaxValueLimitChanged);

        public static readonly BindableProperty MinValueLimitProperty =
            BindableProperty.Create(
                "MinValueLimit",
                typeof(float),
                typeof(us_sliderWithMark),
                -60f,
                BindingMode.TwoWay,
                null,
                OnMinValueLimitChanged);

        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(
                "ImageSource",
                typeof(ImageSource),
                typeof(us_sliderWithMark),
                null,
                BindingMode.OneWay,
                null,
                OnImageSourceChanged);

        public static readonly BindableProperty IsShowMaskProperty =
            BindableProperty.Create(
                "IsShowMask",
                typeof(bool),
                typeof(us_sliderWithMark),
                false,
                BindingMode.OneWay,
                null,
                OnIsShowMaskChanged);

        /// <summary>
        /// Listed from the top of the scale down. OnMarkValuesChanged stores them reversed, so
        /// DividedPoints ascends, while the label canvas draws them in the order given here.
        /// </summary>
        public static readonly BindableProperty MarkValuesProperty =
            BindableProperty.Create(
                "MarkValues",
                typeof(string),
                typeof(us_sliderWithMark),
                "24,12,0,-12,-24,-36,-48,-60",
                BindingMode.OneWay,
                null,
                OnMarkValuesChanged);

        /// <summary>
        /// Base64 image data for the thumb; SliderThumb_CanvasView_PaintSurface decodes it on every
        /// paint and draws nothing when it is empty.
        /// </summary>
        public static readonly BindableProperty ThumbImgStrProperty =
                BindableProperty.Create(
                    "ThumbImgStr",
                    typeof(string),
                    typeof(us_sliderWithMark),
                    "",
                    BindingMode.OneWay,
                    null,
                    OnThumbImgChanged);

        public string ThumbImgStr
        {
            get { return (string)GetValue(ThumbImgStrProperty); }
            set { SetValue(ThumbImgStrProperty, value); }
        }

        public float Value
        {
            get { return (float)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool IsShowMask
        {
            get { return (bool)GetValue(IsShowMaskProperty); }
            set { SetValue(IsShowMaskProperty, value); }
        }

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

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public string MarkValues
        {
            get { return (string)GetValue(MarkValuesProperty); }
            set { SetValue(MarkValuesProperty, value); }
        }

        public float Corner
        {
            get => (float)GetValue(CornerProperty);
            set => SetValue(CornerProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Color MBackground
        {
            get => (Color)GetValue(MBackgroundProperty);
            set => SetValue(MBackgroundProperty, value);
        }

        /// <summary>
        /// Selects whether the group-data handler reads its group index from an Input or an Output
        /// binding context.
        /// </summary>
        private EnumSystemCmdType mChanType;
        public EnumSystemCmdType ChanType
        {
            get => mChanType;
            set
            {
                mChanType = value;
            }
        }

        /// <summary>
        /// Number of tick lines drawn. 15 matches the default eight marks with one extra tick
        /// between each pair (2 × 8 − 1).
        /// </summary>
        private int _smallSection = 15;
        /// <summary>
        /// Label strings for the mark canvas, split again from MarkValues on every label repaint.
        /// </summary>
        private string[] mMarkValue;

        /// <summary>
        /// The last image of ListGroupImg is kept for channels with no group; grouped channels
        /// cycle through the images before it.
        /// </summary>
        public string FirstThumbImgStr { get; set; } = ThumbImg.ListGroupImg[ThumbImg.ListGroupImg.Count -1];

        /// <summary>
        /// Boxed bool that holds true while a drag writes Value, so OnValueChanged does not move
        /// the knob the user is holding.
        /// </summary>
        public object _valueChangedLock = false;
        /// <summary>
        /// Ascending mark values. Entry i corresponds to entry i of valueDividedPoints, and the two
        /// arrays always have the same length.
        /// </summary>
        private double[] dividedPoints;
        /// <summary>
        /// Evenly spaced track positions from MinValue to MaxValue, rebuilt by the DividedPoints
        /// setter.
        /// </summary>
        private double[] valueDividedPoints;
        /// <summary>
        /// True while OnValueChanged maps a value to a knob position; drag events arriving then are
        /// dropped.
        /// </summary>
        private bool isValueChanging = false;
        /// <summary>
        /// True while the drag handler writes Value, which tells OnValueChanged to skip
        /// repositioning.
        /// </summary>
        private bool isRealValueChanging = false;

        /// <summary>
        /// DividedPoints is assigned after InitializeComponent so the setter reads the current
        /// MinValue and MaxValue. With the defaults (−60..24, eight marks 12 apart) the
        /// mark-to-track mapping is the identity.
        /// </summary>
        public us_sliderWithMark()
        {
            InitializeComponent();
            registEvent();
            ThumbImgStr = CommonData.mNormalThumbImgStr;
            DividedPoints = new double[] { -60, -48, -36, -24, -12, 0, 12, 24 };
        }

        /// <summary>
        /// Also subscribes to group-data updates from the message manager registered for this
        /// address; without a registered manager the thumb image never follows group changes.
        /// </summary>
        public us_sliderWithMark(IPAddress iPAddr)
        {
            InitializeComponent();
            registEvent();
            if (DicMsgManager.ContainsKey(iPAddr))
            {
                DicMsgManager[iPAddr].GroupDataSetted += Us_sliderWithMark_GroupDataSetted;
            }
            ThumbImgStr = CommonData.mNormalThumbImgStr;
            DividedPoints = new double[] { -60, -48, -36, -24, -12, 0, 12, 24 };
        }

        private IPAddress DevIp { get; set; }

        /// <summary>
        /// Hooks the drag and size events and seeds the label strings from the current MarkValues.
        /// </summary>
        private void registEvent()
        {
            us_panContainer.ContentDraged += Us_panContainer_ContentDraged;
            SizeChanged += Us_sliderWithMark_SizeChanged;
            mMarkValue = MarkValues.Split(',');
        }

        private void Us_sliderWithMark_SizeChanged(object sender, EventArgs e)
        {
        }


        //当业务更改组时，由于子控件数量变少，需要更改滑块样式
        private void Us_sliderWithMark_GroupDataSetted(object sender, NetEventArgs e)
        {
            // The group index is only applied on the main thread, because the UI property is
            // posted there. With ListGroupImg.Count 9, group 10 picks 10 % 8 = 2, and a negative
            // index falls back to FirstThumbImgStr.
            if (ChanType == EnumSystemCmdType.INPUT)
            {
                if (!(BindingContext is Input input)) return;
                // Read now: a later group report may reset it before the posted call runs.
                int groupIndex = input.GroupIndex;
                if (groupIndex >= 0)
                {
                    Dispatcher.BeginInvokeOnMainThread(() => { ThumbImgStr = ThumbImg.ListGroupImg[groupIndex % (ThumbImg.ListGroupImg.Count - 1)]; });
                   
                }
                else
                {
                    Dispatcher.BeginInvokeOnMainThread(() => { ThumbImgStr = FirstThumbImgStr; });
                }

            }
            // Same rule as for inputs, read from an Output context; a context of any other type
            // leaves the thumb unchanged.
            if (ChanType == EnumSystemCmdType.OUTPUT)
            {
                if (!(BindingContext is Output output)) return;
                int groupIndex = output.GroupIndex;
                if (groupIndex >= 0)
                {
                    Dispatcher.BeginInvokeOnMainThread(() => { ThumbImgStr = ThumbImg.ListGroupImg[groupIndex % (ThumbImg.ListGroupImg.Count - 1)]; });
                    
                }
                else
                {
                    Dispatcher.BeginInvokeOnMainThread(() => { ThumbImgStr = FirstThumbImgStr; });
                }
            }
        }

        private static void OnThumbImgChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sliderWithMark = (us_sliderWithMark)bindable;
            // An empty string would fail base64 decoding in the paint handler, so no repaint is
            // requested.
            if (string.IsNullOrEmpty(sliderWithMark.ThumbImgStr))
            {
                return;
            }
            sliderWithMark.slider_thumb.InvalidateSurface();
        }

        /// <summary>
        /// Converts a drag into Value. It is ignored while an outside value change is still
        /// mapping, so a programmatic update cannot be overwritten halfway.
        /// </summary>
        private void Us_panContainer_ContentDraged(object sender, NetEventArgs eventArgs)
        {
            //判断数据是否为空
            if (eventArgs.obj == null) return;
            if (isValueChanging)
            {
                return;
            }
            // The fraction runs from 0 at the top (MaxValue) to 1 at the bottom (MinValue).
            double dragFraction = (double)eventArgs.obj;

            lock (_valueChangedLock)
            {
                _valueChangedLock = true;
                // Example with marks −72,−48,−24,−12,0,12,24 on a −60..24 track: fraction 0.75
                // gives 24 − 0.75 × 84 = −39 in track units, which calcRealValue turns into −36.
                double effectVal = MaxValue - (dragFraction * (MaxValue - MinValue));
                // The flag makes OnValueChanged return early, so the knob is not pushed back onto
                // the value it just produced.
                isRealValueChanging = true;
                Value = (float)calcRealValue(effectVal);
                isRealValueChanging = false;
                //解锁
                _valueChangedLock = false;


            }
        }

        private static void OnImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// Maps an outside Value to a knob fraction: first mark units to track units through the
        /// segment of DividedPoints containing the value, then track units to Pos.
        /// </summary>
        private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sliderWithMark = (us_sliderWithMark)bindable;
            if ((bool)sliderWithMark._valueChangedLock)
            {
                return;
            }
            if(sliderWithMark.isRealValueChanging)
            {
                return;
            }
            if (newValue != null )
            {
                // Parsing the string form accepts whatever numeric type was boxed into newValue.
                var value = double.Parse(newValue.ToString());
                sliderWithMark.isValueChanging = true;

                var position = value;
                // Example with the marks above: −36 is not a mark, and the first larger mark is
                // −24 at i = 2. So position = −46 + (−36 + 48) × (−32 + 46) / (−24 + 48) = −46 + 7
                // = −39. A value below the first mark is extrapolated along the first segment. A
                // value above the last mark never breaks the loop and keeps its raw number as the
                // position.
                for (var i = 0; i < sliderWithMark.DividedPoints.Length; i++)
                {
                    if (value == sliderWithMark.DividedPoints[i])
                    {
                        position = (float)sliderWithMark.valueDividedPoints[i];
                        break;
                    }
                    if (value < sliderWithMark.DividedPoints[i] && i > 0)
                    {
                        position = sliderWithMark.valueDividedPoints[i - 1] + (value - sliderWithMark.DividedPoints[i - 1])
                            * (sliderWithMark.valueDividedPoints[i] - sliderWithMark.valueDividedPoints[i - 1])
                            / (sliderWithMark.DividedPoints[i] - sliderWithMark.DividedPoints[i - 1]);
                        break;
                    }
                }

                sliderWithMark.isValueChanging = false;


                // Track value to fraction from the top: 24 gives 0, −60 gives 1, and −39 gives
                // (−39 − 24) / (−60 − 24) = 0.75.
                sliderWithMark.us_panContainer.Pos = (position - sliderWithMark.MaxValue) / (sliderWithMark.MinValue - sliderWithMark.MaxValue);
            }
        }

        /// <summary>
        /// Inverse of the mapping in OnValueChanged: it finds the first track point at or above
        /// valueData and interpolates back to mark units, e.g. −39 gives −24 − 7 × 24 / 14 = −36.
        /// Below the first track point it extrapolates along the first segment, and above the last
        /// it returns 0.
        /// </summary>
        private double calcRealValue(double valueData)
        {

            for (var i = 0; i < DividedPoints.Length; i++)
            {
                if (valueData == valueDividedPoints[i])
                {
                    return DividedPoints[i];
                }
                if (valueData < valueDividedPoints[i] && i > 0)
                {
                    return DividedPoints[i] - (valueDividedPoints[i] - valueData) *
                    (DividedPoints[i] - DividedPoints[i - 1]) / (valueDividedPoints[i] - valueDividedPoints[i - 1]);

                }
            }
            return 0;
        }

        //其他属性变化时的回调
        private static void OnTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sliderWithMark = (us_sliderWithMark)bindable;

            if (newValue != null)
            {
                sliderWithMark.canvasView.InvalidateSurface();
            }
        }

        private static void OnMBackgroundChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            var sliderWithMark = (us_sliderWithMark)bindable;
            if (newValue != null)
            {
                // Colours the outer frame rather than the control itself.
                sliderWithMark.frame_main.BackgroundColor = (Color)newValue;
            }
        }

        private static void OnCornerValueChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            var sliderWithMark = (us_sliderWithMark)bindable;
            if (newValue != null)
            {
                sliderWithMark.frame_main.CornerRadius = (float)newValue;
            }
        }

        private static void OnMaxValueChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            var sliderWithMark = (us_sliderWithMark)bindable;
            if (newValue != null)
            {
                // The pan container gets the new range first, so its own drag calculation matches
                // the remapped marks.
                sliderWithMark.us_panContainer.MaxValue = (float)newValue;
                // The mark points are mapped onto the new range again, here and for the drag.
                sliderWithMark.DividedPoints = sliderWithMark.DividedPoints;
                sliderWithMark.us_panContainer.DividedPoints = sliderWithMark.DividedPoints;
                // Setting the same value raises no change, so Value is nudged up and back to make
                // OnValueChanged place the knob against the new range. Both writes also reach a
                // TwoWay-bound source.
                sliderWithMark.Value += 1;
                sliderWithMark.Value -= 1;
            }
        }

        private static void OnMinValueChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            var sliderWithMark = (us_sliderWithMark)bindable;
            if (newValue != null)
            {
                // Mirror of OnMaxValueChanged for the bottom of the track; the same nudge of Value
                // re-places the knob.
                sliderWithMark.us_panContainer.MinValue = (float)newValue;
                sliderWithMark.DividedPoints = sliderWithMark.DividedPoints;
                sliderWithMark.us_panContainer.DividedPoints = sliderWithMark.DividedPoints;
                sliderWithMark.Value += 1;
                sliderWithMark.Value -= 1;
            }
        }

        private static void OnMaxValueLimitChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sliderWithMark = (us_sliderWithMark)bindable;
            if (newValue != null)
            {
                // Only the pan container uses the limit.
                sliderWithMark.us_panContainer.MaxValueLimit = (float)newValue;
            }
        }

        private static void OnMinValueLimitChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sliderWithMark = (us_sliderWithMark)bindable;
            if (newValue != null)
            {
                sliderWithMark.us_panContainer.MinValueLimit = (float)newValue;
            }
        }

        private static void OnIsShowMaskChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sliderWithMark = (us_sliderWithMark)bindable;
            if (newValue != null)
            {
                // Shows or hides both the tick lines and the labels. When shown, a negative right
                // margin widens the grid so the knob gets more room beside them.
                sliderWithMark.canvasView.IsVisible = (bool)newValue;
                sliderWithMark.marktextView.IsVisible = (bool)newValue;
                if ((bool)newValue)
                {
                    sliderWithMark.grid.Margin = new Thickness(0, 0, -20, 0);//滑块占用更大的显示范围
                }
                else
                {
                    sliderWithMark.grid.Margin = new Thickness(0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Setting the marks also rebuilds the track positions, spread evenly from MinValue to
        /// MaxValue. Fewer than two points are ignored, because the spacing divides by Length − 1.
        /// Example: seven marks on −60..24 give a step of 84 / 6 = 14, so the positions are
        /// −60,−46,−32,−18,−4,10,24.
        /// </summary>
        public double[] DividedPoints
        {
            get => dividedPoints;
            set
            {
                if (value == null || value.Length < 2)
                {
                    return;
                }
                dividedPoints = value;
                valueDividedPoints = new double[value.Length];
                var secValue = (MaxValue - MinValue) / (value.Length - 1);
                for (var i = 0; i < value.Length; i++)
                {
                    valueDividedPoints[i] = MinValue + i * secValue;
                }
            }
        }

        private static void OnMarkValuesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sliderWithMark = (us_sliderWithMark)bindable;

            // Parses the comma list into DividedPoints in reverse order and recomputes the tick
            // count.
            var values = newValue.ToString().Split(',');
            try
            {
                // The setter uses only the array length, so filling the array in place afterwards
                // still leaves valueDividedPoints correct.
                sliderWithMark.DividedPoints = new double[values.Length];
                for (var i = 0; i < values.Length; i++)
                {
                    // Reverses the list: "24,12,…,−60" gives DividedPoints[7] = 24 down to
                    // DividedPoints[0] = −60, which is the ascending order both mappings need.
                    sliderWithMark.DividedPoints[sliderWithMark.DividedPoints.Length - i - 1] = double.Parse(values[i]);
                }
            }
            catch
            {

                // Any parse failure resets to the default eight marks instead of keeping a partly
                // filled array.
                sliderWithMark.DividedPoints = new double[] { -60, -48, -36, -24, -12, 0, 12, 24 };
            }

            // The pan container shares the same array, so its drag handling sees the same marks.
            sliderWithMark.us_panContainer.DividedPoints = sliderWithMark.DividedPoints;

            // A scale running from −72 to 12 gets one tick per mark; any other scale gets an extra
            // tick between each pair, e.g. 8 marks give 15 ticks.
            if (sliderWithMark.DividedPoints[0] == -72 && sliderWithMark.DividedPoints[sliderWithMark.DividedPoints.Length - 1] == 12)
            {
                sliderWithMark._smallSection = sliderWithMark.DividedPoints.Length;
            }
            else
            {
                sliderWithMark._smallSection = sliderWithMark.DividedPoints.Length * 2 - 1;//两个刻度线之间加一条新的刻度线
            }

            // Only the labels are repainted here; the tick canvas picks up the new count on its
            // next paint.
            sliderWithMark.marktextView.InvalidateSurface();
        }

        /// <summary>
        /// Draws each label right-aligned to the horizontal centre, spaced evenly from top to
        /// bottom in MarkValues order.
        /// </summary>
        private void MarkTextView_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            mMarkValue = MarkValues.Split(',');
            var info = args.Info;
            var surface = args.Surface;
            var canvas = surface.Canvas;
            canvas.Clear();
            var textPaint = new SKPaint
            {
                Color = new SKColor(187, 187, 187),
                TextSize = (float)(9 * DeviceDisplay.MainDisplayInfo.Density),
                FilterQuality = SKFilterQuality.High,
                IsAntialias = true,
                Typeface = SKTypeface.FromFamilyName("Tahoma", SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Italic)
            };
            // Example at density 2 on a 300-pixel canvas with eight labels: (300 − 14) / 7 ≈ 40.9
            // pixels between baselines.
            var space = (info.Height - (float)(7 * DeviceDisplay.MainDisplayInfo.Density)) / (mMarkValue.Length - 1);

            for (var i = 0; i < mMarkValue.Length; i++)
            {
                // The half text size plus the 2 × density offset keeps the first label from being
                // clipped at the top edge.
                var y = i * space + textPaint.TextSize / 2 + (float)(2 * DeviceDisplay.MainDisplayInfo.Density);

                var width = textPaint.MeasureText(mMarkValue[i]);
                canvas.DrawText(mMarkValue[i], info.Width / 2 - width, y, textPaint);
            }
        }

        /// <summary>
        /// Draws _smallSection horizontal tick lines from just right of the centre to the right
        /// edge, with the first at the top and the last at the bottom.
        /// </summary>
        private void CanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            var info = args.Info;
            var surface = args.Surface;
            var canvas = surface.Canvas;
            canvas.Clear();
            // Example: 15 ticks on a 280-pixel canvas are 280 / 14 = 20 pixels apart, and the last
            // line lands on y = 280.
            var space = (float)info.Height / (_smallSection - 1);
            //两个刻度线之间加一条新的刻度线
            var paint = new SKPaint { Style = SKPaintStyle.Stroke, Color = new SKColor(187, 187, 187), StrokeWidth = 2 };
            for (var i = 0; i < _smallSection; i++)
            {

                var y = (i * space);
                paint.FilterQuality = SKFilterQuality.Low;
                paint.StrokeCap = SKStrokeCap.Butt;
                canvas.DrawLine((info.Width / 2 + 6), y, info.Width, y, paint);
            }

        }

        /// <summary>
        /// Enlarges the given size by 20 % and sizes the thumb and its grid from it. The horizontal
        /// layout swaps width and height. The control's own request only ever grows here, never
        /// shrinks.
        /// </summary>
        public void SetThumbSize(float width, float height, bool ishorizon = false)
        {
            // Example: width 30 becomes 36, giving a grid width of 42.
            width = width + (width * 0.2f);
            height = height + (height * 0.2f);
            if (ishorizon)
            {
                grid.WidthRequest = height + 6;
                slider_thumb.WidthRequest = height;
                // The thumb height is the enlarged size times the fixed ratio 28 / 36.6667 (about
                // 0.764).
                slider_thumb.HeightRequest = (28f / 36.6667f) * width;
                if (HeightRequest < height + 6)
                {
                    HeightRequest = height + 6;
                }
            }
            else
            {
                grid.WidthRequest = width + 6;
                slider_thumb.WidthRequest = width;
                slider_thumb.HeightRequest = (28f / 36.6667f) * height;
                if (WidthRequest < width + 6)
                {
                    WidthRequest = width + 6;
                }
            }

        }

        //一体机NLP界面，为小图，滑块比原先要大
        public void SetThumbSizeOfNlp(float width, float height)
        {
            // Sets the thumb directly to 90 % of the given size, without the 20 % enlargement or
            // any grid change.
            slider_thumb.WidthRequest = width * 0.9;
            slider_thumb.HeightRequest = height * 0.9;
        }

        /// <summary>
        /// Chooses the binding source: for input, output and gain modules, the channel at InIndex
        /// when that index is in range, otherwise the whole parameter. It then binds the properties
        /// listed in BindingProperties to it, all TwoWay.
        /// </summary>
        public override void BindData(BaseParam baseParam)
        {
            var param = (object)baseParam;

            switch (DSPModuleType)
            {
                case Enum_DSPModuleType.AnaInput:
                case Enum_DSPModuleType.DanteInput:
                case Enum_DSPModuleType.USBInput:
                case Enum_DSPModuleType.AECInput:
                    if (baseParam is InfiniteModels.DSPModels.InputSource input && InIndex >= 0 && input.ChanInputList.Count > InIndex)
                    {
                        param = input.ChanInputList[InIndex];
                    }
                    break;
                case Enum_DSPModuleType.AnaOutput:
                case Enum_DSPModuleType.DanteOutput:
                case Enum_DSPModuleType.USBOutput:
                    if (baseParam is InfiniteModels.DSPModels.OutputSource output && InIndex >= 0 && output.ChanOutputList.Count > InIndex)
                    {
                        param = output.ChanOutputList[InIndex];
                    }
                    break;
                case Enum_DSPModuleType.Gain:
                    if (baseParam is InfiniteModels.DSPModels.Gain gain && InIndex >= 0 && gain.ChanInputList.Count > InIndex)
                    {
                        param = gain.ChanInputList[InIndex];
                    }
                    break;
                default:
                    break;
            }
            foreach (EnumCtrlProperty property in BindingProperties.Keys)
            {
                // Only the part before the first '|' is used as the binding path.
                var bindSource = BindingProperties[property].Split('|');
                var gainBinding = new Binding
                {
                    Source = param,
                    Path = bindSource[0],
                    Mode = BindingMode.TwoWay
                };
                switch (property)
                {
                    case EnumCtrlProperty.ValueProperty:
                        SetBinding(ValueProperty, gainBinding);
                        break;
                    case EnumCtrlProperty.MaxValueProperty:
                        // The model's maximum and minimum go to the limits passed to the pan
                        // container, not to MaxValue and MinValue, so the track range stays as
                        // set.
                        SetBinding(MaxValueLimitProperty, gainBinding);
                        break;
                    case EnumCtrlProperty.MinValueProperty:
                        SetBinding(MinValueLimitProperty, gainBinding);
                        break;
                    default:
                        break;
                }
            }

            // The binding context is set last; the group-data handler later reads it as an Input
            // or Output.
            BindingContext = param;
        }

        /// <summary>
        /// Decodes ThumbImgStr from base64 on every paint and draws the bitmap stretched over the
        /// whole canvas.
        /// </summary>
        private void SliderThumb_CanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            if (string.IsNullOrEmpty(ThumbImgStr))
            {
                return;
            }
            byte[] data = Convert.FromBase64String(ThumbImgStr);
            var info = args.Info;
            var surface = args.Surface;
            var canvas = surface.Canvas;
            canvas.Clear();

            if (data != null)
            {
                var bitmap = SKBitmap.Decode(data);
                var rect = (SKRect)info.Rect;
                using (var path = new SKPath())
                {
                    var paint = new SKPaint
                    {
                        IsAntialias = true,
                        FilterQuality = SKFilterQuality.High
                    };
                    // The bitmap fills the full surface rectangle, so the thumb's proportions come
                    // from its requested size and not from the image.
                    canvas.DrawBitmap(bitmap, rect, paint);
                }
            }
        }
    }
}

/*
 * A vertical slider control that maps a float Value onto a normalized thumb position of the inner
 * pan container, where 0 is the top (MaxValue) and 1 is the bottom (MinValue), and draws a tick
 * ruler behind it with SkiaSharp. Dragging raises ContentDraged, whose handler converts the
 * position into Value while a flag makes OnValueChanged skip moving the thumb back. A Value set
 * from outside goes the other way and repositions the thumb. When built with a device address that
 * has a message manager, group-data events swap the thumb image based on the bound Input or Output
 * model. The style properties drive the frame's background and corner radius and redraw the
 * canvas.
 */
using WelriRia.NetHelper;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views.UserControls
{
    public partial class us_slider : ContentView
    {
        /// <summary>
        /// Chooses how the group-data handler reads BindingContext: 2 reads it as an Input model, 3
        /// as an Output model, and any other value makes the handler do nothing.
        /// </summary>
        public int ChanDir;

        #region Properties
        /// <summary>
        /// Color of the ruler lines; a change only invalidates the canvas, and
        /// CanvasView_PaintSurface reads the current value on each redraw.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            propertyName: "TextColor",
            returnType: typeof(Color),
            declaringType: typeof(us_checkButton),
            defaultValue: Color.FromHex("#33ffffff"),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnTextColorChanged);

        /// <summary>
        /// Copied straight into frame_main.BackgroundColor by its change callback.
        /// </summary>
        public static readonly BindableProperty MBackgroundProperty = BindableProperty.Create(
            propertyName: "MBackground",
            returnType: typeof(Color),
            declaringType: typeof(us_checkButton),
            defaultValue: Color.Transparent,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnMBackgroundChanged);

        /// <summary>
        /// Copied into frame_main.CornerRadius by its change callback.
        /// </summary>
        public static readonly BindableProperty CornerProperty = BindableProperty.Create(
            propertyName: "Corner",
            returnType: typeof(float),
            declaringType: typeof(us_checkButton),
            defaultValue: 0.0f,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnCornerValueChanged);
        #endregion Properties
        #region BindableProperty
        /// <summary>
        /// The default of 12 equals the default MaxValue, so with default settings the mapping in
        /// OnValueChanged gives position 0 (top). It is two-way, so values written by dragging flow
        /// back to the binding source.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            propertyName: nameof(Value),
            returnType: typeof(float),
            declaringType: typeof(us_slider),
            defaultValue: 12f,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnValueChanged);


        /// <summary>
        /// Value that corresponds to the top of the track (position 0); together with MinValue it
        /// defines the linear mapping used in both directions.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(
            propertyName: nameof(MaxValue),
            returnType: typeof(float),
            declaringType: typeof(us_slider),
            defaultValue: 12f,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Value that corresponds to the bottom of the track (position 1).
        /// </summary>
        public static readonly BindableProperty MinValueProperty = BindableProperty.Create(
            propertyName: nameof(MinValue),
            returnType: typeof(float),
            declaringType: typeof(us_slider),
            defaultValue: -72f,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty MaxValueLimitProperty = BindableProperty.Create(
            propertyName: nameof(MaxValueLimit),
            returnType: typeof(float),
            declaringType: typeof(us_slider),
            defaultValue: 12f,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty MinValueLimitProperty = BindableProperty.Create(
            propertyName: nameof(MinValueLimit),
            returnType: typeof(float),
            declaringType: typeof(us_slider),
            defaultValue: -72f,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty GroupMaxValueLimitProperty = BindableProperty.Create(
            propertyName: nameof(GroupMaxValueLimit),
            returnType: typeof(float),
            declaringType: typeof(us_slider),
            defaultValue: 12f,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty GroupMinValueLimitProperty = BindableProperty.Create(
            propertyName: nameof(GroupMinValueLimit),
            returnType: typeof(float),
            declaringType: typeof(us_slider),
            defaultValue: -72f,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Thumb image as a string; the change callback hands it to slider_thumb.Source through
        /// Xamarin's implicit string-to-ImageSource conversion.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(
            propertyName: nameof(ImageSource),
            returnType: typeof(string),
            declaringType: typeof(us_slider),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnImageSourceChanged);
        #endregion BindableProperty
        #region Getter And Setter
        public float Value
        {
            get { return (float)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public float MaxValue
        {
            get { return (float)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public float MinValue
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

        public float GroupMaxValueLimit
        {
            get { return (float)GetValue(GroupMaxValueLimitProperty); }
            set { SetValue(GroupMaxValueLimitProperty, value); }
        }

        public float GroupMinValueLimit
        {
            get { return (float)GetValue(GroupMinValueLimitProperty); }
            set { SetValue(GroupMinValueLimitProperty, value); }
        }

        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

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

        #endregion Getter And Setter
        /// <summary>
        /// Number of major divisions of the canvas height; the ruler draws one more line than this,
        /// at both ends included.
        /// </summary>
        int _largeSection = 6;
        /// <summary>
        /// Each major division is split into this many parts, giving three minor lines between two
        /// major lines.
        /// </summary>
        int _smallSection = 4;
        /// <summary>
        /// A boxed bool used as a flag: it is true only while the drag handler writes Value, and
        /// OnValueChanged checks it to avoid recomputing the thumb position from the value it just
        /// produced.
        /// </summary>
        public object _valueChangedLock = false;
        /// <summary>
        /// Without an address no group-data subscription is made, so the thumb image changes only
        /// through ImageSource.
        /// </summary>
        public us_slider()
        {
            InitializeComponent();
            registEvent();
        }

        /// <summary>
        /// Subscribes to the message manager for this address only if HelperCollection already
        /// holds one; otherwise it behaves like the parameterless constructor.
        /// </summary>
        public us_slider(IPAddress iPAddr)
        {
            InitializeComponent();
            registEvent();
            if (HelperCollection.DicMsgManager.ContainsKey(iPAddr))
            {
                HelperCollection.DicMsgManager[iPAddr].GroupDataSetted += Us_slider_GroupDataSetted;
            }
        }

        private IPAddress DevIp { get; set; }

        /// <summary>
        /// Must run after InitializeComponent, since us_panContainer is created there.
        /// </summary>
        private void registEvent()
        {
            us_panContainer.ContentDraged += Us_panContainer_ContentDraged;
        }

        /// <summary>
        /// Picks the thumb image from the group image list using the bound model's GroupIndex. A
        /// non-negative index wraps modulo 16, so index 17 selects entry 1, while a negative index
        /// selects the last entry. The ImageSource assignment is queued onto the main thread
        /// through the Dispatcher, while BindingContext is read on the thread that raised the
        /// event.
        /// </summary>
        private void Us_slider_GroupDataSetted(object sender, NetEventArgs e)
        {
            if (ChanDir == 2)
            {
                DSPModels.Input dt = BindingContext as DSPModels.Input;
                if (dt == null) { return; }
                if (dt.GroupIndex >= 0)
                {
                    Dispatcher.BeginInvokeOnMainThread(() =>
                    {
                        ImageSource = Utils.ThumbImg.ListGroupImg[dt.GroupIndex % 16];
                    }
                    );
                }
                else
                {
                    Dispatcher.BeginInvokeOnMainThread(() =>
                    {
                        ImageSource = Utils.ThumbImg.ListGroupImg[Utils.ThumbImg.ListGroupImg.Count - 1];
                    });
                }
            }
            if (ChanDir == 3)
            {
                DSPModels.Output dt = BindingContext as DSPModels.Output;
                if (dt == null) return;
                if (dt.GroupIndex >= 0)
                {
                    Dispatcher.BeginInvokeOnMainThread(() =>
                    {
                        ImageSource = Utils.ThumbImg.ListGroupImg[dt.GroupIndex % 16];
                    }
                    );
                }
                else
                {
                    Dispatcher.BeginInvokeOnMainThread(() =>
                    {
                        ImageSource = Utils.ThumbImg.ListGroupImg[Utils.ThumbImg.ListGroupImg.Count - 1];
                    });
                }
            }
        }

        /// <summary>
        /// Converts a normalized drag position into Value with Value = MaxValue - pos * (MaxValue -
        /// MinValue). With the defaults 12 and -72, pos 0 gives 12, pos 0.5 gives 12 - 0.5 * 84 =
        /// -30, and pos 1 gives -72.
        /// </summary>
        private void Us_panContainer_ContentDraged(object sender, NetEventArgs eventArgs)
        {
            if (eventArgs.obj == null) return;
            // An unboxing cast, so obj must hold a boxed double; any other boxed type throws
            // InvalidCastException here.
            double imgPosi = (double)eventArgs.obj;
            lock (_valueChangedLock)
            {
                // Raised before the assignment so OnValueChanged, which runs synchronously inside
                // the setter, returns without moving the thumb.
                _valueChangedLock = true;
                Value = (float)(MaxValue - imgPosi * (MaxValue - MinValue));
                _valueChangedLock = false;
            }

        }

        private static void OnImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (us_slider)bindable;
            slider.slider_thumb.Source = newValue.ToString();
        }

        /// <summary>
        /// Inverse of the drag mapping: pos = (value - MaxValue) / (MinValue - MaxValue). With the
        /// defaults, -30 gives (-42) / (-84) = 0.5. Values outside the MinValue..MaxValue range
        /// produce positions outside 0..1; for example, 24 gives 12 / -84, about -0.14.
        /// </summary>
        private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (us_slider)bindable;
            // Skips repositioning while the drag handler is writing Value, leaving the thumb where
            // the user dragged it.
            if ((bool)slider._valueChangedLock) return;
            if (newValue == null) return;
            // The value is round-tripped through its string form to get a double for the position
            // arithmetic.
            double value = double.Parse(newValue.ToString());
            slider.us_panContainer.Pos = (value - slider.MaxValue) / (slider.MinValue - slider.MaxValue);
        }

        private static void OnTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (us_slider)bindable;
            if (newValue != null)
            {
                slider.canvasView.InvalidateSurface();
            }
        }
        private static void OnMBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (us_slider)bindable;
            if (newValue != null)
            {
                slider.frame_main.BackgroundColor = (Color)newValue;
            }
        }
        private static void OnCornerValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (us_slider)bindable;
            if (newValue != null)
            {
                slider.frame_main.CornerRadius = (float)newValue;
            }
        }
        /// <summary>
        /// Clears the canvas and draws horizontal major lines at i * Height / 6 for i from 0 to 6,
        /// each followed by three minor lines a quarter of a division lower. For a 600-pixel-high
        /// canvas, major lines fall every 100 pixels and the first minor lines at 25, 50 and 75.
        /// </summary>
        void CanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();
            float largeSectionLength = (float)info.Height / _largeSection;
            float smallSectionLength = largeSectionLength / _smallSection;
            int paddingX = 4;
            for (int i = 0; i <= _largeSection; i++)
            {
                var y = i * largeSectionLength;
                // A line at y equal to Height would lie just outside the surface, so the bottom
                // major line is moved up one pixel to stay visible.
                if (i == _largeSection)
                {
                    y--;
                }
                // A new paint is created for each line and disposed at the end of its loop
                // iteration by the using declaration; the Xamarin color is converted to an SKColor
                // through its hex string.
                using var pLine = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = SKColor.Parse(TextColor.ToHex()),
                    StrokeWidth = 1,
                    FilterQuality = SKFilterQuality.Low,
                    StrokeCap = SKStrokeCap.Butt
                };
                canvas.DrawLine(0, y, info.Width, y, pLine);
                for (int j = 1; j < _smallSection; j++)
                {
                    var minorY = j * smallSectionLength + y;
                    using var paint = new SKPaint
                    {
                        Style = SKPaintStyle.Stroke,
                        Color = SKColor.Parse(TextColor.ToHex()),
                        StrokeWidth = 1,
                        FilterQuality = SKFilterQuality.Low,
                        StrokeCap = SKStrokeCap.Butt
                    };
                    // Minor lines are inset by paddingX on both sides, so they are 8 pixels
                    // shorter than the full-width major lines.
                    canvas.DrawLine(paddingX, minorY, info.Width - paddingX, minorY, paint);
                }
            }
        }
    }
}

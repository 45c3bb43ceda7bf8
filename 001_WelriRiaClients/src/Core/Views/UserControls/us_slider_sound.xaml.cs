/*
 * A vertical volume slider for a device. Dragging the pan container gives a normalized position,
 * which is mapped onto the MinValue to MaxValue range and stored in Value. The value is then sent
 * with CmdManager.SetVolume to the address taken from a DSPParam binding context. During a drag,
 * sends are spaced at least 1000 ms apart, and the final value is always sent when the drag ends.
 * Setting Value from outside moves the container's Pos the other way, except during a drag, which
 * the _valueChangedLock flag marks.
 */
using System;
using System.Net;

using WelriRia.Clients.Core.Controls;
using WelriRia.Clients.Core.DSPModels;
using WelriRia.NetHelper;

using SkiaSharp;
using SkiaSharp.Views.Forms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_slider_sound : ContentView
    {
        public int ChanDir = 0;

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor)
           , typeof(Color), typeof(us_checkButton), Color.FromHex("#33ffffff")
           , BindingMode.TwoWay
           , propertyChanged: OnTextColorChanged);

        public static readonly BindableProperty MBackgroundProperty = BindableProperty.Create(nameof(MBackground)
          , typeof(Color), typeof(us_checkButton), Color.Transparent
          , BindingMode.TwoWay
          , propertyChanged: OnMBackgroundChanged);

        public static readonly BindableProperty CornerProperty = BindableProperty.Create(nameof(Corner)
         , typeof(float), typeof(us_checkButton), 0.0f
         , BindingMode.TwoWay
         , propertyChanged: OnCornerValueChanged);

        /// <summary>
        /// Value defaults to 12, equal to MaxValue, which maps to Pos 0 in OnValueChanged.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value)
            , typeof(float), typeof(us_slider), 12.0f
            , BindingMode.TwoWay
            , propertyChanged: OnValueChanged);
        /// <summary>
        /// MaxValue and MinValue have no change callback, so changing them moves nothing until
        /// Value changes again or a drag occurs.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(nameof(MaxValue)
            , typeof(float), typeof(us_slider), 12.0f
            , BindingMode.OneWay);
        public static readonly BindableProperty MinValueProperty = BindableProperty.Create(nameof(MinValue)
            , typeof(float), typeof(us_slider), -72.0f
            , BindingMode.OneWay);


        public float Value
        {
            get
            {
                return (float)GetValue(ValueProperty);
            }

            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public float MaxValue
        {
            get
            {
                return (float)GetValue(MaxValueProperty);
            }

            set
            {
                SetValue(MaxValueProperty, value);
            }
        }
        public float MinValue
        {
            get
            {
                return (float)GetValue(MinValueProperty);
            }

            set
            {
                SetValue(MinValueProperty, value);
            }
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

        private int _largeSection = 6;
        private int _smallSection = 4;
        /// <summary>
        /// Holds a boxed bool that is set true on each drag step and cleared only when the drag
        /// finishes, so OnValueChanged can tell a local change from a bound one; it is also the
        /// object locked on.
        /// </summary>
        public object _valueChangedLock = false;
        private IPAddress _ipaddr = IPAddress.None;

        public System.Diagnostics.Stopwatch StopwatchTimer = System.Diagnostics.Stopwatch.StartNew();
        /// <summary>
        /// Stopwatch time in milliseconds of the last volume send during a drag. Because it starts
        /// at 0, no drag send happens until the stopwatch, started with the control, passes 1000
        /// ms.
        /// </summary>
        private object _tickCountReal = 0;

        public us_slider_sound()
        {
            InitializeComponent();

            registEvent();
        }

        void registEvent()
        {
            this.us_panContainer.ContentDraged += Us_panContainer_ContentDraged;
            this.us_panContainer.ContentDragFinished += Us_panContainer_ContentDragFinished;
            this.BindingContextChanged += Us_slider_sound_BindingContextChanged;
        }

        private void Us_panContainer_ContentDragFinished(object sender, NetEventArgs e)
        {
            lock (_valueChangedLock)
            {
                // Clearing the flag here lets later external Value changes move the container
                // again.
                _valueChangedLock = false;
            }
            // Where the drag ends is sent even within the send delay, so the device ends there too.
            if (!_ipaddr.Equals(IPAddress.None))
            {
                CmdManager.SetVolume(_ipaddr, (int)this.Value);
            }
        }

        private void Us_slider_sound_BindingContextChanged(object sender, EventArgs e)
        {

            // Only a DSPParam context supplies an address; any other context leaves the previous
            // address in place.
            if (this.BindingContext is DSPParam _dsp)
            {
                _ipaddr = _dsp._ipaddr;
            }
        }

        private void Us_panContainer_ContentDraged(object sender, NetEventArgs e)
        {
            // The drag event carries the normalized position as a boxed double; without one the
            // step is ignored.
            if (e.obj == null)
            {
                return;
            }

            var v = (double)e.obj;
            lock (_valueChangedLock)
            {
                _valueChangedLock = true;
                // The position is inverted onto the range and truncated to an int. Example with
                // the defaults: v = 0.5 gives 12 - 0.5 * (12 - (-72)) = 12 - 42 = -30.
                this.Value = (int)(MaxValue - v * (MaxValue - MinValue));
                // _ipaddr stays None until a DSPParam becomes the binding context, and until then
                // nothing is sent.
                if (!_ipaddr.Equals(IPAddress.None))
                {
                    // Masking with long.MaxValue clears the sign bit of both times. Example: last
                    // send at 2500 ms and now 3200 ms gives 700, so this step only updates Value.
                    var tickCountTemp_dec = (StopwatchTimer.ElapsedMilliseconds & long.MaxValue) - (long.Parse(this._tickCountReal.ToString()) & long.MaxValue);
                    if (tickCountTemp_dec < 1000)//增加发送延迟
                    {
                        // Returning here skips the send but leaves the flag set; the finish
                        // handler sends whatever value the drag ends on.
                        return;
                    }
                    CmdManager.SetVolume(_ipaddr, (int)this.Value);
                    this._tickCountReal = StopwatchTimer.ElapsedMilliseconds;
                }
            }
        }

        static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (us_slider_sound)bindable;

            // A change made by dragging already matches the container's position, so repositioning
            // it is skipped.
            if ((bool)slider._valueChangedLock)//本地变化 不触发触摸回调
            {
                return;
            }

            if (newValue != null)
            {
                // Parsing the text form accepts the new value whatever numeric type it was boxed
                // as.
                var v = double.Parse(newValue.ToString());

                // This inverts the drag mapping. Example: -30 gives (-30 - 12) / (-72 - 12) = -42
                // / -84 = 0.5, so MaxValue sits at Pos 0 and MinValue at Pos 1.
                slider.us_panContainer.Pos = ((v - (double)slider.MaxValue) / ((double)slider.MinValue - (double)slider.MaxValue));
            }

        }

        static void OnTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (us_slider_sound)bindable;
            if (newValue != null)
            {

                // The tick colour is read from TextColor at paint time, so a repaint is all that
                // is needed.
                slider.canvasView.InvalidateSurface();
            }

        }

        static void OnMBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (us_slider_sound)bindable;
            if (newValue != null)
            {
                // Background and corner radius go to the frame, not the canvas, so neither needs a
                // repaint.
                slider.frame_main.BackgroundColor = (Xamarin.Forms.Color)newValue;
            }
        }

        static void OnCornerValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (us_slider_sound)bindable;
            if (newValue != null)
            {

                slider.frame_main.CornerRadius = (float)newValue;
            }
        }

        private void CanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // Clearing first keeps ticks from an earlier size or colour from showing through.
            canvas.Clear();

            float height = info.Height;
            // Example: a height of 240 gives large sections of 40 px and small steps of 10 px.
            float section_vert_Big = height / _largeSection;//绘制的大格子
            float section_vert_small = section_vert_Big / _smallSection;
            int paddingX = 4;
            for (int i = 0; i <= _largeSection; i++)
            {
                float yPos = i * section_vert_Big;

                // A line at y equal to the height would fall just past the last pixel row, so it
                // is moved up by one.
                if (i == _largeSection)//最后一根
                {
                    yPos -= 1;
                }

                SKPaint paint_big = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = SKColor.Parse(this.TextColor.ToHex()),
                    StrokeWidth = 1,
                    FilterQuality = SKFilterQuality.Low,
                    StrokeCap = SKStrokeCap.Butt
                };

                canvas.DrawLine(0, yPos, info.Width, yPos, paint_big);

                // Starting at 1 and stopping before _smallSection draws three small ticks between
                // large lines, for example at yPos + 10, 20 and 30. Each is inset by paddingX on
                // both sides so it is shorter than the large lines.
                for (int jj = 1; jj < _smallSection; jj++)
                {
                    float ypos_s = jj * section_vert_small + yPos;

                    SKPaint paint_small = new SKPaint
                    {
                        Style = SKPaintStyle.Stroke,
                        Color = SKColor.Parse(this.TextColor.ToHex()),
                        StrokeWidth = 1,
                        FilterQuality = SKFilterQuality.Low,
                        StrokeCap = SKStrokeCap.Butt
                    };
                    canvas.DrawLine(paddingX, ypos_s, info.Width - paddingX, ypos_s, paint_small);
                }
            }
        }
    }
}

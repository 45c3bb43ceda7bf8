/*
 * Draws a vertical level meter: a gradient bar whose filled height follows Value within
 * MinValue..MaxValue, with an optional tick scale beside it. Bindable properties drive two
 * canvases. Value changes repaint the bar canvas, while MarkAlign and LineColor repaint the scale
 * canvas, and MarkAlign also rearranges the two-column grid that holds both. Corner and
 * MBackground are copied straight onto the surrounding frame without any redraw. A 100 ms timer,
 * while running, writes random values into Value and so uses the same repaint path.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_level : ContentView
    {
        /// <summary>
        /// MaxValue and MinValue have no change callback, so changing them alone does not redraw;
        /// the new range is used at the next repaint, for example after Value changes.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(nameof(MaxValue), typeof(float), typeof(us_level), 0f,
            defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty MinValueProperty = BindableProperty.Create(nameof(MinValue), typeof(float), typeof(us_level), -72f,
            defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// The default is Right, which puts the scale to the right of the bar.
        /// </summary>
        public static readonly BindableProperty MarkAlignProperty = BindableProperty.Create(nameof(MarkAlign), typeof(Models.Enum_MarkAlign), typeof(us_level), Models.Enum_MarkAlign.Right,
            defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnMarkAlignChanged);
        public static readonly BindableProperty LineColorProperty = BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(us_level), Color.FromHex("#55FFFFFF"),
            defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnLineColorChanged);
        public static readonly BindableProperty CornerProperty = BindableProperty.Create(nameof(Corner), typeof(float), typeof(us_level), 0f,
            defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnCornerValueChanged);
        public static readonly BindableProperty MBackgroundProperty = BindableProperty.Create(nameof(MBackground), typeof(Color), typeof(us_level), Color.Transparent,
            defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnBackgroundChanged);
        /// <summary>
        /// The default of -72 equals the default MinValue, so with default settings the bar starts
        /// empty.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(float), typeof(us_level), -72f,
            defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnValueChanged);


        public float MaxValue { get => (float)GetValue(MaxValueProperty); set => SetValue(MaxValueProperty, value); }
        public float MinValue { get => (float)GetValue(MinValueProperty); set => SetValue(MinValueProperty, value); }

        public float Value { get => (float)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public Models.Enum_MarkAlign MarkAlign { get => (Models.Enum_MarkAlign)GetValue(MarkAlignProperty); set => SetValue(MarkAlignProperty, value); }
        public Color LineColor { get => (Color)GetValue(LineColorProperty); set => SetValue(LineColorProperty, value); }
        public Color MBackground { get => (Color)GetValue(MBackgroundProperty); set => SetValue(MBackgroundProperty, value); }
        public float Corner { get => (float)GetValue(CornerProperty); set => SetValue(CornerProperty, value); }

        public int ChanDir = 0;
        private System.Timers.Timer _timer = new System.Timers.Timer();
        private bool _isTimerStarted = false;
        /// <summary>
        /// The scale has six major intervals, each split into two halves, which gives one minor
        /// tick between each pair of major ticks.
        /// </summary>
        private int _largeSection = 6;
        private int _smallSection = 2;
        public us_level()
        {
            InitializeComponent();
            initData();
        }
        private void initData()
        {
            // The handler is attached here but the timer is not started, so values only arrive
            // once something starts it.
            _timer.Interval = 100;
            _timer.Elapsed += _timer_Elapsed;
        }

        private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Random ran = new Random();
            // The upper bound of Next is exclusive, so values run from -72 to -1.
            Value = ran.Next(-72, 0);
        }

        private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_level us = (us_level)bindable;
            // A change to null from a non-null value skips the redraw; any other change
            // invalidates the bar canvas so that it repaints with the new Value.
            if (object.Equals(newValue, null) && !object.Equals(oldValue, null))
                return;
            us.canvasView_main.InvalidateSurface();
        }

        private static void OnMarkAlignChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_level us = (us_level)bindable;
            switch (((Models.Enum_MarkAlign)newValue))
            {
                case Models.Enum_MarkAlign.Left:
                    us.canvasView_mark.IsVisible = true;
                    // The span is reset to 1 because the None case widens the bar to two columns,
                    // and that span would otherwise carry over.
                    Grid.SetColumnSpan(us.grid_level, 1);
                    Grid.SetColumn(us.canvasView_mark, 0);
                    Grid.SetColumn(us.grid_level, 1);
                    // The bar hugs the right edge of column 1 and the scale hugs the left edge of
                    // column 0, so both meet at the shared column boundary.
                    us.grid_level.HorizontalOptions = LayoutOptions.Start;
                    us.canvasView_mark.HorizontalOptions = LayoutOptions.End;
                    // The scale column gets 60% of the width here; the Right case mirrors this.
                    us.grid_main.ColumnDefinitions[0].Width = new GridLength(0.6, GridUnitType.Star);
                    us.grid_main.ColumnDefinitions[1].Width = new GridLength(0.4, GridUnitType.Star);
                    break;

                case Models.Enum_MarkAlign.Right:
                    us.canvasView_mark.IsVisible = true;
                    Grid.SetColumnSpan(us.grid_level, 1);
                    Grid.SetColumn(us.canvasView_mark, 1);
                    Grid.SetColumn(us.grid_level, 0);
                    us.grid_level.HorizontalOptions = LayoutOptions.End;
                    us.canvasView_mark.HorizontalOptions = LayoutOptions.Start;
                    us.grid_main.ColumnDefinitions[0].Width = new GridLength(0.4, GridUnitType.Star);
                    us.grid_main.ColumnDefinitions[1].Width = new GridLength(0.6, GridUnitType.Star);
                    break;

                case Models.Enum_MarkAlign.None:
                    us.canvasView_mark.IsVisible = false;
                    // Column widths are left as they were; the bar spans both columns and is
                    // centred, so their ratio no longer matters.
                    Grid.SetColumn(us.grid_level, 0);
                    Grid.SetColumnSpan(us.grid_level, 2);
                    us.grid_level.HorizontalOptions = LayoutOptions.Center;
                    break;
            }
            us.canvasView_mark.InvalidateSurface();
        }

        private static void OnLineColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_level us = (us_level)bindable;
            // Only the scale paints with LineColor, so only that canvas needs to repaint.
            us.canvasView_mark.InvalidateSurface();
        }

        private static void OnCornerValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_level us = (us_level)bindable;
            us.frame_main.CornerRadius = (float)newValue;
        }

        private static void OnBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_level us = (us_level)bindable;
            us.frame_main.BackgroundColor = (Color)newValue;
        }
        private void CanvasView_main_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;
            SKPoint start = new SKPoint(0, info.Height);
            SKPoint end = new SKPoint(0, 0);
            canvas.Clear();

            SKColor[] colors = new SKColor[] { SKColors.Green, SKColors.Yellow, SKColors.Red };

            float[] colorPos = new float[] { 0.7f, 0.9f, 1.0f };
            SKShaderTileMode mode = SKShaderTileMode.Clamp;

            // The filled part is the fraction of the range times the height, measured up from the
            // bottom. With range -72..0, Value -36 and height 200: 36/72*200 = 100, so startY =
            // 100 and the lower half is filled. Value -72 gives startY = 200, an empty rect.
            int startY = (int)(info.Height - ((Value - MinValue) / (MaxValue - MinValue) * info.Rect.Height));
            SKRectI rect = new SKRectI(info.Rect.Left, startY, info.Rect.Right, info.Rect.Bottom);
            using (SKPaint p = new SKPaint())
            {
                // The gradient runs from the bottom edge to the top over the full canvas height,
                // not over the filled height, so colours are fixed by position. Below 70% of the
                // height the colour stays green; it shades to yellow at 90% and to red at the top.
                // With range -72..0, green ends at Value -21.6.
                p.Shader = SKShader.CreateLinearGradient(start, end,
                colors, colorPos, mode);
                canvas.DrawRect(rect, p);
            }
        }

        private void CanvasView_mark_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            SKImageInfo info = e.Info;
            SKSurface surface = e.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();
            if (MarkAlign == Models.Enum_MarkAlign.None)
                return;
            // With height 180 the major ticks are 30 px apart and the minor ticks sit 15 px below
            // each major tick.
            float largeScaleHeight = (float)info.Height / _largeSection;
            float smallScaleHeight = largeScaleHeight / _smallSection;
            for (int i = 0; i <= _largeSection; i++)
            {
                float posY = i * largeScaleHeight;
                float textPosY = posY;
                SKPaint paint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = LineColor.ToSKColor(),
                    StrokeWidth = 1
                };
                SKPaint textPaint = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    Color = LineColor.ToSKColor()
                };
                // Labels come only from the tick index (0 at the top, then -12 per step down to
                // -72 at i = 6) and do not read MinValue or MaxValue.
                string txt = i == 0 ? "0" : (-12 * i).ToString();
                textPaint.TextSize = (float)(9 * DeviceDisplay.MainDisplayInfo.Density);
                var txtMeasure = new SKRect();
                textPaint.MeasureText(txt, ref txtMeasure);
                // The bottom tick moves up 2 px so that its line stays inside the canvas. Its text
                // baseline sits on the line, so the label is drawn above it.
                if (i == _largeSection)
                {
                    posY -= 2;
                    textPosY = posY;
                }
                else if (i == 0)
                {
                    // The top tick moves down 1 px to keep the stroke inside the canvas. Its label
                    // is pushed down by its measured height minus 2 so that it sits below the line
                    // instead of above the top edge.
                    posY += 1;
                    textPosY = posY + txtMeasure.Height - 2;
                }

                paint.StrokeCap = SKStrokeCap.Butt;
                float startX = 0;
                // In the Right layout the tick spans the left third of the canvas, next to the
                // bar, and the text starts 2 px after it. Because info.Width / 3 uses integer
                // division, width 50 puts the text at x = 18.
                float stopX = info.Width / 3f;
                float textX = info.Width / 3 + 2;
                if (MarkAlign == Models.Enum_MarkAlign.Left)
                {
                    // In the Left layout the tick spans the right third, next to the bar, and the
                    // text ends 2 px left of the tick start because its measured width is
                    // subtracted.
                    startX = (info.Width / 3f) * 2 - 2;
                    stopX = info.Width;
                    textX = startX - 2 - txtMeasure.Width;
                }
                canvas.DrawLine(startX, posY, stopX, posY, paint);
                textPaint.FilterQuality = SKFilterQuality.High;
                canvas.DrawText(txt, textX, textPosY, textPaint);

                for (int j = 1; j < _smallSection; j++)
                {
                    // The minor tick is offset from the adjusted posY, so it moves along with the
                    // 1 px and 2 px shifts of the top and bottom ticks.
                    float spaceY = (j * smallScaleHeight) + posY;
                    SKPaint spacepaint = new SKPaint
                    {
                        Style = SKPaintStyle.Stroke,
                        Color = LineColor.ToSKColor(),
                        StrokeWidth = 1
                    };
                    spacepaint.StrokeCap = SKStrokeCap.Butt;
                    canvas.DrawLine(startX, spaceY, stopX, spaceY, spacepaint);
                }

            }
        }
    }
}

/*
 * Shows a vertical level meter: a coloured gradient bar, a translucent cover drawn down from the
 * top to the current Value, a scale of ticks and labels beside it, and a peak marker (levelRec)
 * that jumps up to new highs and then sinks back. MinValue and MaxValue map onto the bar height,
 * and any change to Value repaints the cover. Each repaint may reposition the marker and restart a
 * 500 ms timer whose expiry animates the marker back to the bottom. BindData binds Value, MinValue
 * and MaxValue to a per-channel object chosen by DSPModuleType and InIndex. It also keeps the
 * whole source so that ReceiveMeter can forward raw meter arrays to it.
 */
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.InfiniteModels;
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using WelriRia.Clients.InfiniteModels.DSPModels;
using Xamarin.Forms.PlatformConfiguration;
using System.Linq;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_level_vertical : BindView, IMeterReciver
    {
        /// <summary>
        /// The top of the scale, mapped to the top edge of the bar; it must differ from MinValue or
        /// the position maths in CanvasView_main_PaintSurface divides by zero.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create("MaxValue", typeof(float), typeof(us_level_vertical), 24f, BindingMode.TwoWay);
        public override float MaxValue { get => (float)GetValue(MaxValueProperty); set => SetValue(MaxValueProperty, value); }

        public static readonly BindableProperty MinValueProperty = BindableProperty.Create("MinValue", typeof(float), typeof(us_level_vertical), -60f, BindingMode.TwoWay);
        public override float MinValue { get => (float)GetValue(MinValueProperty); set => SetValue(MinValueProperty, value); }

        public static readonly BindableProperty MarkAlignProperty = BindableProperty.Create("MarkAlign", typeof(Enum_MarkAlign), typeof(us_level_vertical), Enum_MarkAlign.Default, BindingMode.OneWay, null, OnMarkAlignChanged);
        public Enum_MarkAlign MarkAlign { get => (Enum_MarkAlign)GetValue(MarkAlignProperty); set => SetValue(MarkAlignProperty, value); }

        public static readonly BindableProperty LineColorProperty = BindableProperty.Create("LineColor", typeof(Color), typeof(us_level_vertical), Color.FromHex("#55ffffff"), BindingMode.OneWay, null, OnLineColorChanged);
        public Color LineColor { get => (Color)GetValue(LineColorProperty); set => SetValue(LineColorProperty, value); }

        public static readonly BindableProperty CornerProperty = BindableProperty.Create("Corner", typeof(float), typeof(us_level_vertical), 0f, BindingMode.OneWay, null, OnCornerValueChanged);
        public float Corner { get => (float)GetValue(CornerProperty); set => SetValue(CornerProperty, value); }

        public static readonly BindableProperty BorderSizeProperty = BindableProperty.Create("BorderSize", typeof(float), typeof(us_level_vertical), 0f, BindingMode.OneWay, null, OnBorderSizeValueChanged);
        public float BorderSize { get => (float)GetValue(BorderSizeProperty); set => SetValue(BorderSizeProperty, value); }

        public static readonly BindableProperty MBackgroundProperty = BindableProperty.Create("MBackground", typeof(Color), typeof(us_level_vertical), Color.Transparent, BindingMode.OneWay, null, OnBackgroundChanged);
        public Color MBackground { get => (Color)GetValue(MBackgroundProperty); set => SetValue(MBackgroundProperty, value); }

        /// <summary>
        /// Defaults below MinValue, so an unbound meter starts with the cover over the whole bar.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(float), typeof(us_level_vertical), -72f, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(OnValueChanged));
        public float Value { get => (float)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        #region 动态显示电平数值
        /// <summary>
        /// Peak-hold delay: each new peak restarts this 500 ms countdown, and the marker starts to
        /// fall only when it expires.
        /// </summary>
        private System.Timers.Timer _timer = new System.Timers.Timer();
        private bool _isTimerStarted = false;

        /// <summary>
        /// Falling animation of levelRec's top margin; it runs under the name "marginAnima", which
        /// the paint handler aborts when a new peak arrives.
        /// </summary>
        Animation mMarginAnimation;
        //对应的音源
        BaseParam mBaseParam;

        #endregion

        #region 区域占比


        /// <summary>
        /// Number of labelled bands on the scale; the loop draws _largeSection + 1 major ticks.
        /// </summary>
        int _largeSection = 6;
        /// <summary>
        /// Subdivisions per band; a value of 2 gives one minor tick midway between two major ticks.
        /// </summary>
        int _smallSection = 2;
        #endregion

        #region 初始化
        public us_level_vertical()
        {
            InitializeComponent();
            initData();
            // The marker's resting place depends on grid_level's height, so it is re-parked
            // whenever that height changes.
            this.grid_level.SizeChanged += Grid_level_SizeChanged;
        }

        private void Grid_level_SizeChanged(object sender, EventArgs e)
        {
            // A top margin equal to the full height pushes the marker to the bottom, which is
            // where it rests with no peak; the falling animation ends at the same place.
            this.levelRec.Margin = new Thickness(0, this.grid_level.Height, 0, 0);
        }

        private void initData()
        {
            _timer.Interval = 500;
            _timer.Elapsed += _timer_Elapsed;
        }

        private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping here makes each Start fire only once, so the marker falls once per peak
            // rather than every 500 ms.
            _timer.Stop();
            // System.Timers.Timer raises Elapsed off the UI thread, so the margin animation has to
            // be created and committed on the main thread.
            Dispatcher.BeginInvokeOnMainThread(() =>
            {
                this.mMarginAnimation = new Animation(
                  v => { levelRec.Margin = new Thickness(0, v, 0, 0); },
                  levelRec.Margin.Top, grid_level.Height);
                // Rate 1 and length 3000 give a three-second fall from the current top margin to
                // the bottom, and CubicOut makes it slow down near the end.
                this.mMarginAnimation.Commit(this.levelRec, "marginAnima", 1, 3000, easing: Easing.CubicOut);
            });
        }
        #endregion

        #region 属性改动响应

        private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_level_vertical level = (us_level_vertical)bindable;

            // Skips the redraw when the value is cleared to null after having one.
            if (Equals(newValue, null) && !Equals(oldValue, null)) return;

            level.canvasView_main.InvalidateSurface();
        }
        private static void OnMarkAlignChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_level_vertical level = (us_level_vertical)bindable;

            double markWidth = 0;

            // The scale column is at most 30 units wide, or narrower when WidthRequest is smaller.
            if (level.WidthRequest < 30)
            {
                markWidth = level.WidthRequest;
            }
            else
            {
                markWidth = 30;
            }

            switch ((Enum_MarkAlign)newValue)
            {
                // Scale on the left: its column gets the absolute width and the bar takes the
                // remaining star width.
                case Enum_MarkAlign.Left:
                    Grid.SetColumn(level.canvasView_grid, 0);
                    Grid.SetColumn(level.grid_level, 1);
                    Grid.SetColumn(level.frame_main, 1);
                    level.grid_level.HorizontalOptions = LayoutOptions.FillAndExpand;
                    level.canvasView_mark.HorizontalOptions = LayoutOptions.FillAndExpand;
                    level.grid_main.ColumnDefinitions[0].Width = new GridLength(markWidth, GridUnitType.Absolute);
                    level.grid_main.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                    break;
                // The mirror of Left: the bar moves to column 0, which takes the star width, and
                // the scale sits in column 1.
                case Enum_MarkAlign.Right:
                    Grid.SetColumn(level.canvasView_grid, 1);
                    Grid.SetColumn(level.grid_level, 0);
                    Grid.SetColumn(level.frame_main, 0);
                    level.grid_level.HorizontalOptions = LayoutOptions.FillAndExpand;
                    level.canvasView_mark.HorizontalOptions = LayoutOptions.FillAndExpand;
                    level.grid_main.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                    level.grid_main.ColumnDefinitions[1].Width = new GridLength(markWidth, GridUnitType.Absolute);
                    break;
                // Hides the scale and lets the bar and frame span both columns, with column 1
                // collapsed to zero width.
                case Enum_MarkAlign.None:
                    level.canvasView_grid.IsVisible = false;
                    Grid.SetColumn(level.grid_level, 0);
                    Grid.SetColumnSpan(level.grid_level, 2);
                    Grid.SetColumnSpan(level.frame_main, 2);
                    level.grid_main.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                    level.grid_main.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Absolute);
                    level.grid_level.HorizontalOptions = LayoutOptions.FillAndExpand;
                    break;
                default:
                    break;
            }
            // Redrawn in every case, because the tick side and the None check are read inside
            // CanvasView_mark_PaintSurface.
            level.canvasView_mark.InvalidateSurface();
        }
        private static void OnLineColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_level_vertical level = (us_level_vertical)bindable;
            level.canvasView_mark.InvalidateSurface();
        }
        private static void OnCornerValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_level_vertical level = (us_level_vertical)bindable;
            level.frame_main.CornerRadius = (float)newValue;
        }
        private static void OnBorderSizeValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_level_vertical level = (us_level_vertical)bindable;
            // A uniform inset of grid_level inside frame_main, so the frame's MBackground shows
            // around the bar as a border of this size.
            level.grid_level.Margin = (float)newValue;
        }

        private static void OnBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_level_vertical level = (us_level_vertical)bindable;
            level.frame_main.BackgroundColor = (Color)newValue;
        }
        #endregion

        #region 画图

        private void CanvasView_main_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;


            var start = new SKPoint(0, info.Height);
            var end = new SKPoint(0, 0);

            canvas.Clear();

            // A one-stop gradient, so the cover is a flat black at alpha 180 that dims the
            // coloured bar wherever the level has not reached.
            var mainColor = new SKColor(0, 0, 0, 180);
            SKColor[] colors = { mainColor };

            float[] clrPos = new float[] { 1 };

            SKShaderTileMode tileMode = SKShaderTileMode.Clamp;

            // Converts Value into a pixel row, measured from the top. With the defaults -60..24 on
            // a 400 px canvas, Value -18 gives 400 - 42/84*400 = 200. Values below MinValue give
            // rows past the bottom; the default -72 gives 457, so the cover spans the whole bar.
            int currentPosY = (int)(info.Height - (Value - MinValue) / (MaxValue - MinValue) * info.Rect.Height);

            // Rescales the pixel row into grid_level's units so the marker margin can be compared
            // with it. Row 200 of 400 on a 300-unit grid gives offsetY 150.
            var scale = (currentPosY * 1.0f) / (info.Rect.Height * 1.0f) * 1.0f;
            var offsetY = scale * grid_level.Height;

            // A smaller top margin means a higher position, so this triggers only when the level
            // reaches above the marker, including while the marker is falling. The marker then
            // snaps 2 units above the level, its fall is cancelled and the hold countdown
            // restarts.
            if (offsetY - 2 < this.levelRec.Margin.Top)
            {
                _timer.Stop();
                this.levelRec.AbortAnimation("marginAnima");
                this.levelRec.Margin = new Thickness(0, offsetY - 2, 0, 0);
                _timer.Enabled = true;
                _timer.Start();
            }

            // Covers from the top of the canvas down to the level row; the bar below it stays
            // visible.
            SKRectI coverRect = new SKRectI(info.Rect.Left, info.Rect.Top, info.Rect.Right, currentPosY);
            using (var coverPaint = new SKPaint())
            {
                coverPaint.Shader = SKShader.CreateLinearGradient(start, end, colors, clrPos, tileMode);
                float bottomCorner = 0;
                // A zero y radius makes the corners square. Only a full-scale value rounds them
                // with Corner, so the cover then matches the rounded background.
                if (Value == MaxValue) bottomCorner = Corner;
                var bottomRRect = new SKRoundRect(coverRect, Corner, bottomCorner);
                canvas.DrawRoundRect(bottomRRect, coverPaint);
            }
        }


        private void CanvasView_bg_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;
            var start = new SKPoint(0, info.Height);
            var end = new SKPoint(0, 0);

            canvas.Clear();

            SKColor[] colors = {
                new SKColor(68,241,2),
                new SKColor(230,249,4),
                new SKColor(247,20,20) };
            // The gradient runs from the bottom up. With Clamp mode, everything below 44.4% of the
            // height is pure green, shading to yellow at 70.6% and to red at the top.
            float[] clrPos = new float[] { 0.444f, 0.706f, 1 };

            SKShaderTileMode tileMode = SKShaderTileMode.Clamp;

            int pos = 0;


            SKRectI barRect = new SKRectI(info.Rect.Left, pos, info.Rect.Right, info.Rect.Bottom);
            using (var bgPaint = new SKPaint())
            {
                bgPaint.Shader = SKShader.CreateLinearGradient(start, end, colors, clrPos, tileMode);
                var bgRRect = new SKRoundRect(barRect, Corner, Corner);
                canvas.DrawRoundRect(bgRRect, bgPaint);

            }
        }



        private void CanvasView_mark_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            SKImageInfo info = e.Info;
            SKSurface surface = e.Surface;
            SKCanvas canvas = surface.Canvas;
            canvas.Clear();

            //不显示刻度
            if (MarkAlign == Enum_MarkAlign.None)
                return;

            // Pixels per layout unit, taken from HeightRequest, so the scale needs an explicit
            // positive HeightRequest.
            float scale = (float)(info.Height / HeightRequest);

            // Reserves 6 units of height and splits the rest into equal bands. At 600 px and scale
            // 3 that gives (600 - 18) / 6 = 97 px per band and 48.5 px per half band.
            var offsetValue = (info.Height - (6 * scale)) / _largeSection;

            var smallValue = offsetValue / _smallSection;

            for (int i = 0; i <= _largeSection; i++)
            {
                var y = (i * offsetValue);

                using SKPaint paint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = LineColor.ToSKColor(),
                    StrokeWidth = 1
                };

                using SKPaint textPaint = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    Color = LineColor.ToSKColor(),
                    FilterQuality = SKFilterQuality.High,
                    IsAntialias = true
                };

                // The labels run from MaxValue at the top down to MinValue in _largeSection
                // steps, as the bar does: 0 down to -72 in steps of 12 for a user level.
                var txt = (MaxValue - (MaxValue - MinValue) / _largeSection * i).ToString();

                // 9 units converted to pixels through the display density, so labels keep the same
                // physical size across screens.
                textPaint.TextSize = (float)(9 * DeviceDisplay.MainDisplayInfo.Density);

                SKRect textBounds = new SKRect();
                textPaint.MeasureText(txt, ref textBounds);

                if (i == 0)
                {
                    // Moves the top tick down 3 units so that its line and label are not cut off
                    // at the canvas edge.
                    y += scale * 3;
                }
                // Puts the baseline half a text height below the tick, so the label is centred on
                // the line.
                var textOffsetY = y + (textBounds.Height / 2);
                paint.StrokeCap = SKStrokeCap.Butt;

                // The default layout (also used for Right) draws the tick over the left third of
                // the canvas and the label just after it.
                float lineStart = 0;
                float lineEnd = info.Width / 3f;

                float textOffsetX = (info.Width / 3) + 2;


                if (MarkAlign == Enum_MarkAlign.Left)
                {
                    // With the scale on the left of the bar, the tick runs from two thirds of the
                    // width to the right edge. The label is right-aligned so that, after the +5
                    // below, it ends 7 px before the tick.
                    lineStart = (info.Width / 3f * 2) - 2;
                    lineEnd = info.Width;
                    textOffsetX = lineStart - 2 - textBounds.Width - 10;
                }

                canvas.DrawLine(lineStart, y, lineEnd, y, paint);

                textPaint.FilterQuality = SKFilterQuality.High;
                canvas.DrawText(txt, textOffsetX + 5, textOffsetY, textPaint);

                // Draws the minor ticks between this major tick and the next one; with
                // _smallSection 2 that is one tick at y + smallValue.
                for (int j = 1; j < _smallSection; j++)
                {
                    var offsetY = (j * smallValue) + y;
                    using SKPaint smallPaint = new SKPaint
                    {
                        Style = SKPaintStyle.Stroke,
                        Color = LineColor.ToSKColor(),
                        StrokeWidth = 1,
                    };
                    smallPaint.StrokeCap = SKStrokeCap.Butt;
                    canvas.DrawLine(lineStart, offsetY, lineEnd, offsetY, smallPaint);
                }

            }



        }
        #endregion


        #region IMeterReciver 接口实现
        public override void BindData(BaseParam baseParam)
        {
            // Falls back to the whole source when no per-channel object matches the module type or
            // InIndex is out of range.
            object param = baseParam;

            // Keeps the whole source rather than the channel object, because ReceiveMeter forwards
            // raw data to the source.
            mBaseParam = baseParam;
            switch (DSPModuleType)
            {
                case Enum_DSPModuleType.AnaInput:
                case Enum_DSPModuleType.DanteInput:
                case Enum_DSPModuleType.USBInput:
                case Enum_DSPModuleType.AECInput:
                    if (InIndex >= 0 && baseParam as InputSource != null && (baseParam as InputSource).ChanInputList.Count() > InIndex)
                        param = (baseParam as InputSource).ChanInputList[InIndex];
                    break;
                case Enum_DSPModuleType.AnaOutput:
                case Enum_DSPModuleType.DanteOutput:
                case Enum_DSPModuleType.USBOutput:
                    if (InIndex >= 0 && baseParam as OutputSource != null && (baseParam as OutputSource).ChanOutputList.Count() > InIndex)
                        param = (baseParam as OutputSource).ChanOutputList[InIndex];
                    break;
                case Enum_DSPModuleType.Meter:
                    if (InIndex >= 0 && baseParam as Meter != null && (baseParam as Meter).ChanMeterList.Count() > InIndex)
                        param = (baseParam as Meter).ChanMeterList[InIndex];
                    break;
                case Enum_DSPModuleType.AEC:
                    if (InIndex >= 0 && baseParam as AEC != null && (baseParam as AEC).ChanInputList.Count() > InIndex)
                        param = (baseParam as AEC).ChanInputList[InIndex];
                    break;
                default:
                    break;
            }


            foreach (var item in BindingProperties.Keys)
            {
                // Only the first '|'-separated segment is used as the binding path.
                var keys = BindingProperties[item].Split('|');

                var binding = new Binding()
                {
                    Source = param,
                    Path = keys[0],
                    Mode = BindingMode.OneWay
                };
                // Only Value, MaxValue and MinValue are bound here; any other key in
                // BindingProperties is ignored.
                switch (item)
                {
                    case EnumCtrlProperty.ValueProperty:
                        SetBinding(ValueProperty, binding);
                        break;
                    case EnumCtrlProperty.MaxValueProperty:
                        SetBinding(MaxValueProperty, binding);
                        break;
                    case EnumCtrlProperty.MinValueProperty:
                        SetBinding(MinValueProperty, binding);
                        break;
                    default:
                        break;
                }
            }
            // Bindings created in XAML without their own source then resolve against the same
            // channel object.
            BindingContext = param;
        }

        public void ReceiveMeter(float[] data)
        {
            // Before BindData has run there is no source, and the data is dropped.
            if (mBaseParam != null)
            {
                (mBaseParam as IMeterReciver).ReceiveMeter(data);
            }
        }
        #endregion
    }
}

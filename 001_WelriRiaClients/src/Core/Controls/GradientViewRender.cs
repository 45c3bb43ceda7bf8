using Xamarin.Forms;

namespace WelriRia.Clients.Core.Controls
{
    /// <summary>
    /// The gloss over the top row of a button: a box filled with a linear gradient from
    /// GradientColors[0] to the last colour in Direction, with the corners of MCornerRadius when
    /// RoundCorners is set. Every property change redraws it. The box fills the view, so
    /// CornerRadius, ViewWidth, ViewHeight and the stroke, which the buttons bind, draw nothing of
    /// their own.
    /// </summary>
    public class GradientViewRender : ContentView
    {
        public static readonly BindableProperty GradientColorsProperty = Create(nameof(GradientColors), typeof(Color[]), null);
        public static readonly BindableProperty CornerRadiusProperty = Create(nameof(CornerRadius), typeof(double), 0d);
        public static readonly BindableProperty ViewWidthProperty = Create(nameof(ViewWidth), typeof(double), 0d);
        public static readonly BindableProperty ViewHeightProperty = Create(nameof(ViewHeight), typeof(double), 0d);
        public static readonly BindableProperty RoundCornersProperty = Create(nameof(RoundCorners), typeof(bool), false);
        public static readonly BindableProperty DirectionProperty = Create(nameof(Direction), typeof(Enum_GradientDir), Enum_GradientDir.TopBottom);
        public static readonly BindableProperty StrokeWidthProperty = Create(nameof(StrokeWidth), typeof(double), 0d);
        public static readonly BindableProperty StrokeColorProperty = Create(nameof(StrokeColor), typeof(Color), Color.Transparent);
        public static readonly BindableProperty MCornerRadiusProperty = Create(nameof(MCornerRadius), typeof(CornerRadius), new CornerRadius(0));

        private static BindableProperty Create(string name, System.Type type, object defaultValue)
        {
            return BindableProperty.Create(name, type, typeof(GradientViewRender), defaultValue,
                propertyChanged: (bindable, oldValue, newValue) => ((GradientViewRender)bindable).ReDraw());
        }

        private readonly BoxView box = new BoxView();
        private bool reDrawed;

        public GradientViewRender()
        {
            Content = box;
        }

        public Color[] GradientColors { get => (Color[])GetValue(GradientColorsProperty); set => SetValue(GradientColorsProperty, value); }
        public double CornerRadius { get => (double)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public double ViewWidth { get => (double)GetValue(ViewWidthProperty); set => SetValue(ViewWidthProperty, value); }
        public double ViewHeight { get => (double)GetValue(ViewHeightProperty); set => SetValue(ViewHeightProperty, value); }
        public bool RoundCorners { get => (bool)GetValue(RoundCornersProperty); set => SetValue(RoundCornersProperty, value); }
        public Enum_GradientDir Direction { get => (Enum_GradientDir)GetValue(DirectionProperty); set => SetValue(DirectionProperty, value); }
        public double StrokeWidth { get => (double)GetValue(StrokeWidthProperty); set => SetValue(StrokeWidthProperty, value); }
        public Color StrokeColor { get => (Color)GetValue(StrokeColorProperty); set => SetValue(StrokeColorProperty, value); }
        public CornerRadius MCornerRadius { get => (CornerRadius)GetValue(MCornerRadiusProperty); set => SetValue(MCornerRadiusProperty, value); }

        /// <summary>
        /// Any assignment redraws, so flipping it redraws a model equal to the last one.
        /// </summary>
        public bool ReDrawed
        {
            get => reDrawed;
            set { reDrawed = value; ReDraw(); }
        }

        private void ReDraw()
        {
            box.CornerRadius = RoundCorners ? MCornerRadius : new CornerRadius(0);
            Color[] colors = GradientColors;
            if (colors == null || colors.Length == 0)
            {
                box.Background = null;
                return;
            }
            // Start and end points in the unit square; the two-letter names run from the first
            // corner to the second.
            Point start, end;
            switch (Direction)
            {
                case Enum_GradientDir.BlTr: start = new Point(0, 1); end = new Point(1, 0); break;
                case Enum_GradientDir.BottomTop: start = new Point(0, 1); end = new Point(0, 0); break;
                case Enum_GradientDir.BrTl: start = new Point(1, 1); end = new Point(0, 0); break;
                case Enum_GradientDir.LeftRight: start = new Point(0, 0); end = new Point(1, 0); break;
                case Enum_GradientDir.RightLeft: start = new Point(1, 0); end = new Point(0, 0); break;
                case Enum_GradientDir.TlBr: start = new Point(0, 0); end = new Point(1, 1); break;
                case Enum_GradientDir.TrBl: start = new Point(1, 0); end = new Point(0, 1); break;
                default: start = new Point(0, 0); end = new Point(0, 1); break;
            }
            var brush = new LinearGradientBrush { StartPoint = start, EndPoint = end };
            for (int i = 0; i < colors.Length; i++)
            {
                brush.GradientStops.Add(new GradientStop(colors[i], colors.Length == 1 ? 0f : (float)i / (colors.Length - 1)));
            }
            box.Background = brush;
        }
    }
}

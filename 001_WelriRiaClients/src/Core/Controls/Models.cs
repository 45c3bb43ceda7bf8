using Xamarin.Forms;

namespace WelriRia.Clients.Core.Controls
{
    /// <summary>
    /// Gradient directions; the two-letter names pair a start corner with an end corner, so BlTr
    /// runs from bottom-left to top-right.
    /// </summary>
    public enum Enum_GradientDir
    {
        BlTr,
        BottomTop,
        BrTl,
        LeftRight,
        RightLeft,
        TlBr,
        TopBottom,
        TrBl
    }
    /// <summary>
    /// Direction selector with HOR and VIC as the single axes and BOTH as their combination.
    /// </summary>
    public enum enum_dir
    {
        HOR,
        VIC,
        BOTH
    }
    /// <summary>
    /// What a GradientViewRender draws; the buttons build one per redraw and set it as the
    /// render's BindingContext.
    /// </summary>
    public class GradientModel
    {
        public Color[] GradientColors { get; set; }
        public bool RoundCorners { get; set; }
        public CornerRadius MCornerRadius { get; set; }
        public Enum_GradientDir Direction { get; set; }
        public double StrokeWidth { get; set; }
        public Color StrokeColor { get; set; }
        public double CornerRadius { get; set; }
        public double ViewWidth { get; set; }
        public double ViewHeight { get; set; }
    }
}

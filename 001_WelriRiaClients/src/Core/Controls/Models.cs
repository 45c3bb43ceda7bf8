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
}

namespace UnifiedUI.Controls
{
    /// <summary>
    /// The sizes of ImageButton and ImageToggleButton. Small keeps the button's own style; the
    /// others apply the square, large square and large styles of Style.xaml.
    /// </summary>
    public enum ButtonSizeEnum
    {
        Small,
        Square,
        LargeSquare,
        Large
    }
}

namespace UnifiedUI.Controls
{
    /// <summary>
    /// The sizes of ImageButton and ImageToggleButton.
    /// </summary>
    public enum ButtonSizeEnum
    {
        Small
    }
}

namespace UnifiedUI.Controls
{
    /// <summary>
    /// The vertical flow of a CardControl.
    /// </summary>
    public enum VerticalFlowDirectionEnum
    {
        TopToBottom
    }
}

namespace UnifiedUI.Controls
{
    /// <summary>
    /// The direction of a FlowToggleButton's flow.
    /// </summary>
    public enum FlowDirectionEnum
    {
        LeftToRight
    }
}

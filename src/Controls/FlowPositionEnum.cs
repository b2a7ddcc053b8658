namespace UnifiedUI.Controls
{
    /// <summary>
    /// Where a FlowToggleButton stands in its flow bar.
    /// </summary>
    public enum FlowPositionEnum
    {
        First,
        Middle,
        Last
    }
}

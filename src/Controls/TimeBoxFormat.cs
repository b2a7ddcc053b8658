namespace UnifiedUI.Controls
{
    /// <summary>
    /// How a TimeBox shows its time: Short with hours and minutes, Long with seconds too.
    /// </summary>
    public enum TimeBoxFormat
    {
        Short,
        Long
    }
}

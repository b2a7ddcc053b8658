using System.ComponentModel;

namespace UnifiedUI.Controls
{
    /// <summary>
    /// How long a NotificationPopup stays open; each description is a number of seconds.
    /// </summary>
    public enum NotificationPopupDurationEnum
    {
        [Description("5")]
        Default
    }
}

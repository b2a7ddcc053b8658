using System.Windows;

namespace UnifiedUI.Controls
{
    /// <summary>
    /// The window that UUIModal and UUIMessageBox derive from.
    /// </summary>
    public class UUIWindowBase : Window
    {
        /// <summary>
        /// Puts the window in the middle of its Owner, or of the screen's work area when it has
        /// none.
        /// </summary>
        public void CenterWindow()
        {
            var area = Owner == null
                ? SystemParameters.WorkArea
                : new Rect(Owner.Left, Owner.Top, Owner.ActualWidth, Owner.ActualHeight);

            Left = area.Left + (area.Width - ActualWidth) / 2;
            Top = area.Top + (area.Height - ActualHeight) / 2;
        }
    }
}

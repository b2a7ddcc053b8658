using System.Windows;
using System.Windows.Media;

namespace UnifiedUI.Utils.Helpers
{
    /// <summary>
    /// Finds named parts in the visual tree of a control.
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// The first element below parent, depth first, that is a T with the given Name, or null.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            if (parent == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T element && element.Name == name)
                {
                    return element;
                }

                var found = FindChild<T>(child, name);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}

/*
 * A toggle button that opens its DropDown context menu below itself when clicked and shows as
 * checked while that menu is open.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Data;

namespace UnifiedUI.Controls
{
    public class DropDownButtonWithMenu : ToggleButton
    {

        public DropDownButtonWithMenu()
        {
            // IsChecked binds two-way by default, so it follows DropDown.IsOpen as the menu opens
            // and closes.
            Binding binding = new Binding("DropDown.IsOpen")
            {
                Source = this
            };
            SetBinding(IsCheckedProperty, binding);
        }

        public ContextMenu DropDown
        {
            get { return (ContextMenu)GetValue(DropDownProperty); }
            set { SetValue(DropDownProperty, value); }
        }

        public static readonly DependencyProperty DropDownProperty =
            DependencyProperty.Register("DropDown",
                typeof(ContextMenu), typeof(DropDownButtonWithMenu));

        /// <summary>
        /// Replaces the toggle's click handling without calling the base, so the checked state
        /// comes only from the menu's IsOpen through the binding.
        /// </summary>
        protected override void OnClick()
        {
            if (DropDown != null)
            {
                DropDown.PlacementTarget = this;
                DropDown.Placement = PlacementMode.Bottom;
                DropDown.IsOpen = true;
            }
        }
    }
}

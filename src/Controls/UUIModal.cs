/*
 * Base window for modals: it takes the ModalStyle resource, centres itself on load, and closes
 * when the template's PART_WindowClose button is clicked.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;

namespace UnifiedUI.Controls
{
	public class UUIModal : UUIWindowBase
	{
		private Button windowCloseButton;

		public UUIModal()
		{
			Style = (Style)FindResource("ModalStyle");
			WindowStartupLocation = WindowStartupLocation.Manual;
			Loaded += Window_Loaded;
		}
		public virtual void Window_Loaded(object sender, RoutedEventArgs e)
		{
			windowCloseButton = (Button)Template.FindName("PART_WindowClose", this);

			if (windowCloseButton != null)
			{
				windowCloseButton.Click += Close;
			}
			CenterWindow();
		}
		/// <summary>
		/// This overload has a routed-event signature so it can be attached to the button's Click,
		/// and subclasses can override it to change the close.
		/// </summary>
		public virtual void Close(object sender, RoutedEventArgs e)
		{
			base.Close();
		}
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
		}
	}
}

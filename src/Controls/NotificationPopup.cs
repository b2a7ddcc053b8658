/*
 * Shows a borderless, transparent toast window owned by the application's main window and stacks
 * it above other such toasts at the bottom-right of either the main window or the screen work
 * area. OnApplyTemplate picks the display area, counts the sibling popups to find this one's slot,
 * and starts the fade, slide and grow animations. Loaded then places the window horizontally,
 * starts the auto-close timer and builds the image brush. A close by timer or close button goes
 * through Window_Closing, which cancels once to fade out and then lets the close go through when
 * the fade ends. Closed slides the remaining popups down so the stack has no gaps.
 */
using System;
using System.ComponentModel;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using UnifiedUI.Utils;

namespace UnifiedUI.Controls
{
	public class NotificationPopup : Window
	{
		/// <summary>
		/// StartCloseTimer turns this value into the auto-close interval, so each member used must
		/// yield a numeric seconds string there.
		/// </summary>
		public static readonly DependencyProperty DisplayTimeProperty =
	   DependencyProperty.Register("DisplayTime", typeof(NotificationPopupDurationEnum), typeof(NotificationPopup), new PropertyMetadata(NotificationPopupDurationEnum.Default));

		public static readonly DependencyProperty IconMessageProperty =
		   DependencyProperty.Register("IconMessage", typeof(ControlTemplate), typeof(NotificationPopup), new PropertyMetadata(null));

		public static readonly DependencyProperty MessageProperty =
		   DependencyProperty.Register("Message", typeof(string), typeof(NotificationPopup), new PropertyMetadata(null));

		public static readonly DependencyProperty ImageMessageProperty =
		   DependencyProperty.Register("ImageMessage", typeof(string), typeof(NotificationPopup), new PropertyMetadata(null));

		/// <summary>
		/// When true and the main window is not maximized, popups stack inside the main window's
		/// restore bounds; otherwise they use the screen work area.
		/// </summary>
		public static readonly DependencyProperty IsAttachedToApplicationProperty =
			DependencyProperty.Register("IsAttachedToApplication", typeof(bool), typeof(NotificationPopup), new PropertyMetadata(false));

		public static readonly DependencyProperty HyperlinkTextProperty =
			DependencyProperty.Register("HyperlinkText", typeof(string), typeof(NotificationPopup), new PropertyMetadata(null));

		public static readonly DependencyProperty CommandProperty =
			DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(NotificationPopup), new PropertyMetadata(null));

		public static readonly DependencyProperty CommandParameterProperty =
			DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(NotificationPopup), new PropertyMetadata(null));

		public static readonly DependencyProperty CommandTargetProperty =
			DependencyProperty.Register(nameof(CommandTarget), typeof(IInputElement), typeof(NotificationPopup), new PropertyMetadata(null));

		/// <summary>
		/// Moves the popup left from the display area's right edge; Loaded applies it once.
		/// </summary>
		public static readonly DependencyProperty HorizontalOffsetProperty =
			DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(NotificationPopup), new PropertyMetadata(0.0));

		/// <summary>
		/// Lifts the popup above its stack slot; Loaded and the slide-in target in OnApplyTemplate
		/// subtract it.
		/// </summary>
		public static readonly DependencyProperty VerticalOffsetProperty =
			DependencyProperty.Register("VerticalOffset", typeof(double), typeof(NotificationPopup), new PropertyMetadata(0.0));

		/// <summary>
		/// When true, the asterisk system sound that OnApplyTemplate plays is skipped.
		/// </summary>
		public static readonly DependencyProperty IsSilentModeProperty =
			DependencyProperty.Register("IsSilentMode", typeof(bool), typeof(NotificationPopup), new PropertyMetadata(false));

		/// <summary>
		/// Loaded builds this from ImageMessage, and sets it to null when there is no image.
		/// </summary>
		internal static readonly DependencyProperty ImageBrushMessageProperty =
		   DependencyProperty.Register("ImageBrushMessage", typeof(ImageBrush), typeof(NotificationPopup), new PropertyMetadata(null));

		public static RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotificationPopup));

		private Button closeButton;
		private DispatcherTimer autoCloseTimer;
		private Hyperlink hyperlink;

		/// <summary>
		/// Rectangle the popups stack in, aligned to its bottom-right; OnApplyTemplate sets it, and
		/// Loaded and Closed read it.
		/// </summary>
		private Rect displayArea;

		/// <summary>
		/// Seconds for the fade-in, slide, grow and restack animations; the fade-out in
		/// Window_Closing uses its own 0.5 seconds.
		/// </summary>
		private const double animationDuration = 0.35;
		/// <summary>
		/// Final height that the grow animation in OnApplyTemplate reaches, starting from 0.
		/// </summary>
		private const int notificationPopUpHeight = 90;

		public event RoutedEventHandler Click
		{
			add { AddHandler(ClickEvent, value); }
			remove { RemoveHandler(ClickEvent, value); }
		}
		public NotificationPopupDurationEnum DisplayTime
		{
			get { return (NotificationPopupDurationEnum)GetValue(DisplayTimeProperty); }
			set { SetValue(DisplayTimeProperty, value); }
		}
		public ControlTemplate IconMessage
		{
			get { return (ControlTemplate)GetValue(IconMessageProperty); }
			set { SetValue(IconMessageProperty, value); }
		}
		public string Message
		{
			get { return (string)GetValue(MessageProperty); }
			set { SetValue(MessageProperty, value); }
		}
		public string ImageMessage
		{
			get { return (string)GetValue(ImageMessageProperty); }
			set { SetValue(ImageMessageProperty, value); }
		}
		public bool IsAttachedToApplication
		{
			get { return (bool)GetValue(IsAttachedToApplicationProperty); }
			set { SetValue(IsAttachedToApplicationProperty, value); }
		}
		public string HyperlinkText
		{
			get { return (string)GetValue(HyperlinkTextProperty); }
			set { SetValue(HyperlinkTextProperty, value); }
		}
		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}
		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}
		public IInputElement CommandTarget
		{
			get { return (IInputElement)GetValue(CommandTargetProperty); }
			set { SetValue(CommandTargetProperty, value); }
		}
		public double HorizontalOffset
		{
			get { return (double)GetValue(HorizontalOffsetProperty); }
			set { SetValue(HorizontalOffsetProperty, value); }
		}
		public double VerticalOffset
		{
			get { return (double)GetValue(VerticalOffsetProperty); }
			set { SetValue(VerticalOffsetProperty, value); }
		}
		public bool IsSilentMode
		{
			get { return (bool)GetValue(IsSilentModeProperty); }
			set { SetValue(IsSilentModeProperty, value); }
		}
		internal ImageBrush ImageBrushMessage
		{
			get { return (ImageBrush)GetValue(ImageBrushMessageProperty); }
			set { SetValue(ImageBrushMessageProperty, value); }
		}
		public NotificationPopup()
		{
			// The stacking code walks Application.Current.MainWindow.OwnedWindows, so a main
			// window must exist, and the owner must be set here for this popup to be counted.
			Owner = Application.Current.MainWindow;
			Loaded += NotificationPopup_Loaded;
			Closed += NotificationPopup_Closed;
			Closing += Window_Closing;
			// AllowsTransparency only works with WindowStyle None and has to be set before the
			// window is shown.
			AllowsTransparency = true;
			WindowStyle = WindowStyle.None;
		}
		private void NotificationPopup_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			// Right-aligns the popup: with a display-area right edge of 1920, Width 300, a right
			// margin of 10 and no offset, Left is 1920 - 300 - 10 = 1610.
			Left = displayArea.Right - Width - Margin.Right - HorizontalOffset;
			Top = displayArea.Bottom - Height - Margin.Bottom - VerticalOffset;

			// These match the start values of the opacity and height animations, so the window
			// begins transparent and collapsed.
			Opacity = 0;
			Height = 0;

			// The timer starts only after loading, so the display time counts from when the popup
			// first appears.
			StartCloseTimer();

			if (ImageMessage != null)
			{
				ImageBrushMessage = new ImageBrush();
				// Uri(string) accepts only an absolute URI and throws UriFormatException
				// otherwise, so ImageMessage must hold an absolute URI.
				ImageBrushMessage.ImageSource = new BitmapImage(new Uri(ImageMessage));
				// UniformToFill keeps the image's aspect ratio and crops whatever overflows the
				// target area.
				ImageBrushMessage.Stretch = Stretch.UniformToFill;
			}
			else
			{
				ImageBrushMessage = null;
			}
		}
		private void NotificationPopup_Closed(object sender, EventArgs e)
		{
			// Slot pitch is this popup's height plus its vertical margins, and it is used for
			// every remaining popup.
			double y = Margin.Top + Height + Margin.Bottom;
			double top = displayArea.Bottom - y;

			var ease = new CubicEase();
			ease.EasingMode = EasingMode.EaseOut;

			// Restacks upward from the bottom in OwnedWindows order: with Bottom 1000 and a pitch
			// of 100, the first popup goes to Top 900, the next to 800, and so on.
			foreach (Window window in Application.Current.MainWindow.OwnedWindows)
			{
				if (window is NotificationPopup)
				{
					var windowAnimation = new DoubleAnimation(window.Top,
						toValue: top,
						duration: TimeSpan.FromSeconds(animationDuration));

					windowAnimation.EasingFunction = ease;
					window.BeginAnimation(Window.TopProperty, windowAnimation);
					top = top - y;
				}
			}
		}
		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			// Stopping and detaching the timer keeps a later tick from calling Close again; the
			// timer exists once Loaded has run StartCloseTimer.
			autoCloseTimer.Stop();
			autoCloseTimer.Tick -= TimerTick;
			Close();
		}
		private void StartCloseTimer()
		{
			autoCloseTimer = new DispatcherTimer();
			// The string that DisplayTime.GetDescription() returns must parse as a double number
			// of seconds; otherwise double.Parse throws FormatException.
			autoCloseTimer.Interval = TimeSpan.FromSeconds(double.Parse(DisplayTime.GetDescription()));
			autoCloseTimer.Tick += TimerTick;
			autoCloseTimer.Start();
		}
		private void TimerTick(object sender, EventArgs e)
		{
			// The tick sender is the timer itself, and stopping and detaching it makes the timer
			// fire only once.
			autoCloseTimer = (DispatcherTimer)sender;
			autoCloseTimer.Stop();
			autoCloseTimer.Tick -= TimerTick;
			Close();
		}
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Detaching first lets the Close in the fade's Completed handler go through; without
			// it, every Close would be cancelled and restart the fade.
			Closing -= Window_Closing;
			// The first close is cancelled so the window stays up while its opacity falls to 0
			// over half a second.
			e.Cancel = true;
			var animation = new DoubleAnimation(0, TimeSpan.FromSeconds(0.5));
			animation.Completed += (s, _) => Close();
			BeginAnimation(OpacityProperty, animation);
		}
		private void Hyperlink_Click(object sender, RoutedEventArgs e)
		{
			// A Hyperlink click is re-raised as this window's bubbling Click event, so callers can
			// subscribe on the popup itself. New args leave the hyperlink's own click to finish its
			// route.
			RaiseEvent(new RoutedEventArgs(NotificationPopup.ClickEvent, e.OriginalSource));
		}
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// FindResource looks the style up by its type key and throws if no such resource is in
			// scope.
			Style = (Style)FindResource(typeof(NotificationPopup));
			closeButton = (Button)Template.FindName("PART_PopupClose", this);

			if (closeButton != null)
			{
				closeButton.Click += CloseButton_Click;
			}

			// RestoreBounds is the main window's normal-state rectangle; a maximized or unattached
			// popup falls back to the screen work area.
			if (IsAttachedToApplication && Application.Current.MainWindow.WindowState != WindowState.Maximized)
			{
				displayArea = Application.Current.MainWindow.RestoreBounds;
			}
			else
			{
				displayArea = SystemParameters.WorkArea;
			}

			var animation = new DoubleAnimation(1, TimeSpan.FromSeconds(animationDuration));
			var ease = new CubicEase();
			ease.EasingMode = EasingMode.EaseOut;
			animation.EasingFunction = ease;

			BeginAnimation(OpacityProperty, animation);

			int count = 0;

			// The count includes this popup, because its Owner was set in the constructor, so the
			// first popup gets count 1 and offset 0.
			foreach (Window window in Application.Current.MainWindow.OwnedWindows)
			{
				if (window is NotificationPopup)
				{
					count = count + 1;
				}
			}

			// With margins of 5 and a Height of 90, a third popup gets an offset of (5 + 90 + 5) *
			// 2 = 200. It starts at Bottom - 200 and slides up by a further 95 plus
			// VerticalOffset.
			double offset = (Margin.Top + Height + Margin.Bottom) * (count - 1);
			var top = displayArea.Bottom - offset;
			var topTo = top - Height - Margin.Bottom - VerticalOffset;
			var topAnimation = new DoubleAnimation(top, topTo, TimeSpan.FromSeconds(animationDuration));

			BeginAnimation(Window.TopProperty, topAnimation);

			// Height always grows from 0 to the fixed 90, whatever Height was before.
			var heightAnimation = new DoubleAnimation(0, notificationPopUpHeight, TimeSpan.FromSeconds(animationDuration));
			BeginAnimation(HeightProperty, heightAnimation);

			hyperlink = (Hyperlink)Template.FindName("PART_Hyperlink", this);

			if (hyperlink != null)
			{
				hyperlink.Click += Hyperlink_Click;
			}

			// The template is normally applied once, so the sound plays once per popup.
			if (!IsSilentMode)
			{
				SystemSounds.Asterisk.Play();
			}
		}
	}
}

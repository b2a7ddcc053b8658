/*
 * Provides a modal message box that takes the same parameters as the standard WPF MessageBox; the
 * constructor is private, so instances come only from the static Show methods. Show creates the
 * window and sets the caption, default button, owner, text, buttons and image in an object
 * initializer. It then blocks in ShowDialog and returns the recorded result. Every button click,
 * including the template's close button, sets MessageBoxResult, whose setter assigns DialogResult
 * and so ends ShowDialog. OnApplyTemplate wires up the close button and title drag and picks the
 * icon, Loaded plays the matching system sound, and LayoutUpdated keeps the window centred until
 * it becomes active.
 */
using System;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace UnifiedUI.Controls
{
	public partial class UUIMessageBox : UUIWindowBase
	{
		/// <summary>
		/// Resource keys for the icon images looked up in OnApplyTemplate; each must name a
		/// DrawingImage, or the "as" cast leaves the icon source null.
		/// </summary>
		const string questionIconKey = "status.help.img";
		const string dangerIconKey = "status.danger.img";
		const string warningIconKey = "status.warning.img";
		const string infoIconKey = "status.info.img";

		public static readonly DependencyProperty DefaultResultProperty =
			DependencyProperty.Register("DefaultResult", typeof(MessageBoxResult), typeof(UUIMessageBox), new UIPropertyMetadata(MessageBoxResult.None));
		public static readonly DependencyProperty MessageProperty =
			 DependencyProperty.Register("Message", typeof(String), typeof(UUIMessageBox), new UIPropertyMetadata(string.Empty));
		public static readonly DependencyProperty MessageBoxButtonProperty =
		   DependencyProperty.Register("MessageBoxButton", typeof(MessageBoxButton), typeof(UUIMessageBox), new UIPropertyMetadata(MessageBoxButton.OK));
		public static readonly DependencyProperty MessageBoxImageProperty =
			DependencyProperty.Register("MessageBoxImage", typeof(MessageBoxImage), typeof(UUIMessageBox), new UIPropertyMetadata(MessageBoxImage.None));

		/// <summary>
		/// Stays None unless a button sets it, so a dialog closed some other way reports None.
		/// </summary>
		private MessageBoxResult _result;
		private Button _close;
		private FrameworkElement _title;

		/// <summary>
		/// Alias for Window.Title that matches the standard MessageBox parameter name.
		/// </summary>
		public string Caption
		{
			get { return Title; }
			set { Title = value; }
		}
		public MessageBoxResult MessageBoxResult
		{
			get { return _result; }
			private set
			{
				_result = value;
				// Setting DialogResult on a window shown with ShowDialog closes it; Cancel maps to
				// false, and every other result, including No, maps to true.
				DialogResult = !(MessageBoxResult.Cancel == _result);
			}
		}
		public MessageBoxResult DefaultResult
		{
			get { return (MessageBoxResult)GetValue(DefaultResultProperty); }
			// Only this CLR setter changes the buttons, so setting the dependency property through
			// SetValue or a binding marks no button as default. None matches no case and leaves
			// every button non-default.
			set
			{
				SetValue(DefaultResultProperty, value);
				switch (value)
				{
					case MessageBoxResult.Cancel:
						this._cancel.IsDefault = true;
						break;
					case MessageBoxResult.No:
						this._no.IsDefault = true;
						break;
					case MessageBoxResult.OK:
						this._ok.IsDefault = true;
						break;
					case MessageBoxResult.Yes:
						this._yes.IsDefault = true;
						break;
				}
			}
		}
		public string Message
		{
			get { return (string)GetValue(MessageProperty); }
			set { SetValue(MessageProperty, value); }
		}
		public MessageBoxButton MessageBoxButton
		{
			get { return (MessageBoxButton)GetValue(MessageBoxButtonProperty); }
			// The setter only makes buttons visible and never hides one, and like DefaultResult it
			// needs the named buttons that InitializeComponent creates.
			set
			{
				SetValue(MessageBoxButtonProperty, value);
				switch (value)
				{
					case MessageBoxButton.OK:
						this._ok.Visibility = Visibility.Visible;
						break;
					case MessageBoxButton.OKCancel:
						this._ok.Visibility = Visibility.Visible;
						this._cancel.Visibility = Visibility.Visible;
						break;
					case MessageBoxButton.YesNo:
						this._yes.Visibility = Visibility.Visible;
						this._no.Visibility = Visibility.Visible;
						break;
					case MessageBoxButton.YesNoCancel:
						this._yes.Visibility = Visibility.Visible;
						this._no.Visibility = Visibility.Visible;
						this._cancel.Visibility = Visibility.Visible;
						break;
				}
			}
		}
		public MessageBoxImage MessageBoxImage
		{
			get { return (MessageBoxImage)GetValue(MessageBoxImageProperty); }
			set { SetValue(MessageBoxImageProperty, value); }
		}
		private UUIMessageBox()
		{
			InitializeComponent();
			// Pointing DataContext at itself lets the markup bind to Message and the other
			// properties.
			DataContext = this;
			LayoutUpdated += UUIMessageBox_LayoutUpdated;
			Loaded += UUIMessageBox_Loaded;
		}
		private void cancel_Click(object sender, RoutedEventArgs e)
		{
			MessageBoxResult = MessageBoxResult.Cancel;
		}
		private void no_Click(object sender, RoutedEventArgs e)
		{
			MessageBoxResult = MessageBoxResult.No;
		}
		private void ok_Click(object sender, RoutedEventArgs e)
		{
			MessageBoxResult = MessageBoxResult.OK;
		}
		private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// DragMove needs the left button to be held down, which is true here because this
			// handler runs from MouseLeftButtonDown.
			DragMove();
		}
		private void yes_Click(object sender, RoutedEventArgs e)
		{
			MessageBoxResult = MessageBoxResult.Yes;
		}
		private void UUIMessageBox_Loaded(object sender, RoutedEventArgs e)
		{
			// Hand also covers Error and Stop, Exclamation covers Warning, and Asterisk covers
			// Information, because those enum names share values; None plays nothing.
			switch (MessageBoxImage)
			{
				case System.Windows.MessageBoxImage.Question:
					SystemSounds.Question.Play();
					break;
				case System.Windows.MessageBoxImage.Hand:
					SystemSounds.Hand.Play();
					break;
				case System.Windows.MessageBoxImage.Exclamation:
					SystemSounds.Exclamation.Play();
					break;
				case System.Windows.MessageBoxImage.Asterisk:
					SystemSounds.Asterisk.Play();
					break;
			}
		}
		private void UUIMessageBox_LayoutUpdated(object sender, EventArgs e)
		{
			// Recentres on every layout pass while inactive, so size changes before activation
			// keep the box centred; once the box is active, layout no longer moves it, so a title
			// drag stays put.
			if (!IsActive)
			{
				CenterWindow();
			}
		}
		public static MessageBoxResult Show(string messageBoxText,
			string caption,
			MessageBoxButton button = MessageBoxButton.OK,
			MessageBoxImage image = MessageBoxImage.None,
			MessageBoxResult defaultResult = MessageBoxResult.None)
		{
			return Show(null,
				messageBoxText: messageBoxText,
				caption: caption,
				button: button,
				image: image,
				defaultResult: defaultResult);
		}
		public static MessageBoxResult Show(Window owner,
			string messageBoxText,
			string caption,
			MessageBoxButton button = MessageBoxButton.OK,
			MessageBoxImage image = MessageBoxImage.None,
			MessageBoxResult defaultResult = MessageBoxResult.None)
		{

			// Initializer setters run in order after the constructor, so the named buttons exist
			// by the time DefaultResult and MessageBoxButton touch them. With no owner given, the
			// active window is used, and SingleOrDefault gives null when none is active, leaving
			// the box unowned.
			var messageBoxWindow = new UUIMessageBox
			{
				Caption = caption,
				DefaultResult = defaultResult,
				Owner = owner == null ? Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive) : owner,
				Message = messageBoxText,
				MessageBoxButton = button,
				MessageBoxImage = image,
			};
			// ShowDialog blocks until a button sets DialogResult or the window is closed some
			// other way.
			messageBoxWindow.ShowDialog();
			return messageBoxWindow.MessageBoxResult;
		}
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			CenterWindow();
			_close = (Button)Template.FindName("PART_WindowClose", this);
			if (_close != null)
			{
				// The close button maps to OK for OK, to Cancel for OKCancel, YesNoCancel and any
				// other value, and to No for YesNo.
				_close.Click += (_, __) =>
				{
					switch (MessageBoxButton)
					{
						case MessageBoxButton.OK:
							MessageBoxResult = MessageBoxResult.OK;
							break;
						case MessageBoxButton.OKCancel:
							MessageBoxResult = MessageBoxResult.Cancel;
							break;
						case MessageBoxButton.YesNoCancel:
							MessageBoxResult = MessageBoxResult.Cancel;
							break;
						case MessageBoxButton.YesNo:
							MessageBoxResult = MessageBoxResult.No;
							break;
						default:
							MessageBoxResult = MessageBoxResult.Cancel;
							break;
					}
				};
				// With YesNo the close button is disabled, so only the Yes or No button can end
				// the dialog through the template.
				if (MessageBoxButton == MessageBoxButton.YesNo)
				{
					_close.IsEnabled = false;
				}
			}
			_title = (FrameworkElement)Template.FindName("PART_Title", this);
			if (_title != null)
			{
				_title.MouseLeftButtonDown += title_MouseLeftButtonDown;
			}
			// Show's initializer has already set MessageBoxImage when ShowDialog applies the
			// template. FindResource throws if a key is missing, and None collapses the icon.
			switch (MessageBoxImage)
			{
				case System.Windows.MessageBoxImage.Question:
					icon.Source = FindResource(questionIconKey) as DrawingImage;
					break;
				case System.Windows.MessageBoxImage.Hand:
					icon.Source = FindResource(dangerIconKey) as DrawingImage;
					break;
				case System.Windows.MessageBoxImage.Exclamation:
					icon.Source = FindResource(warningIconKey) as DrawingImage;
					break;
				case System.Windows.MessageBoxImage.Asterisk:
					icon.Source = FindResource(infoIconKey) as DrawingImage;
					break;
				case System.Windows.MessageBoxImage.None:
				default:
					icon.Visibility = Visibility.Collapsed;
					break;
			}
		}
	}
}

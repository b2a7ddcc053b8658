/*
 * Shows one notification that fades in when its template is applied. When its close part is
 * clicked, it shrinks its height and opacity to zero together and then removes itself from its
 * NotificationPanel's Items. A click on the template's hyperlink part is raised again as the
 * bubbling Click routed event. An optional image path in ImageMessage becomes an internal
 * ImageBrush when the control loads, and a second constructor copies display values from a
 * NotificationPopup.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Security.RightsManagement;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace UnifiedUI.Controls
{
    public class Notification : UserControl
    {
        #region Fields
        /// <summary>
        /// Bubbling routed event, so handlers on the notification or on any ancestor receive it. In
        /// this code it is raised only from Hyperlink_Click.
        /// </summary>
        public static RoutedEvent ClickEvent =
        EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(Notification));
        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        /// <summary>
        /// Template parts looked up by name in OnApplyTemplate. Either stays null when the template
        /// lacks PART_PopupClose or PART_Hyperlink, and then no click handler is attached to it.
        /// </summary>
        private Button closeButton;
        private Hyperlink hyperlink;
        /// <summary>
        /// Title defaults to the empty string while the other values default to null. ImageMessage
        /// is read in Notification_Loaded as a URI string.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Notification), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty IconMessageProperty = DependencyProperty.Register("IconMessage", typeof(ControlTemplate), typeof(Notification), new PropertyMetadata(null));
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(Notification), new PropertyMetadata(null));
        public static readonly DependencyProperty ImageMessageProperty = DependencyProperty.Register("ImageMessage", typeof(string), typeof(Notification), new PropertyMetadata(null));
        public static readonly DependencyProperty HyperlinkTextProperty = DependencyProperty.Register("HyperlinkText", typeof(string), typeof(Notification), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(Notification), new PropertyMetadata(null));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(Notification), new PropertyMetadata(null));
        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(Notification), new PropertyMetadata(null));
        internal static readonly DependencyProperty ImageBrushMessageProperty = DependencyProperty.Register("ImageBrushMessage", typeof(ImageBrush), typeof(Notification), new PropertyMetadata(null));
        #endregion
        #region Constructor
        public Notification()
        {
            Loaded += Notification_Loaded;
        }
        /// <summary>
        /// Copies Title, Message, IconMessage, HyperlinkText and ImageMessage from the popup and
        /// leaves the command values at their defaults. Calling this() first registers the Loaded
        /// handler.
        /// </summary>
        public Notification(NotificationPopup popup) : this()
        {
            IconMessage = popup.IconMessage;
            Message = popup.Message;
            Title = popup.Title;
            HyperlinkText = popup.HyperlinkText;
            ImageMessage = popup.ImageMessage;
        }
        #endregion
        #region Properties
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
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
        internal ImageBrush ImageBrushMessage
        {
            get { return (ImageBrush)GetValue(ImageBrushMessageProperty); }
            set { SetValue(ImageBrushMessageProperty, value); }
        }
        #endregion
        #region Privates
        /// <summary>
        /// Length in seconds shared by the fade-in, the fade-out and the height collapse.
        /// </summary>
        private const double animationDuration = 0.35;

        /// <summary>
        /// Builds the image brush from ImageMessage each time the control loads. new Uri(string)
        /// needs an absolute URI, so a relative path throws here, while a null ImageMessage clears
        /// the brush instead.
        /// </summary>
        private void Notification_Loaded(object sender, RoutedEventArgs e)
        {
            Opacity = 0;
            if (ImageMessage != null)
            {
                ImageBrushMessage = new ImageBrush();
                ImageBrushMessage.ImageSource = new BitmapImage(new Uri(ImageMessage));
                ImageBrushMessage.Stretch = Stretch.UniformToFill;
            }
            else
                ImageBrushMessage = null;
        }
        /// <summary>
        /// Both animations use one ease-out curve and one duration, so height and opacity reach
        /// zero together. Only the height animation's Completed handler removes the item, once
        /// ActualHeight has been animated down to 0.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {

            // Create an animation to collapse the height of the notification
            DoubleAnimation heightAnimation = new DoubleAnimation(ActualHeight, 0, TimeSpan.FromSeconds(animationDuration));
            // EaseOut makes the change fast at first and slow as it nears zero.
            CubicEase easingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut };
            heightAnimation.EasingFunction = easingFunction;
            // Register an event handler to remove the notification from the panel after the animation completes
            heightAnimation.Completed += (s, _) =>
            {
                RemoveItem();

            };

            // Set the target property of the animation
            BeginAnimation(HeightProperty, heightAnimation);

            DoubleAnimation opacityAnimation = new DoubleAnimation(0, TimeSpan.FromSeconds(animationDuration));
            opacityAnimation.EasingFunction = easingFunction;
            // Set the target property of the animation
            BeginAnimation(OpacityProperty, opacityAnimation);
        }
        /// <summary>
        /// Parent is the logical parent. A null parent makes this do nothing, while a parent of any
        /// type other than NotificationPanel makes the cast throw.
        /// </summary>
        private void RemoveItem()
        {
            ((NotificationPanel)this.Parent)?.Items.Remove(this);
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The hyperlink's click is re-raised as this control's Click, in new arguments that
            // leave the hyperlink's own to finish their route. Listeners on the notification
            // therefore receive the link click, with the hyperlink still recorded as the original
            // source.
            RaiseEvent(new RoutedEventArgs(ClickEvent, e.OriginalSource));
        }

        /// <summary>
        /// Looks up the style keyed by the Notification type, wires the close and hyperlink parts,
        /// and starts the fade-in toward full opacity. FindResource throws when no such style is
        /// found, and each run attaches the handlers again to whatever parts it finds.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Style = (Style)FindResource(typeof(Notification));
            closeButton = (Button)Template.FindName("PART_PopupClose", this);
            if (closeButton != null)
                closeButton.Click += CloseButton_Click;

            // An animation given only a target value starts from the property's current value,
            // here rising to 1 over animationDuration.
            DoubleAnimation showMessageAnimation = new DoubleAnimation(1, TimeSpan.FromSeconds(animationDuration));
            CubicEase easingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut };
            showMessageAnimation.EasingFunction = easingFunction;
            BeginAnimation(OpacityProperty, showMessageAnimation);

            hyperlink = (Hyperlink)Template.FindName("PART_Hyperlink", this);
            if (hyperlink != null)
                hyperlink.Click += Hyperlink_Click;
        }
        #endregion

    }
}

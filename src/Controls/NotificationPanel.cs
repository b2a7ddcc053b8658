/*
 * Lists notifications and keeps a placeholder label as its first item. The label shows
 * NoNotificationMessage only while it is the sole item.
 */
using System.Windows.Controls;
using System.Windows;
using System;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Collections.Specialized;

namespace UnifiedUI.Controls
{
    public class NotificationPanel : ItemsControl
    {
        public static readonly DependencyProperty NoNotificationMessageProperty = 
            DependencyProperty.Register("NoNotificationMessage", typeof(string), typeof(NotificationPanel), new PropertyMetadata("No notification"));
        internal static readonly DependencyProperty DummyNotificationProperty = 
            DependencyProperty.Register("DummyNotification", typeof(Label), typeof(NotificationPanel), new PropertyMetadata(null));
        public string NoNotificationMessage
        {
            get { return (string)GetValue(NoNotificationMessageProperty); }
            set { SetValue(NoNotificationMessageProperty, value); }
        }
        internal Label DummyNotification
        {
            get { return (Label)GetValue(DummyNotificationProperty); }
            set { SetValue(DummyNotificationProperty, value); }
        }


        /// <summary>
        /// The placeholder is added during construction, so Items.Count starts at 1 and every later
        /// count includes it.
        /// </summary>
        public NotificationPanel() : base()
        {
            DummyNotification = new Label();
            // The text follows NoNotificationMessage, including changes made after construction.
            DummyNotification.SetBinding(ContentControl.ContentProperty, new Binding(nameof(NoNotificationMessage)) { Source = this });
            Items.Add(DummyNotification);
        }


        private const double animationDuration = 0.35;
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // The count test assumes the label is still in Items. With two notifications Count is
            // 3 and the label collapses; once both are removed Count returns to 1 and the label
            // shows again.
            DummyNotification.Visibility = Items.Count == 1 ? Visibility.Visible : Visibility.Collapsed;
            // Every collection change resets the label's opacity and starts a 0.35-second ease-out
            // animation toward 1, whether or not the label is visible.
            DummyNotification.Opacity = 0;
            CubicEase easingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut };
            DoubleAnimation showMessageAnimation = new DoubleAnimation(1, TimeSpan.FromSeconds(animationDuration));
            showMessageAnimation.EasingFunction = easingFunction;
            DummyNotification.BeginAnimation(OpacityProperty, showMessageAnimation);
        }
    }
}

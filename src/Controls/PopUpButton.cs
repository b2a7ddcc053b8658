/*
 * An image toggle button that shows PopUpContent in a Popup next to itself while checked. Checking
 * wraps the content in a styled UserControl and opens the popup; unchecking closes it. When the
 * popup is not set to stay open, its closing on an outside click unchecks the button. On each
 * opening, the offsets are computed from the placement side, PopUpMargin and the chosen alignment.
 * When no Image is given, a chevron matching the placement is used, and it flips on check and
 * uncheck if the popup stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using UnifiedUI.Utils.Helpers;

namespace UnifiedUI.Controls
{
    public class PopUpButton : ImageToggleButton
    {
        /// <summary>
        /// Resource key of the style applied to the UserControl wrapper. FindResource throws if no
        /// resource with this key is found.
        /// </summary>
        private const string PopUpButton_PopUpStyle = "PopUpButtonPopUpStyle";

        /// <summary>
        /// Created once in the constructor and reused for every opening; its child is replaced on
        /// each check.
        /// </summary>
        public Popup Popup { get; set; }
        public Control PopUpContent
        {
            get { return (Control)GetValue(PopUpContentProperty); }
            set { SetValue(PopUpContentProperty, value); }
        }
        /// <summary>
        /// Cast by number to PlacementMode when the popup opens, so each value maps to the
        /// PlacementMode with the same underlying value.
        /// </summary>
        public PopUpPlacementMode PopUpPlacement
        {
            get { return (PopUpPlacementMode)GetValue(PopUpPlacementProperty); }
            set { SetValue(PopUpPlacementProperty, value); }
        }
        /// <summary>
        /// Used only for Top or Bottom placement, to line the popup up along the button's width.
        /// </summary>
        public HorizontalAlignment PopUpHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(PopUpHorizontalAlignmentProperty); }
            set { SetValue(PopUpHorizontalAlignmentProperty, value); }
        }
        /// <summary>
        /// Used only for Left or Right placement, to line the popup up along the button's height.
        /// </summary>
        public VerticalAlignment PopUpVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(PopUpVerticalAlignmentProperty); }
            set { SetValue(PopUpVerticalAlignmentProperty, value); }
        }
        /// <summary>
        /// Only the side facing the button counts: Top for Bottom placement, Left for Right, Right
        /// for Left and Bottom for Top.
        /// </summary>
        public Thickness PopUpMargin
        {
            get { return (Thickness)GetValue(PopUpMarginProperty); }
            set { SetValue(PopUpMarginProperty, value); }
        }
        /// <summary>
        /// Set to true by OnApplyTemplate when no Image was given. Its change callback then picks a
        /// chevron for the current placement.
        /// </summary>
        internal bool UseDefaultImage
        {
            get { return (bool)GetValue(DefaultImageProperty); }
            set { SetValue(DefaultImageProperty, value); }
        }

        public bool PopUpStaysOpen
        {
            get { return (bool)GetValue(PopUpStaysOpenProperty); }
            set { SetValue(PopUpStaysOpenProperty, value); }
        }

        #region Dependency properties

        public static readonly DependencyProperty PopUpContentProperty =
            DependencyProperty.Register("PopUpContent", typeof(Control), typeof(PopUpButton));

        /// <summary>
        /// Changing the placement runs PropertyChanged, which refreshes the default chevron.
        /// </summary>
        public static readonly DependencyProperty PopUpPlacementProperty =
            DependencyProperty.Register("PopUpPlacement", typeof(PopUpPlacementMode), typeof(PopUpButton), new PropertyMetadata(PopUpPlacementMode.Bottom, PropertyChanged));

        public static readonly DependencyProperty PopUpHorizontalAlignmentProperty =
            DependencyProperty.Register("PopUpHorizontalAlignment", typeof(HorizontalAlignment), typeof(PopUpButton), new PropertyMetadata(HorizontalAlignment.Left));

        public static readonly DependencyProperty PopUpVerticalAlignmentProperty =
            DependencyProperty.Register("PopUpVerticalAlignment", typeof(VerticalAlignment), typeof(PopUpButton), new PropertyMetadata(VerticalAlignment.Top));

        public static readonly DependencyProperty PopUpMarginProperty =
            DependencyProperty.Register("PopUpMargin", typeof(Thickness), typeof(PopUpButton), new PropertyMetadata(new Thickness(0)));

        public static readonly DependencyProperty DefaultImageProperty =
            DependencyProperty.Register("DefaultImage", typeof(bool), typeof(PopUpButton), new PropertyMetadata(false, PropertyChanged));

        public static readonly DependencyProperty PopUpStaysOpenProperty =
            DependencyProperty.Register("PopUpStaysOpen", typeof(bool), typeof(PopUpButton), new PropertyMetadata(false, StaysOpenChanged));

        #endregion

        /// <summary>
        /// Events are hooked once here; the popup stays closed until the button is checked.
        /// </summary>
        public PopUpButton()
        {
            Checked += PopUpButton_Checked;
            Unchecked += PopUpButton_Unchecked;

            Click += PopUpButton_Click;
            Popup = new Popup();
            Popup.Opened += Popup_Opened;
        }

        /// <summary>
        /// Offsets restart from zero on each opening, so values from earlier openings do not add
        /// up. The side offset moves the popup away from the button by the margin. The alignment
        /// then shifts it along the button, using the wrapper's measured size. Example: Bottom
        /// placement, PopUpMargin.Top of 4, Center alignment, a 200-wide wrapper and a 40-wide
        /// button give VerticalOffset 4 and HorizontalOffset -100 + 20 = -80.
        /// </summary>
        private void Popup_Opened(object sender, EventArgs e)
        {
            Popup.VerticalOffset = 0;
            Popup.HorizontalOffset = 0;
            switch (PopUpPlacement)
            {
                case PopUpPlacementMode.Bottom:
                    Popup.VerticalOffset = PopUpMargin.Top;
                    break;
                case PopUpPlacementMode.Right:
                    Popup.HorizontalOffset = PopUpMargin.Left;
                    break;
                case PopUpPlacementMode.Left:
                    Popup.HorizontalOffset = -PopUpMargin.Right;
                    break;
                case PopUpPlacementMode.Top:
                    Popup.VerticalOffset = -PopUpMargin.Bottom;
                    break;
                default:
                    break;
            }
            if (PopUpPlacement == PopUpPlacementMode.Bottom || PopUpPlacement == PopUpPlacementMode.Top)
            {
                switch (PopUpHorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        break;
                    case HorizontalAlignment.Center:
                    case HorizontalAlignment.Stretch:
                        Popup.HorizontalOffset += -((UserControl)Popup.Child).ActualWidth / 2 + ActualWidth / 2;
                        break;
                    case HorizontalAlignment.Right:
                        Popup.HorizontalOffset += -((UserControl)Popup.Child).ActualWidth + ActualWidth;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (PopUpVerticalAlignment)
                {
                    case VerticalAlignment.Center:
                    case VerticalAlignment.Stretch:
                        Popup.VerticalOffset += -((UserControl)Popup.Child).ActualHeight / 2 + ActualHeight / 2;
                        break;
                    case VerticalAlignment.Bottom:
                        // Bottom alignment puts the popup's lower edge on the button's lower edge;
                        // for example, a 200-high popup beside a 40-high button gets -160.
                        Popup.VerticalOffset += -((UserControl)Popup.Child).ActualHeight + ActualHeight;
                        break;
                    case VerticalAlignment.Top:
                        break;
                    default:
                        break;
                }
            }
        }

        private void PopUpButton_Click(object sender, RoutedEventArgs e)
        {
            IsChecked = ((PopUpButton)sender).IsChecked;
        }

        private void PopUpButton_Unchecked(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }

        private void PopUpButton_Checked(object sender, RoutedEventArgs e)
        {
            // The previous wrapper gives up PopUpContent, which can have only one logical parent.
            if (Popup.Child is UserControl previous)
                previous.Content = null;
            // A fresh wrapper is built on each check, so content or style changes made since the
            // last opening take effect.
            var usercontrol = new UserControl
            {
                Content = PopUpContent,
                Style = (Style)FindResource(PopUpButton_PopUpStyle)
            };

            Popup.Child = usercontrol;
            Popup.Placement = (PlacementMode)PopUpPlacement;
            Popup.PlacementTarget = this;
            Popup.StaysOpen = PopUpStaysOpen;
            // Removing the handler before the conditional add keeps at most one subscription
            // across repeated checks. When the popup stays open, only unchecking closes it.
            Popup.Closed -= Popup_Closed;
            if (!PopUpStaysOpen)
            {
                Popup.Closed += Popup_Closed;
            }
            Popup.AllowsTransparency = true;
            // Opening raises Opened, where the offsets are computed.
            Popup.IsOpen = true;
        }

        /// <summary>
        /// Subscribed only when PopUpStaysOpen is false at the time of checking. Unchecking here
        /// keeps the toggle in step after the popup closes on its own.
        /// </summary>
        private void Popup_Closed(object sender, EventArgs e)
        {
            IsChecked = false;
        }

        /// <summary>
        /// Shared by the placement and default-image properties. When the default image is in use,
        /// it picks the chevron pointing toward the popup's side. TryFindResource returns null for
        /// a missing key, which leaves Image null.
        /// </summary>
        private static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is PopUpButton popup))
                return;
            if (popup.UseDefaultImage)
            {
                switch (popup.PopUpPlacement)
                {
                    case PopUpPlacementMode.Bottom:
                        popup.Image = (ControlTemplate)popup.TryFindResource("chevron.down");
                        break;
                        case PopUpPlacementMode.Right:
                        popup.Image = (ControlTemplate)popup.TryFindResource("chevron.right");
                        break;
                        case PopUpPlacementMode.Left:
                        popup.Image = (ControlTemplate)popup.TryFindResource("chevron.left");
                        break;
                        case PopUpPlacementMode.Top:
                        popup.Image = (ControlTemplate)popup.TryFindResource("chevron.up");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the new value to the popup at once, so an open popup starts or stops closing on
        /// outside clicks. The Closed handler is only updated at the next check.
        /// </summary>
        private static void StaysOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is PopUpButton popup))
                return;
            popup.Popup.StaysOpen = popup.PopUpStaysOpen;
        }

        /// <summary>
        /// When the popup stays open, the chevron flips to point back toward the button while
        /// checked; for example, Bottom placement shows chevron.up. FindResource here throws if the
        /// key is missing.
        /// </summary>
        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            if (UseDefaultImage && PopUpStaysOpen)
            {
                switch (PopUpPlacement)
                {
                    case PopUpPlacementMode.Bottom:
    Image = (ControlTemplate)this.FindResource("chevron.up");
    break;
    case PopUpPlacementMode.Right:
Image = (ControlTemplate)this.FindResource("chevron.left");
break;
    case PopUpPlacementMode.Left:
Image = (ControlTemplate)this.FindResource("chevron.right");
break;
case PopUpPlacementMode.Top:
Image = (ControlTemplate)this.FindResource("chevron.down");
break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Restores the chevron for the placement, the same one that PropertyChanged picks.
        /// </summary>
        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            if (UseDefaultImage && PopUpStaysOpen)
            {
                switch (PopUpPlacement)
                {
                    case PopUpPlacementMode.Bottom:
    Image = (ControlTemplate)this.FindResource("chevron.down");
    break;
    case PopUpPlacementMode.Right:
Image = (ControlTemplate)this.FindResource("chevron.right");
break;
    case PopUpPlacementMode.Left:
Image = (ControlTemplate)this.FindResource("chevron.left");
break;
case PopUpPlacementMode.Top:
Image = (ControlTemplate)this.FindResource("chevron.up");
break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Runs after any Image from XAML has been applied, so the default chevron takes over only
        /// when Image is still null. Changing UseDefaultImage from false to true runs
        /// PropertyChanged, which sets Image.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if(Image == null)
            {
                UseDefaultImage = true;
            }
        }
    }
}

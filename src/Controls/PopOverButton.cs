/*
 * A toggle button that opens a popup beside itself on each click and shows as checked while that
 * popup is open. OnClick wraps PopUpContent in a fresh styled UserControl and opens PopUp centred
 * on the button. PopUp_Opened then shifts the popup toward PopUpPlacement by half their combined
 * size plus a margin, and PopUp_Closed detaches the content again. IsChecked is driven by a
 * binding to PopUp.IsOpen rather than by the button toggling itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace UnifiedUI.Controls
{
    public class PopOverButton : ToggleButton
    {
        #region Dependency Properties

        public static readonly DependencyProperty PopUpContentProperty = DependencyProperty.Register("PopUpContent", typeof(Control),
                     typeof(PopOverButton), new PropertyMetadata(null));

        public Control PopUpContent
        {
            get { return (Control)GetValue(PopUpContentProperty); }
            set { SetValue(PopUpContentProperty, value); }
        }

        public static readonly DependencyProperty PopUpPlacementProperty = DependencyProperty.Register("PopUpPlacement", typeof(PopUpPlacementMode),
                         typeof(PopOverButton), new PropertyMetadata(PopUpPlacementMode.Bottom));

        public PopUpPlacementMode PopUpPlacement
        {
            get { return (PopUpPlacementMode)GetValue(PopUpPlacementProperty); }
            set { SetValue(PopUpPlacementProperty, value); }
        }

        #endregion

        #region Private

        private const string PopOverButton_PopUpStyle = "PopOverButtonToolTipStyle";
        /// <summary>
        /// Gap in pixels left between the button's edge and the popup's edge after the offset is
        /// applied.
        /// </summary>
        private const int margin = 5;

        private void PopUp_Closed(object sender, EventArgs e)
        {
            // Taking the content out of the wrapper frees it from its logical parent, so the next
            // click can put the same control into a new UserControl. The check leaves the wrapper
            // alone if its content was replaced in the meantime.
            if (((UserControl)PopUp.Child).Content == PopUpContent)
                ((UserControl)PopUp.Child).Content = null;
        }

        private void PopUp_Opened(object sender, EventArgs e)
        {
            // Placement is Center, so both start centred on each other, and adding half of each
            // size brings the edges together. Example: a button 30 high, a popup 100 high and
            // Bottom give (30+100)/2+5 = 70, which puts the popup's top 5 px below the button. Any
            // other value leaves the offsets unchanged.
            switch (PopUpPlacement)
            {
                case PopUpPlacementMode.Bottom:
                    PopUp.VerticalOffset = (ActualHeight + ((UserControl)PopUp.Child).ActualHeight) / 2 + margin;
                    break;
                case PopUpPlacementMode.Right:
                    PopUp.HorizontalOffset = (ActualWidth + ((UserControl)PopUp.Child).ActualWidth) / 2 + margin;
                    break;
                case PopUpPlacementMode.Left:
                    PopUp.HorizontalOffset = -(ActualWidth + ((UserControl)PopUp.Child).ActualWidth) / 2 - margin;
                    break;
                case PopUpPlacementMode.Top:
                    PopUp.VerticalOffset = -(ActualHeight + ((UserControl)PopUp.Child).ActualHeight) / 2 - margin;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// base.OnClick is not called, so the button never flips IsChecked itself; the binding to
        /// PopUp.IsOpen sets it.
        /// </summary>
        protected override void OnClick()
        {
            var control = new UserControl();
            control.Content = PopUpContent;
            control.Style = (Style)FindResource(PopOverButton_PopUpStyle);

            PopUp.Child = control;
            PopUp.PlacementTarget = this;
            PopUp.Placement = PlacementMode.Center;
            PopUp.AllowsTransparency = true;
            PopUp.IsOpen = true;
            PopUp.StaysOpen = false;
        }

        #endregion

        #region Public Interface

        public PopOverButton()
        {
            // Implicit styles are matched by the element's own type, so this points Style at
            // whatever resource is keyed by typeof(ToggleButton).
            SetResourceReference(StyleProperty, typeof(ToggleButton));

            // Created before the binding, which reads PopUp once: PopUp tells nobody of a change.
            PopUp = new Popup();

            //Binding for keeping the PopUpButton checked while the PopUp is open
            Binding IsPopUpOpenBinding = new Binding("PopUp.IsOpen")
            {
                Source = this
            };

            SetBinding(ToggleButton.IsCheckedProperty, IsPopUpOpenBinding);

            //Popup settings
            PopUp.Opened += PopUp_Opened;
            PopUp.Closed += PopUp_Closed;
        }

        public Popup PopUp { get; set; }

        #endregion
    }
}

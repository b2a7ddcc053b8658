/*
 * Shows content under a header made of a brush, a text and an image template, plus an info button
 * that opens a context menu below itself. The type is marked obsolete with the error flag set, so
 * any code referring to it fails to compile.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace UnifiedUI.Controls
{
    [Obsolete("UnifiedUI.Controls.ComponentInfoBox has been deprecated. Please investigate the use of UnifiedUI.Controls.CardControl.", true)]
    public class ComponentInfoBox : ContentControl
    {
        public static readonly DependencyProperty HeaderBrushProperty =
           DependencyProperty.Register("HeaderBrush", typeof(Brush), typeof(ComponentInfoBox));

        public static readonly DependencyProperty TextHeaderProperty =
            DependencyProperty.Register("TextHeader", typeof(string), typeof(ComponentInfoBox));

        public static readonly DependencyProperty MenuProperty =
            DependencyProperty.Register("Menu", typeof(ContextMenu), typeof(ComponentInfoBox));

        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(ControlTemplate), typeof(ComponentInfoBox));

        /// <summary>
        /// Holds the PART_InfoButton template part. It is null when the template lacks that part or
        /// the part is not an ImageButton.
        /// </summary>
        protected ImageButton InfoButton { get; set; }

        public Brush HeaderBrush
        {
            get { return (Brush)GetValue(HeaderBrushProperty); }
            set { SetValue(HeaderBrushProperty, value); }
        }

        public string TextHeader
        {
            get { return (string)GetValue(TextHeaderProperty); }
            set { SetValue(TextHeaderProperty, value); }
        }

        public ContextMenu Menu
        {
            get { return (ContextMenu)GetValue(MenuProperty); }
            set { SetValue(MenuProperty, value); }
        }

        public ControlTemplate Image
        {
            get { return (ControlTemplate)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// Hooks the info button's click each time a template is applied. Without the part, the
        /// menu cannot be opened from this control.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            InfoButton = Template.FindName("PART_InfoButton", this) as ImageButton;
            if (InfoButton != null)
            {
                InfoButton.Click += DropDown_Click;
            }
        }

        /// <summary>
        /// Opens Menu anchored under the info button, overriding any placement set on the menu
        /// itself. When Menu is null, the click does nothing.
        /// </summary>
        private void DropDown_Click(object sender, RoutedEventArgs e)
        {
            if (Menu != null)
            {
                Menu.PlacementTarget = InfoButton;
                Menu.Placement = PlacementMode.Bottom;
                Menu.IsOpen = true;
            }
        }
    }
}

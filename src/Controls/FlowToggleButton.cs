/*
 * Sets up a toggle button when it loads, as one step in a flow of buttons. It fills in a default
 * image template when none is set and copies Text into the tooltip. It binds the private
 * TextVisibility to IsExpanded, so expanding shows the text and collapsing hides it, and it picks
 * one of three styles from Position. Any Direction other than LeftToRight throws. All of this runs
 * only on Loaded, so a Text or Position set later takes effect at the next Loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace UnifiedUI.Controls
{
    public class FlowToggleButton : ToggleButton
    {
        /// <summary>
        /// Resource keys resolved with FindResource on Loaded; a key that is not found throws
        /// there.
        /// </summary>
        private const string defaultImageResource = "action.play";
        private const string defaultStyle = "FlowToggleButtonStyle";
        private const string lastStyle = "FlowToggleButtonLastStyle";
        private const string firstStyle = "FlowToggleButtonFirstStyle";

        /// <summary>
        /// Read on each Loaded, and only LeftToRight passes.
        /// </summary>
        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.Register("Direction", typeof(FlowDirectionEnum), typeof(FlowToggleButton), new PropertyMetadata(FlowDirectionEnum.LeftToRight));

        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(FlowToggleButton), new PropertyMetadata(true));

        /// <summary>
        /// Not settable from outside this class; its value comes only from the binding to
        /// IsExpanded.
        /// </summary>
        private static readonly DependencyProperty TextVisibilityProperty =
            DependencyProperty.Register("TextVisibility", typeof(Visibility), typeof(FlowToggleButton), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(FlowToggleButton), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Has no default value; it stays null until it is set or Loaded fills it.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
             DependencyProperty.Register("Image", typeof(ControlTemplate), typeof(FlowToggleButton));

        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(FlowPositionEnum), typeof(FlowToggleButton), new PropertyMetadata(FlowPositionEnum.Middle));

        public FlowToggleButton()
        {
            // Setup waits for Loaded, when the button is in the element tree and FindResource can
            // reach its ancestors' resources.
            Loaded += FlowToggleButton_Loaded;
        }

        private void FlowToggleButton_Loaded(object sender, RoutedEventArgs e)
        {
            /* If image is not set, try get default. */
            if (Image is null)
            {
                Image = (ControlTemplate)FindResource(defaultImageResource);
            }

            // Copied once, so a later change of Text does not update the tooltip.
            ToolTip = Text;

            // True maps to Visible and false to Collapsed.
            Binding myBinding = new Binding()
            {
                Source = this,
                Converter = new BooleanToVisibilityConverter()
            };
            myBinding.Path = new PropertyPath("IsExpanded");
            SetBinding(TextVisibilityProperty, myBinding);

            // Middle and any value not listed fall through to the default style.
            switch (Position)
            {
                case FlowPositionEnum.First:
                    Style = (Style)FindResource(firstStyle);
                    break;
                case FlowPositionEnum.Last:
                    Style = (Style)FindResource(lastStyle);
                    break;
                case FlowPositionEnum.Middle:
                default:
                    Style = (Style)FindResource(defaultStyle);
                    break;
            }

            // This check runs after the style has already been applied, so a button with another
            // Direction throws from its Loaded handler.
            switch (Direction)
            {
                case FlowDirectionEnum.LeftToRight:
                    break;
                default:
                    throw new NotImplementedException("Only 'LeftToRight' Direction is supported");
            }
        }

        public FlowDirectionEnum Direction
        {
            get => (FlowDirectionEnum)GetValue(DirectionProperty);
            set => SetValue(DirectionProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        private Visibility TextVisibility
        {
            get => (Visibility)GetValue(TextVisibilityProperty);
            set => SetValue(TextVisibilityProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ControlTemplate Image
        {
            get => (ControlTemplate)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public FlowPositionEnum Position
        {
            get => (FlowPositionEnum)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }
    }
}

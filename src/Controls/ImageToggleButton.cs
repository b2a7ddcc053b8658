/*
 * A toggle button that rebuilds its own content each time Text, Image, Size or FlowDirection
 * changes, by calling OnApplyTemplate. That method first swaps in a named style chosen by Size,
 * then builds one of three layouts. With neither text nor image it shows a small square in the
 * button's background colour. With only an image it shows the icon alone. Otherwise it shows an
 * icon column, a fixed gap and a text column whose text is cut short with an ellipsis.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace UnifiedUI.Controls
{
    public class ImageToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
        #region Private
        /// <summary>
        /// Keys passed to FindResource, which throws if no resource with that key is reachable when
        /// the matching Size is set.
        /// </summary>
        private const string ImageToggleButton_SquareStyle = "SquareToggleButtonStyle";
        private const string ImageToggleButton_LargeSquareStyle = "LargeSquareToggleButtonStyle";
        private const string ImageToggleButton_LargeStyle = "LargeToggleButtonStyle";

        /// <summary>
        /// The gap between the icon and the text, also used as both width and height of the
        /// marker square.
        /// </summary>
        private const int horizontalMargin = 10;

        #endregion

        #region Dependency Properties
        /// <summary>
        /// All three properties share PropertyChanged, so any change rebuilds the whole Content
        /// instead of patching the existing one.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
        "Text", typeof(string), typeof(ImageToggleButton), new PropertyMetadata(string.Empty, PropertyChanged));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            "Image", typeof(ControlTemplate), typeof(ImageToggleButton), new PropertyMetadata(null, PropertyChanged));

        public ControlTemplate Image
        {
            get { return (ControlTemplate)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(
            "Size", typeof(ButtonSizeEnum), typeof(ImageToggleButton), new PropertyMetadata(ButtonSizeEnum.Small, PropertyChanged));

        public ButtonSizeEnum Size
        {
            get { return (ButtonSizeEnum)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        #endregion

        #region Constructor

        static ImageToggleButton()
        {
            // FlowDirection belongs to FrameworkElement, so its metadata is overridden here to
            // attach the same rebuild callback for this type.
            FlowDirectionProperty.OverrideMetadata(typeof(ImageToggleButton),
                new FrameworkPropertyMetadata(PropertyChanged));
        }

        private static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // OnApplyTemplate doubles as the rebuild routine and may also run when WPF applies the
            // template, so it must stay repeatable and replace Content each time.
            if (d is ImageToggleButton b)
            {
                b.OnApplyTemplate();
            }
        }

        #endregion

        #region Overrides
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Small keeps the button's own style; the other sizes take their named style.
            if (Size == ButtonSizeEnum.Square)
                Style = (Style)FindResource(ImageToggleButton_SquareStyle);
            else if (Size == ButtonSizeEnum.LargeSquare)
                Style = (Style)FindResource(ImageToggleButton_LargeSquareStyle);
            else if (Size == ButtonSizeEnum.Large)
                Style = (Style)FindResource(ImageToggleButton_LargeStyle);

            // Built before the branches so the image-only and full layouts share it. The -5 margin
            // lets the icon spill past its cell, and LeftToRight keeps a right-to-left button from
            // mirroring the icon.
            ContentControl image = new ContentControl
            {
                Template = Image,
                Margin = new Thickness(-5),
                FlowDirection = FlowDirection.LeftToRight
            };

            //tylko znacznik - bez tekstu, bez svg
            if (string.IsNullOrEmpty(Text) && Image == null)
            {
                // Background is copied at rebuild time, not bound, so the square only shows a new
                // Background after the next rebuild. horizontalMargin also sets its 10×10 size.
                Content = new Border
                {
                    Background = Background,
                    BorderThickness = new Thickness(0),
                    Margin = new Thickness(0),
                    Width = horizontalMargin,
                    Height = horizontalMargin
                };

                return;
            }

            //svg bez tekstu
            if (string.IsNullOrEmpty(Text) && Image != null)
            {
                Content = image;
                Padding = new Thickness(-1);
                return;
            }

            TextBlock tb = new TextBlock
            {
                Text = Text,
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis
            };

            // A binding rather than a copied value, so the label's colour follows later Foreground
            // changes without a rebuild.
            Binding fgBinding = new Binding()
            {
                Path = new PropertyPath("Foreground"),
                Source = this,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            tb.SetBinding(ForegroundProperty, fgBinding);

            Grid container = new Grid();
            // The icon column is at least 24 px wide and the empty spacer column at least
            // horizontalMargin wide. The star column takes what is left, so text is trimmed when
            // the button's width is limited.
            ColumnDefinition col1 = new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Auto),
                MinWidth = 24
            };

            ColumnDefinition col2 = new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Auto),
                MinWidth = horizontalMargin
            };

            ColumnDefinition col3 = new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star)
            };

            container.ColumnDefinitions.Add(col1);
            container.ColumnDefinitions.Add(col2);
            container.ColumnDefinitions.Add(col3);

            Grid.SetColumn(image, 0);
            Grid.SetColumn(tb, 2);
            container.Children.Add(image);
            container.Children.Add(tb);

            // Stretch makes the grid span the button's width, which the star column needs in order
            // to receive the leftover space.
            Padding = new Thickness(5, 3, 5, 3);
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            Content = container;
        }

        #endregion
    }
}

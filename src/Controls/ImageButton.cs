/*
 * Builds a button's content in code from Text, Image and Size. A change to any of these, or to
 * FlowDirection, calls OnApplyTemplate directly. That method picks a style from Size and then
 * replaces Content with one of three layouts: a blank 18 by 18 square when there is neither text
 * nor image, the image alone when there is no text, or a grid with the image, a gap and the text.
 * Content is rebuilt on every call, so any Content set from outside is replaced.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace UnifiedUI.Controls
{
    public class ImageButton : Button
    {
        public static readonly DependencyProperty TextProperty;
        public static readonly DependencyProperty ImageProperty;
        public static readonly DependencyProperty SizeProperty;

        private const string ImageButton_SquareStyle = "SquareButtonStyle";
        private const string ImageButton_LargeSquareStyle = "LargeSquareButtonStyle";
        private const string ImageButton_LargeStyle = "LargeButtonStyle";

        /// <summary>
        /// Least width of the empty middle column that keeps the image apart from the text.
        /// </summary>
        private const int horizontalMargin = 10;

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

        public ButtonSizeEnum Size
        {
            get => (ButtonSizeEnum)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        /// <summary>
        /// Every property registered here, and the FlowDirection override, share one change
        /// callback.
        /// </summary>
        static ImageButton()
        {
            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ImageButton), new PropertyMetadata(string.Empty, PropertyChanged));
            ImageProperty = DependencyProperty.Register("Image", typeof(ControlTemplate), typeof(ImageButton), new PropertyMetadata(null, PropertyChanged));
            SizeProperty = DependencyProperty.Register("Size", typeof(ButtonSizeEnum), typeof(ImageButton), new PropertyMetadata(ButtonSizeEnum.Small, PropertyChanged));
            // Adds the callback to the inherited FlowDirection property, so changing FlowDirection
            // also rebuilds the content.
            FlowDirectionProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(PropertyChanged));
        }

        /// <summary>
        /// Rebuilds the content on any of these changes by calling OnApplyTemplate directly.
        /// </summary>
        private static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ImageButton)?.OnApplyTemplate();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Small keeps the button's own style; the other sizes take their named style.
            if (Size == ButtonSizeEnum.Square)
                Style = (Style)FindResource(ImageButton_SquareStyle);
            else if (Size == ButtonSizeEnum.LargeSquare)
                Style = (Style)FindResource(ImageButton_LargeSquareStyle);
            else if (Size == ButtonSizeEnum.Large)
                Style = (Style)FindResource(ImageButton_LargeStyle);

            // Built on every call, even when it is not used. Its FlowDirection is fixed to
            // LeftToRight, so the image is not mirrored when the button's FlowDirection is
            // RightToLeft. The margin of -5 lets it reach 5 beyond its slot on each side.
            var imageControl = new ContentControl();
            imageControl.Template = Image;
            imageControl.Margin = new Thickness(-5);
            imageControl.FlowDirection = FlowDirection.LeftToRight;

            // Cases are checked in this order. Text with a null Image falls to the grid, where the
            // empty image column still keeps its least width of 24.
            if (string.IsNullOrEmpty(Text) && Image is null)
            {
                // The square takes the button's Background as it is now; a later change of
                // Background is not shown in it.
                Content = new Border
                {
                    Background = Background,
                    BorderThickness = new Thickness(0),
                    Margin = new Thickness(0),
                    Width = 18,
                    Height = 18,
                };
            }else if (string.IsNullOrEmpty(Text) && Image != null)
            {
                Content = imageControl;
                Padding = new Thickness(-1);
            }
            else
            {
                var textBlock = new TextBlock();
                textBlock.Text = Text;
                textBlock.VerticalAlignment = VerticalAlignment.Center;
                textBlock.TextTrimming = TextTrimming.CharacterEllipsis;

                // Bound, not copied, so the text follows later Foreground changes of the button.
                Binding myBinding = new Binding("Foreground");
                myBinding.Source = this;
                myBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                textBlock.SetBinding(Control.ForegroundProperty, myBinding);

                Grid grid = new Grid();

                // The columns are: the image, sized to its content and at least 24 wide; a gap at
                // least 10 wide; and the text, which takes the rest and is trimmed with an
                // ellipsis when it does not fit.
                ColumnDefinition gridCol1 = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto), MinWidth = 24 };
                ColumnDefinition gridCol2 = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto), MinWidth = horizontalMargin };
                ColumnDefinition gridCol3 = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };

                grid.ColumnDefinitions.Add(gridCol1);
                grid.ColumnDefinitions.Add(gridCol2);
                grid.ColumnDefinitions.Add(gridCol3);
     

                Grid.SetColumn(imageControl, 0);
                Grid.SetColumn(textBlock, 2);

                grid.Children.Add(imageControl);
                grid.Children.Add(textBlock);

                // Stretch lets the grid, and so the star column, fill the button's width.
                Padding = new Thickness(5, 3, 5, 3);
                HorizontalContentAlignment = HorizontalAlignment.Stretch;
              
              
                Content = grid;
            }
        }
    }
}

/*
 * Combines a slider with a text box that shows the track's Value in the StringFormat format and
 * moves the box so it sits over the thumb. On Loaded, UpdateTracking looks up the two template
 * parts, binds the box's text to the track and hooks ValueChanged. After that, each value change
 * repositions the box through UpdateTextboxPosition, and so does the box's first size change after
 * each binding. A change of StringFormat reruns UpdateTracking, which replaces the binding with
 * one in the new format.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using static UnifiedUI.Utils.Helpers.TreeHelper;

namespace UnifiedUI.Controls
{
    public class EditableSlider : UUISlider
    {
        /// <summary>
        /// Defaults to "N0", so 42.7 shows as 43. If this changes before the template parts can be
        /// found, nothing is bound, and the next Loaded binds with the current format.
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty =
            DependencyProperty.Register("StringFormat", typeof(string), typeof(EditableSlider), new PropertyMetadata("N0", StringFormatChanged));

        /// <summary>
        /// Both parts stay null until a lookup finds them; once found they are kept and not looked
        /// up again.
        /// </summary>
        private TextBox textbox;
        private Track track;

        public string StringFormat
        {
            get => (string)GetValue(StringFormatProperty);
            set => SetValue(StringFormatProperty, value);
        }

        private static void StringFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((EditableSlider)d).UpdateTracking((string)e.NewValue);

        public EditableSlider()
        {
            Style = (Style)FindResource("EditableSliderStyle");

            Loaded += EditableSlider_Loaded;
           
        }

        private void EditableSlider_Loaded(object sender, RoutedEventArgs e) 
        {
            UpdateTracking(StringFormat);

            if (textbox != null)
            {
                UpdateTextboxPosition();
            }
        }

        /// <summary>
        /// The binding reads Value from the element named PART_Track, not from the slider.
        /// PropertyChanged pushes typed text back to the track on every keystroke whenever the text
        /// converts to a number.
        /// </summary>
        private void UpdateTracking(string stringFormat)
        {
            if (textbox == null)
            {
                textbox = FindChild<TextBox>(this, "valueTextbox");
            }

            if (track == null)
            {
                track = FindChild<Track>(this, "PART_Track");
            }

            if (textbox != null && track != null)
            {
                Binding myBinding = new Binding("Value");
                myBinding.ElementName = "PART_Track";
                myBinding.StringFormat = stringFormat;
                myBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                textbox.SetBinding(TextBox.TextProperty, myBinding);

                // Removed first, so another load or StringFormat change keeps one handler.
                ValueChanged -= EditableSlider_ValueChanged;
                ValueChanged += EditableSlider_ValueChanged;

                textbox.SizeChanged += Textbox_SizeChanged;
            }
        }

        private void EditableSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateTextboxPosition();
        }

        private void UpdateTextboxPosition()
        {
            double xDist, xPos;
            if (Orientation == Orientation.Horizontal)
            {
                // Shifts the box left by half its width and right by half the thumb's width, so
                // its centre lines up with the thumb's centre.
                xDist = -textbox.ActualWidth / 2 + track.Thumb.ActualWidth / 2;
                // Fraction of the usable track measured from Minimum, e.g. Value 50 of 0..100 on a
                // 200 track with a 20 thumb gives 0.5 * 180 = 90, so the left margin is 80.
                xPos = (Value - Minimum) / (Maximum - Minimum) * (track.ActualWidth - track.Thumb.ActualWidth);

                textbox.Margin = new Thickness(xDist + xPos, 0, 0, 0);
            }
            else
            {
                double yDist, yPos;

                // In vertical orientation Minimum is at the bottom. For example, height 200, box
                // 20 and thumb 20 give yDist 180; Value 100 of 0..100 on a 200 track gives yPos
                // 180, so the top margin is 0.
                yDist = ActualHeight - textbox.ActualHeight / 2 - track.Thumb.ActualHeight / 2;
                yPos = (Value - Minimum) / (Maximum - Minimum) * (track.ActualHeight - track.Thumb.ActualHeight);

                textbox.Margin = new Thickness(0, yDist - yPos, 0, 0);
            }
        }

        /// <summary>
        /// The handler runs once: it detaches itself on the first size change after UpdateTracking
        /// attached it, and later resizes of the box do not move it.
        /// </summary>
        private void Textbox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            textbox.SizeChanged -= Textbox_SizeChanged;
            UpdateTextboxPosition();
        }

    }
}

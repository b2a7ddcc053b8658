/*
 * Extends a slider with a floating text box for typing a value and a row of numbered labels drawn
 * on a canvas. On Loaded it caches its template parts, writes the formatted Value into the box and
 * hooks Enter and lost focus to commit typed text, plus ValueChanged and SizeChanged to reposition
 * the box's panel. OnValueChanged and RefreshTextboxValue keep the text in step with Value, and
 * both raise ValueTextChanged with the old and new formatted strings. RefreshUpTickBarState
 * rebuilds the labels on every render and resize, on each change of Minimum or Maximum, and on
 * each assignment to UpTickBarFrequency. A typed number outside the range is passed to
 * OnThumbValueRequest instead of being assigned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using static UnifiedUI.Utils.Helpers.TreeHelper;

namespace UnifiedUI.Controls
{
    public class FineSlider : UUISlider
    {
        public delegate void ThumbValueRequestEventHandler(object sender, double value);

        /// <summary>
        /// Raised with a typed number below Minimum or above Maximum; Value is left as it was, and
        /// any change is up to the handler.
        /// </summary>
        public event ThumbValueRequestEventHandler OnThumbValueRequest;
        /// <summary>
        /// Carries the formatted text before and after a change.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<string> ValueTextChanged;

        public static readonly DependencyProperty ValueTextChangedProperty =
        DependencyProperty.RegisterAttached("ValueTextChanged",
            typeof(RoutedPropertyChangedEventHandler<string>), typeof(FineSlider), null);

        /// <summary>
        /// While true, Textbox_ValidateChanges ignores Enter and loss of focus, so typed text is
        /// never committed.
        /// </summary>
        public static readonly DependencyProperty IsTextOverwrittenProperty =
            DependencyProperty.Register("IsTextOverwritten", typeof(bool), typeof(FineSlider), new PropertyMetadata(false));

        /// <summary>
        /// True counts labels up from Minimum and measures the floating panel down from the top of
        /// the canvas. False counts labels down from Maximum and mirrors the panel's position.
        /// </summary>
        public static readonly DependencyProperty TickBarOffsetRevertedProperty =
            DependencyProperty.Register("TickBarOffsetReverted", typeof(bool), typeof(FineSlider), new PropertyMetadata(true));

        public static readonly DependencyProperty BottomNumberedTickVisibilityProperty =
            DependencyProperty.Register("BottomNumberedTickVisibility", typeof(Visibility), typeof(FineSlider), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty TopNumberedTickVisibilityProperty =
            DependencyProperty.Register("TopNumberedTickVisibility", typeof(Visibility), typeof(FineSlider), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty StringFormatProperty =
            DependencyProperty.Register("StringFormat", typeof(string), typeof(FineSlider), new PropertyMetadata("N0", StringFormatChanged));

        /// <summary>
        /// Gap between numbered labels. Only assignments through the UpTickBarFrequency property
        /// rebuild the labels right away; a value set through SetValue shows at the next render,
        /// resize or range change.
        /// </summary>
        public static readonly DependencyProperty UpTickBarFrequencyProperty =
            DependencyProperty.Register("UpTickBarFrequency", typeof(double), typeof(FineSlider), new PropertyMetadata(1.0));

        public static readonly DependencyProperty DownTickBarFrequencyProperty =
            DependencyProperty.Register("DownTickBarFrequency", typeof(double), typeof(FineSlider), new PropertyMetadata(1.0));

        private TickBar tickBar;

        private Canvas topTickNumberingCanvas;
        private Canvas bottomTickNumberingCanvas;
        private TextBox textbox;
        private StackPanel stackpanel;
        private Track track;

        /// <summary>
        /// Besides sizing each label, these are the least gap between placed labels: vertical
        /// labels closer than 10 to the last placed one, or horizontal ones closer than 30, are
        /// skipped.
        /// </summary>
        private readonly double labelHeight = 10;
        private readonly double labelWidth = 30;

        public bool IsTextOverwritten
        {
            get => (bool)GetValue(IsTextOverwrittenProperty);
            set => SetValue(IsTextOverwrittenProperty, value);
        }

        public bool TickBarOffsetReverted
        {
            get => (bool)GetValue(TickBarOffsetRevertedProperty);
            set => SetValue(TickBarOffsetRevertedProperty, value);
        }

        public Visibility BottomNumberedTickVisibility
        {
            get => (Visibility)GetValue(BottomNumberedTickVisibilityProperty);
            set => SetValue(BottomNumberedTickVisibilityProperty, value);
        }

        public Visibility TopNumberedTickVisibility
        {
            get => (Visibility)GetValue(TopNumberedTickVisibilityProperty);
            set => SetValue(TopNumberedTickVisibilityProperty, value);
        }

        public string StringFormat
        {
            get => (string)GetValue(StringFormatProperty);
            set => SetValue(StringFormatProperty, value);
        }

        public double UpTickBarFrequency
        {
            get => (double)GetValue(UpTickBarFrequencyProperty);
            set
            {
                SetValue(UpTickBarFrequencyProperty, value);
                RefreshUpTickBarState();
            }
        }

        public double DownTickBarFrequency
        {
            get => (double)GetValue(DownTickBarFrequencyProperty);
            set => SetValue(DownTickBarFrequencyProperty, value);
        }

        private static void StringFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
           => ((FineSlider)d).UpdateTracking();

        /// <summary>
        /// Each lookup is retried only while its field is still null.
        /// </summary>
        private void InitializeProperties()
        {
            if (textbox == null)
            {
                textbox = FindChild<TextBox>(this, "PART_FloatingTextbox");
            }

            if (track == null)
            {
                track = FindChild<Track>(this, "PART_Track");
            }

            if (stackpanel == null)
            {
                stackpanel = FindChild<StackPanel>(this, "PART_FloatingPanel");
            }
        }

        public FineSlider()
        {
            Style = (Style)FindResource("FineSliderStyle");

            Loaded += FineSlider_Loaded;
        }

        /// <summary>
        /// The canvases' ActualWidth and ActualHeight drive both label and panel positions, so both
        /// are worked out again after a resize.
        /// </summary>
        private void FineSlider_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RefreshUpTickBarState();
            UpdateTextboxPosition();
        }

        private void FineSlider_Loaded(object sender, RoutedEventArgs e)
        {
            // The parts must be found first, because UpdateTracking does nothing while the text
            // box or track is null.
            InitializeProperties();
            UpdateTracking();

            if (textbox != null)
            {
                UpdateTextboxPosition();
                // Only Enter and loss of focus commit the typed text. Each handler is removed
                // first, so a control loaded again keeps one of each.
                textbox.KeyUp -= Textbox_ValidateChanges;
                textbox.KeyUp += Textbox_ValidateChanges;
                textbox.LostFocus -= Textbox_ValidateChanges;
                textbox.LostFocus += Textbox_ValidateChanges;
            }

            // Removed first, so a control that is loaded again keeps one handler of each.
            ValueChanged -= FineSlider_ValueChanged;
            ValueChanged += FineSlider_ValueChanged;

            SizeChanged -= FineSlider_SizeChanged;
            SizeChanged += FineSlider_SizeChanged;
        }

        private void FineSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateTextboxPosition();
        }

        /// <summary>
        /// KeyUp and LostFocus share this handler. Only a KeyEventArgs whose key is not Return is
        /// ignored, so losing focus always commits. For example, with a range of 0..100, "150"
        /// raises OnThumbValueRequest(150) and "40" sets Value to 40.
        /// </summary>
        private void Textbox_ValidateChanges(object sender, EventArgs e)
        {
            if (IsTextOverwritten)
                return;

            if (e is KeyEventArgs && !Key.Return.Equals(((KeyEventArgs)e).Key))
                return;

            // Text that is not a number leaves Value as it was, and the box shows it again.
            if (!double.TryParse(textbox.Text, out double result))
            {
                RefreshTextboxValue();
            }
            else if (result < Minimum || result > Maximum)
            {
                OnThumbValueRequest?.Invoke(this, result);
            }
            else
            {
                Value = result;
            }
        }

        /// <summary>
        /// The SizeChanged handler added here detaches itself on its first call.
        /// </summary>
        private void UpdateTracking()
        {
            if (textbox != null && track != null)
            {
                RefreshTextboxValue();

                textbox.SizeChanged += Textbox_SizeChanged;
            }
        }

        /// <summary>
        /// Only vertical orientation moves the panel; in horizontal orientation it stays where it
        /// is. For example, canvas height 200, range 0..100, Value 25 and box height 20 give 50 -
        /// 10 = 40 when reverted, and 200 - 40 - 17 = 143 when not.
        /// </summary>
        private void UpdateTextboxPosition()
        {
            if (bottomTickNumberingCanvas == null)
            {
                bottomTickNumberingCanvas = FindChild<Canvas>(this, "BottomTickNumberingCanvas");
            }

            if (stackpanel != null && bottomTickNumberingCanvas != null)
            {
                if (Orientation == Orientation.Vertical)
                {
                    double yPos;
                    if (TickBarOffsetReverted)
                    {
                        yPos = (Value - Minimum) * bottomTickNumberingCanvas.ActualHeight / (Maximum - Minimum) - textbox.ActualHeight / 2;
                    }
                    else
                    {
                        yPos = (bottomTickNumberingCanvas.ActualHeight) - ((Value - Minimum) * bottomTickNumberingCanvas.ActualHeight / (Maximum - Minimum) - textbox.ActualHeight / 2) - 17;
                    }

                    Canvas.SetLeft(stackpanel, 5);
                    Canvas.SetTop(stackpanel, yPos);
                }
            }
        }

        private void Textbox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            textbox.SizeChanged -= Textbox_SizeChanged;
            UpdateTextboxPosition();
        }

        /// <summary>
        /// The text is set straight from the new value, even if the text already matches.
        /// UpdateLayout then runs a layout pass at once, before this override returns.
        /// </summary>
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);

            if (textbox != null)
            {
                var newVal = newValue.ToString(StringFormat);
                textbox.Text = newVal;

                OnValueTextChanged(oldValue.ToString(StringFormat), newVal);

                UpdateLayout();
            }
        }

        /// <summary>
        /// Draws nothing itself; each render pass only rebuilds the labels.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            RefreshUpTickBarState();
        }

        /// <summary>
        /// The range sets where each label and the panel go, and it can change the displayed value,
        /// so all three are refreshed.
        /// </summary>
        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);

            RefreshUpTickBarState();
            RefreshTextboxValue();
            UpdateTextboxPosition();
        }

        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            base.OnMinimumChanged(oldMinimum, newMinimum);

            RefreshUpTickBarState();
            RefreshTextboxValue();
            UpdateTextboxPosition();
        }
        private void OnValueTextChanged(string oldValue, string newValue)
        {
            ValueTextChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<string>(oldValue, newValue));
        }

        /// <summary>
        /// The event is raised only when the formatted text differs from what the box shows, so
        /// repeated calls with an unchanged value raise nothing.
        /// </summary>
        private void RefreshTextboxValue()
        {
            var oldVal = textbox?.Text;
            var newVal = Value.ToString(StringFormat);

            if (textbox != null && !newVal.Equals(textbox.Text))
            {
                textbox.Text = newVal;
                OnValueTextChanged(oldVal, newVal);
            }
        }

        /// <summary>
        /// Clears the canvas and places labels from the highest step down. For example, 0..10 with
        /// frequency 5 gives numberCount = ceil(2) + 1 = 3. Steps 3 and 2 compute 15 and 10 (10 % 5
        /// == 0), both clamped to 10, and steps 1 and 0 give 5 and 0. The second 10 is dropped as a
        /// repeat, which leaves 10, 5 and 0.
        /// </summary>
        private void RefreshUpTickBarState()
        {
            if (topTickNumberingCanvas == null)
            {
                topTickNumberingCanvas = FindChild<Canvas>(this, "TopTickNumberingCanvas");
            }

            if (tickBar == null)
            {
                tickBar = FindChild<TickBar>(this, "TopTick");
            }

            if (topTickNumberingCanvas != null && tickBar != null)
            {
                topTickNumberingCanvas.Children.Clear();

                var numberCount = (int)Math.Ceiling((Maximum - Minimum) / UpTickBarFrequency) + 1;
                double? previousPosition = null;
                double? prevValue = null;

                for (double val = numberCount; val >= 0; val--)
                {
                    double number;

                    // The top two steps are the only ones that can pass Maximum. When Maximum is
                    // not a multiple of the frequency, both take Maximum when reverted, or Minimum
                    // when not.
                    if (val < numberCount - 1)
                    {
                        number = TickBarOffsetReverted ? Minimum + UpTickBarFrequency * val : Maximum - UpTickBarFrequency * val;
                    }
                    else
                    {
                        if (Maximum % UpTickBarFrequency == 0)
                        {
                            number = TickBarOffsetReverted ? Minimum + UpTickBarFrequency * val : Maximum - UpTickBarFrequency * val;
                        }
                        else
                        {
                            number = TickBarOffsetReverted ? Maximum : Minimum;
                        }
                    }

                    // Clamps every label into Minimum..Maximum.
                    number = number >= Maximum ? Maximum : number;
                    number = number <= Minimum ? Minimum : number;

                    var stringNumber = number.ToString(StringFormat);

                    Label label = new Label { Content = stringNumber, Height = labelHeight, Width = labelWidth };
                    // These are set on the slider itself, once for each label, not on the label.
                    SetResourceReference(FontSizeProperty, "SmallFontSize");
                    SetResourceReference(FontFamilyProperty, "BaseFontFamily");

                    // Compares formatted text, so with "N0" the values 2.4 and 2.0 both read "2"
                    // and count as a repeat.
                    bool repeatsPreviousLabel = prevValue != null && ((double)prevValue).ToString(StringFormat).Equals(number.ToString(StringFormat));

                    if (Orientation == Orientation.Vertical)
                    {
                        label.HorizontalContentAlignment = HorizontalAlignment.Right;
                        label.VerticalContentAlignment = VerticalAlignment.Center;
                        // Minimum sits at the top of the canvas, and the label is centred on its
                        // value's position.
                        double yPos = ((number - Minimum) * topTickNumberingCanvas.ActualHeight / (Maximum - Minimum) - label.Height / 2);

                        // && binds tighter than ||: the first label is always placed, and every
                        // later one must be more than one label height from the last placed label
                        // and not repeat its text.
                        if (previousPosition == null || Math.Abs((double)previousPosition - yPos) > labelHeight && !repeatsPreviousLabel)
                        {
                            Canvas.SetLeft(label, 0);
                            Canvas.SetTop(label, yPos);
                            previousPosition = yPos;
                            prevValue = number;
                            topTickNumberingCanvas.Children.Add(label);
                        }
                        
                    }
                    else
                    {
                        label.HorizontalContentAlignment = HorizontalAlignment.Center;
                        label.VerticalContentAlignment = VerticalAlignment.Top;
                        // With a canvas width of 300 and a range of 0..10, the label for 5 is
                        // centred at 150, so its left edge is 135.
                        double xPos = (number - Minimum) * topTickNumberingCanvas.ActualWidth / (Maximum - Minimum) - label.Width / 2;

                        if (previousPosition == null || Math.Abs((double)previousPosition - xPos) > labelWidth && !repeatsPreviousLabel)
                        {
                            Canvas.SetTop(label, 0);
                            Canvas.SetLeft(label, xPos);
                            previousPosition = xPos;
                            prevValue = number;
                            topTickNumberingCanvas.Children.Add(label);
                        }
                    }
                }
            }
        }
    }
}

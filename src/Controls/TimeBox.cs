/*
 * Provides a time-of-day editor over a DateTime Value. The template's text box shows hours and
 * minutes, or seconds too in the long format, formatted with a clone of the invariant culture. The
 * caret position picks which part is being edited, and UpdateEditingPart records it in three
 * flags. The buttons, the Up and Down keys and the keypad Add and Subtract keys step only that
 * part, through two routed commands. Each Value or Format change reformats the text and recomputes
 * whether a step stays within that part's range. Typed text is parsed only when the text box loses
 * keyboard focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace UnifiedUI.Controls
{
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_IncreaseButton", Type = typeof(RepeatButton))]
    [TemplatePart(Name = "PART_DecreaseButton", Type = typeof(RepeatButton))]
    public class TimeBox : Control
    {
        /// <summary>
        /// DateTime.Now is read once, when the property is registered, so every TimeBox left
        /// without a Value starts at that same moment.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(DateTime), typeof(TimeBox),
                new PropertyMetadata(DateTime.Now, OnValueChanged));

        /// <summary>
        /// Shares OnValueChanged with Value, so switching between Short and Long rewrites the text
        /// at once.
        /// </summary>
        public static readonly DependencyProperty FormatProperty =
            DependencyProperty.Register("Format", typeof(TimeBoxFormat), typeof(TimeBox),
                new PropertyMetadata(TimeBoxFormat.Short, OnValueChanged));

        public static readonly DependencyProperty CanIncreaseValueProperty =
            DependencyProperty.Register("CanIncreaseValue", typeof(bool), typeof(TimeBox), new PropertyMetadata(true));

        public static readonly DependencyProperty CanDecreaseValueProperty =
            DependencyProperty.Register("CanDecreaseValue", typeof(bool), typeof(TimeBox), new PropertyMetadata(true));

        private TextBox textBox;
        private RepeatButton IncreaseButton;
        private RepeatButton DecreaseButton;

        /// <summary>
        /// After UpdateEditingPart, at most one of the three flags is true. All of them stay false
        /// until it first finds at least two parts in the text.
        /// </summary>
        private bool editingHour;
        private bool editingMinutes;
        private bool editingSeconds;

        /// <summary>
        /// The invariant patterns give "HH:mm" for the short format and "HH:mm:ss" for the long
        /// one, with ':' as separator. UpdateEditingPart relies on that layout.
        /// </summary>
        protected readonly System.Globalization.CultureInfo Culture;

        public DateTime Value
        {
            get { return (DateTime)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public TimeBoxFormat Format
        {
            get { return (TimeBoxFormat)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        public bool CanIncreaseValue
        {
            get { return (bool)GetValue(CanIncreaseValueProperty); }
            set { SetValue(CanIncreaseValueProperty, value); }
        }

        public bool CanDecreaseValue
        {
            get { return (bool)GetValue(CanDecreaseValueProperty); }
            set { SetValue(CanDecreaseValueProperty, value); }
        }


        private readonly RoutedUICommand increaseValueCommand = new RoutedUICommand("IncreaseValue", "IncreaseValue", typeof(TimeBox));
        private readonly RoutedUICommand decreaseValueCommand = new RoutedUICommand("DecreaseValue", "DecreaseValue", typeof(TimeBox));

        public TimeBox()
        {
            Culture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
        }

        private void AttachTextBox()
        {
            textBox = Template.FindName("PART_TextBox", this) as TextBox;
            if (textBox != null)
            {
                // Runs right away, so the text shows Value before any change event arrives.
                FormatValue();

                textBox.GotKeyboardFocus += TextBox_GotKeyboardFocus;
                textBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;
                textBox.SelectionChanged += TextBox_SelectionChanged;
                textBox.GotFocus += TextBox_GotFocus;

                // Up and keypad Add step up, and Down and Subtract step down, all through the same
                // commands as the buttons.
                textBox.InputBindings.Add(new KeyBinding(increaseValueCommand, new KeyGesture(Key.Up)));
                textBox.InputBindings.Add(new KeyBinding(increaseValueCommand, new KeyGesture(Key.Add)));
                textBox.InputBindings.Add(new KeyBinding(decreaseValueCommand, new KeyGesture(Key.Down)));
                textBox.InputBindings.Add(new KeyBinding(decreaseValueCommand, new KeyGesture(Key.Subtract)));
            }
        }

        private void AttachIncreaseButton()
        {
            var increaseButton = GetTemplateChild("PART_IncreaseButton") as RepeatButton;
            if (increaseButton != null)
            {
                // Remove the focusable which prevent wheel from changing value
                increaseButton.Focusable = false;

                increaseButton.Command = increaseValueCommand;

                // This one-way binding makes the button's IsEnabled follow CanIncreaseValue, which
                // depends on the part being edited.
                var binding = new System.Windows.Data.Binding("CanIncreaseValue");
                binding.Source = this;
                binding.Mode = System.Windows.Data.BindingMode.OneWay;
                binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                System.Windows.Data.BindingOperations.SetBinding(increaseButton,
                    UIElement.IsEnabledProperty, binding);

                increaseButton.PreviewMouseLeftButtonDown += (sender, args) => { RemoveFocus(); };

                IncreaseButton = increaseButton;
            }
        }

        private void AttachDecreaseButton()
        {
            var decreaseButton = GetTemplateChild("PART_DecreaseButton") as RepeatButton;
            if (decreaseButton != null)
            {
                // Remove the focusable which prevent wheel from changing value
                decreaseButton.Focusable = false;

                decreaseButton.Command = decreaseValueCommand;

                var binding = new System.Windows.Data.Binding("CanDecreaseValue");
                binding.Source = this;
                binding.Mode = System.Windows.Data.BindingMode.OneWay;
                binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                System.Windows.Data.BindingOperations.SetBinding(decreaseButton,
                    UIElement.IsEnabledProperty, binding);

                // Runs before the command does. IncreaseValue or DecreaseValue then gives focus
                // back to the text box.
                decreaseButton.PreviewMouseLeftButtonDown += (sender, args) => { RemoveFocus(); };

                DecreaseButton = decreaseButton;
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selects the whole part under the caret when the text box gains focus, so typing
            // replaces that part.
            UpdateEditingPart(textBox.CaretIndex, true);
        }

        private void TextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Updates the flags without selecting anything, so moving the caret keeps the user's
            // own selection.
            UpdateEditingPart(textBox.CaretIndex);
            UpdateCanIncreaseDecrease();
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateEditingPart(textBox.CaretIndex);
            UpdateCanIncreaseDecrease();
        }

        /// <summary>
        /// For a sender that is not a TimeBox, timeBox is null and the method ends at the return.
        /// For a TimeBox, the text is reformatted before the step flags are recomputed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var timeBox = d as TimeBox;
            if (!(d is TimeBox))
            {
                // Only apply to textbox
            }
            else
            {
                timeBox.FormatValue();
            }

            if (timeBox == null) return;

            timeBox.UpdateCanIncreaseDecrease();
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            DateTime value;
            // NoCurrentDateDefault leaves the date part at its default when only a time is typed,
            // so the typed time replaces only the parts that the text shows: Value keeps its date,
            // and its seconds too in the short format. Text that does not parse is dropped, and the
            // reformat below puts back the last good value.
            if (DateTime.TryParse(((TextBox)sender).Text, Culture, System.Globalization.DateTimeStyles.NoCurrentDateDefault, out value))
            {
                // In Short format with Value 10:20:45.5, hidden holds the 45.5 seconds below the
                // minute, so typing 11:00 gives 11:00:45.5. In Long format only the 0.5 second
                // below the second is kept.
                var hidden = Value.TimeOfDay.Ticks % (Format == TimeBoxFormat.Long ? TimeSpan.TicksPerSecond : TimeSpan.TicksPerMinute);
                Value = Value.Date + value.TimeOfDay + TimeSpan.FromTicks(hidden);
            }

            FormatValue();
        }

        /// <summary>
        /// Remembers the caret, rewrites the text and then selects the part at that same position
        /// again. After a step on the minutes, the minutes stay selected.
        /// </summary>
        private void FormatValue()
        {
            if (textBox != null)
            {
                int pos = textBox.CaretIndex;
                switch (Format)
                {
                    case TimeBoxFormat.Long:
                        textBox.Text = Value.ToString("T", Culture);
                        break;
                    case TimeBoxFormat.Short:
                    default:
                        textBox.Text = Value.ToString("t", Culture);
                        break;
                }
                UpdateEditingPart(pos, true);
            }
        }

        /// <summary>
        /// Splits the text before the first space at the time separator. In "14:05:30" the hour
        /// spans 0 to 2, the minutes 3 to 5 and the seconds start at 6. A caret below 3 picks the
        /// hour, a caret at 6 or more picks the seconds, and anything else picks the minutes. In
        /// the short "14:05" the caret never reaches 6, so seconds are never chosen. With fewer
        /// than two parts, the flags keep their previous values.
        /// </summary>
        private void UpdateEditingPart(int pos, bool selectText = false)
        {
            var format = Culture.DateTimeFormat;
            string text = textBox.Text;
            string[] splitString = text.Split(' ')[0].Split(format.TimeSeparator.ToCharArray()[0]);
            if (splitString.Length >= 2)
            {
                int hourLen = splitString[0].Length;
                int minLen = splitString[1].Length;
                if (pos < (hourLen + 1))
                {
                    editingHour = true;
                    editingMinutes = false;
                    editingSeconds = false;
                    if (selectText)
                    {
                        textBox.CaretIndex = 0;
                        textBox.SelectionStart = textBox.CaretIndex;
                        textBox.SelectionLength = hourLen;
                    }
                }
                else if (pos >= (hourLen + 1 + minLen + 1))
                {
                    editingHour = false;
                    editingMinutes = false;
                    editingSeconds = true;
                    if (selectText)
                    {
                        textBox.CaretIndex = (hourLen + 1 + minLen + 1);
                        textBox.SelectionStart = textBox.CaretIndex;
                        // The fixed length of 2 matches the two-digit minutes and seconds of the
                        // invariant patterns.
                        textBox.SelectionLength = 2;
                    }
                }
                else
                {
                    editingHour = false;
                    editingMinutes = true;
                    editingSeconds = false;
                    if (selectText)
                    {
                        textBox.CaretIndex = (hourLen + 1);
                        textBox.SelectionStart = textBox.CaretIndex;
                        textBox.SelectionLength = 2;
                    }
                }
            }
        }

        private void RemoveFocus()
        {
            // Remove focus from current control, like wpf number box it becomes hard to modify value using mouse wheel
            this.Focusable = true;
            this.Focus();
            this.Focusable = false;
        }

        /// <summary>
        /// Steps only the part whose flag is set. With no flag set, Value stays as it was.
        /// </summary>
        private void IncreaseValue()
        {
            if (CanIncreaseValue)
            {
                // Change focus to text box
                textBox.Focus();
                if (editingHour)
                {
                    Value = Value.AddHours(1);
                }
                else if (editingMinutes)
                {
                    Value = Value.AddMinutes(1);
                }
                else if (editingSeconds)
                {
                    Value = Value.AddSeconds(1);
                }
            }
        }

        private void DecreaseValue()
        {
            if (CanDecreaseValue)
            {
                // Change focus to text box
                textBox.Focus();
                if (editingHour)
                {
                    Value = Value.AddHours(-1);
                }
                else if (editingMinutes)
                {
                    Value = Value.AddMinutes(-1);
                }
                else if (editingSeconds)
                {
                    Value = Value.AddSeconds(-1);
                }
            }
        }

        /// <summary>
        /// Blocks steps that would carry into the next larger unit. At 14:59 with the minutes
        /// selected, up is disabled, so AddMinutes never rolls over to 15:00. At 23:00 with the
        /// hour selected, up is disabled, so the date never changes. With no part flag set, both
        /// flags keep their previous values.
        /// </summary>
        private void UpdateCanIncreaseDecrease()
        {
            if (textBox != null)
            {
                if (editingHour)
                {
                    CanIncreaseValue = (Value.Hour + 1) <= 23;
                    CanDecreaseValue = (Value.Hour - 1) >= 0;
                }
                else if (editingMinutes)
                {
                    CanIncreaseValue = (Value.Minute + 1) <= 59;
                    CanDecreaseValue = (Value.Minute - 1) >= 0;
                }
                else if (editingSeconds)
                {
                    CanIncreaseValue = (Value.Second + 1) <= 59;
                    CanDecreaseValue = (Value.Second - 1) >= 0;
                }
            }
        }

        /// <summary>
        /// Both commands reach these handlers by routing up from the text box and the buttons to
        /// this control.
        /// </summary>
        private void AttachCommands()
        {
            CommandBindings.Add(new CommandBinding(increaseValueCommand,
                (a, b) => { IncreaseValue(); }));

            CommandBindings.Add(new CommandBinding(decreaseValueCommand,
                (a, b) => { DecreaseValue(); }));
        }

        /// <summary>
        /// The text box and the buttons are found only here. Until then textBox is null, so
        /// FormatValue and the step-flag update do nothing.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            AttachTextBox();
            AttachIncreaseButton();
            AttachDecreaseButton();
            AttachCommands();
        }
    }
}

/*
 * Provides a numeric up-down control that keeps a double Value within Minimum and Maximum, shows
 * it in the template's text box with Decimals digits, and steps it by SingleStep. Typed text flows
 * from the text box's TextChanged into Value. Each Value set passes through CoerceValue, which
 * clamps it and writes the formatted text back, while OnValueChanged recomputes whether another
 * step fits. The buttons and the Up and Down keys all go through two routed commands bound on the
 * control, and the buttons' IsEnabled follows CanIncreaseValue and CanDecreaseValue. A
 * per-instance clone of the invariant culture carries the digit count used for formatting and
 * parsing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace UnifiedUI.Controls
{
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_IncreaseButton", Type = typeof(RepeatButton))]
    [TemplatePart(Name = "PART_DecreaseButton", Type = typeof(RepeatButton))]
    public class SpinBox : Control
    {
        public static readonly DependencyProperty MaximumProperty;
        public static readonly DependencyProperty MinimumProperty;
        /// <summary>
        /// Read only while SingleStepProperty is registered, where it serves as the default step of
        /// 1.
        /// </summary>
        private static double defaultSingleStep;
        public static readonly DependencyProperty SingleStepProperty;
        public static readonly DependencyProperty DecimalsProperty;
        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty CanIncreaseValueProperty;
        public static readonly DependencyProperty CanDecreaseValueProperty;

        /// <summary>
        /// Null until OnApplyTemplate finds PART_TextBox. CoerceValue and UpdateCanIncreaseDecrease
        /// skip their text box work while it is null.
        /// </summary>
        protected TextBox TextBox;
        protected RepeatButton IncreaseButton;
        protected RepeatButton DecreaseButton;

        /// <summary>
        /// A writable clone, since the invariant culture itself is read-only. Its
        /// NumberDecimalDigits tracks Decimals and sets how many digits the "F" format writes.
        /// </summary>
        protected readonly System.Globalization.CultureInfo Culture;

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Keeps Minimum &lt;= Maximum and Value &lt;= Maximum. With Minimum 5 and Value 8, setting
        /// Maximum to 3 makes Minimum 3 and then Value 3. Setting Minimum here runs
        /// OnMinimumChanged, which stops because 3 is not above the Maximum of 3.
        /// </summary>
        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var numberBox = (SpinBox)d;
            var value = (double)e.NewValue;
            if (value < numberBox.Minimum)
            {
                numberBox.Minimum = value;
            }

            if (value <= numberBox.Value)
            {
                numberBox.Value = value;
            }

            numberBox.UpdateCanIncreaseDecrease();
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Mirrors OnMaximumChanged. A Minimum above Maximum raises Maximum to it, and a Minimum at
        /// or above Value lifts Value to it: Value 2 with a new Minimum of 5 gives Value 5.
        /// </summary>
        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var numberBox = (SpinBox)d;
            var value = (double)e.NewValue;
            if (value > numberBox.Maximum)
            {
                numberBox.Maximum = value;
            }

            if (value >= numberBox.Value)
            {
                numberBox.Value = value;
            }

            numberBox.UpdateCanIncreaseDecrease();
        }

        public double SingleStep
        {
            get { return (double)GetValue(SingleStepProperty); }
            set { SetValue(SingleStepProperty, value); }
        }

        private static void SingleStepChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var spinBox = (SpinBox)d;
            spinBox.UpdateCanIncreaseDecrease();
        }

        /// <summary>
        /// A negative step is rejected by returning the current SingleStep, so setting -1 leaves a
        /// step of 1 in place. Zero passes through.
        /// </summary>
        private static object CoerceSingleStep(DependencyObject d, object baseValue)
        {
            var value = (double)baseValue;
            var spinBox = (SpinBox)d;
            if (value < 0)
            {
                return spinBox.SingleStep;
            }

            return value;
        }

        public int Decimals
        {
            get { return (int)GetValue(DecimalsProperty); }
            set { SetValue(DecimalsProperty, value); }
        }

        /// <summary>
        /// Clamps to the range 0 to 28 before OnDecimalsChanged sees the value: -3 becomes 0 and 40
        /// becomes 28.
        /// </summary>
        private static object CoerceDecimals(DependencyObject d, object baseValue)
        {
            var value = (int)baseValue;
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 28)
            {
                value = 28;
            }

            return value;
        }

        /// <summary>
        /// InvalidateProperty re-runs CoerceValue, which rewrites the text with the new digit
        /// count. For example, Value 2.5 shows as 2.50 at 2 decimals and as 2.500 at 3.
        /// </summary>
        private static void OnDecimalsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var numberBox = (SpinBox)d;
            var decimals = (int)e.NewValue;
            numberBox.Culture.NumberFormat.NumberDecimalDigits = decimals;
            numberBox.InvalidateProperty(ValueProperty);
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var spinBox = (SpinBox)d;
            spinBox.UpdateCanIncreaseDecrease();
        }

        private void UpdateCanIncreaseDecrease()
        {
            if (TextBox != null)
            {
                // The step is allowed only if a full step fits: with Value 99.5, SingleStep 1 and
                // Maximum 99.99, up is disabled. The bounds are widened by half of the last shown
                // digit, so that 0.2 + 0.1 = 0.30000000000000004 still reaches a Maximum of 0.3.
                var tolerance = Math.Pow(10, -Decimals) / 2;
                CanIncreaseValue = (this.Value + this.SingleStep) <= this.Maximum + tolerance;
                CanDecreaseValue = (this.Value - this.SingleStep) >= this.Minimum - tolerance;
            }
        }

        /// <summary>
        /// Clamps every incoming Value. Once the template is attached, it also writes the value to
        /// the text box in "F" format with NumberDecimalDigits digits, so 7 becomes 7.00. Setting
        /// Text raises TextChanged, which parses the text back into Value. The caret position is
        /// saved and restored around the rewrite so typing continues at the same place.
        /// </summary>
        private static object CoerceValue(DependencyObject element, object baseValue)
        {
            var numberBox = (SpinBox)element;
            var value = (double)baseValue;
            numberBox.CoerceValueToBounds(ref value);

            // Update the text box to the new value
            if (numberBox.TextBox != null)
            {
                var caretIndex = numberBox.TextBox.CaretIndex;
                numberBox.TextBox.Text = value.ToString("F", numberBox.Culture);
                numberBox.TextBox.CaretIndex = caretIndex;
            }

            
            return value;
        }

        /// <summary>
        /// Its setter is private. UpdateCanIncreaseDecrease recomputes it, and the increase
        /// button's IsEnabled is bound to it.
        /// </summary>
        public bool CanIncreaseValue
        {
            get { return (bool)GetValue(CanIncreaseValueProperty); }
            private set { SetValue(CanIncreaseValueProperty, value); }
        }

        public bool CanDecreaseValue
        {
            get { return (bool)GetValue(CanDecreaseValueProperty); }
            private set { SetValue(CanDecreaseValueProperty, value); }
        }


        /// <summary>
        /// Per-instance commands, handled by this control's own CommandBindings and invoked by the
        /// template buttons and by the text box's Up and Down keys.
        /// </summary>
        private readonly RoutedUICommand increaseValueCommand = new RoutedUICommand("IncreaseValue", "IncreaseValue", typeof(SpinBox));
        private readonly RoutedUICommand decreaseValueCommand = new RoutedUICommand("DecreaseValue", "DecreaseValue", typeof(SpinBox));

        public SpinBox()
        {
            Culture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
            // Decimals still holds its default of 2 here, and OnDecimalsChanged does not run for a
            // default, so the culture is set directly.
            Culture.NumberFormat.NumberDecimalDigits = Decimals;
            Loaded += OnLoaded;
        }

        static SpinBox()
        {
            MaximumProperty = DependencyProperty.Register("Maximum", typeof(double),
                typeof(SpinBox), new UIPropertyMetadata(99.99, OnMaximumChanged));
            MinimumProperty = DependencyProperty.Register("Minimum", typeof(double),
                typeof(SpinBox), new UIPropertyMetadata(0.0, OnMinimumChanged));

            defaultSingleStep = 1.0;
            SingleStepProperty = DependencyProperty.Register("SingleStep", typeof(double),
                typeof(SpinBox), new PropertyMetadata(defaultSingleStep, SingleStepChanged, CoerceSingleStep));
            DecimalsProperty = DependencyProperty.Register("Decimals", typeof(int),
                typeof(SpinBox), new PropertyMetadata(2, OnDecimalsChanged, CoerceDecimals));


            ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(SpinBox),
                new PropertyMetadata(0.0, OnValueChanged, CoerceValue));


            CanIncreaseValueProperty = DependencyProperty.Register("CanIncreaseValue", typeof(bool), typeof(SpinBox), new PropertyMetadata(true));
            CanDecreaseValueProperty = DependencyProperty.Register("CanDecreaseValue", typeof(bool), typeof(SpinBox), new PropertyMetadata(true));
            // Points the default style lookup at SpinBox, so the template with the three PART_
            // elements comes from the style keyed to this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpinBox),
                new FrameworkPropertyMetadata(typeof(SpinBox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            AttachToVisualTree();
            // Values set before the template was applied changed while TextBox was still null.
            UpdateCanIncreaseDecrease();
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Apply format to text because maybe Value doesn't change after control is loaded
            InvalidateProperty(ValueProperty);
        }

        private void AttachToVisualTree()
        {
            AttachTextBox();
            AttachIncreaseButton();
            AttachDecreaseButton();
            AttachCommands();
        }

        private void AttachTextBox()
        {
            var textBox = GetTemplateChild("PART_TextBox") as TextBox;
            if (textBox != null)
            {
                TextBox = textBox;

                TextBox.InputBindings.Add(new KeyBinding(increaseValueCommand, new KeyGesture(Key.Up)));
                TextBox.InputBindings.Add(new KeyBinding(decreaseValueCommand, new KeyGesture(Key.Down)));

                // Every text change, including the ones CoerceValue writes, is parsed back into
                // Value.
                TextBox.TextChanged += TextBox_TextChanged;

                // Workaround: Text box does not filter text that updated using binding
                TextBox.PreviewTextInput += TextBox_PreviewTextInput;
            }
        }

        /// <summary>
        /// Builds the text as it would read with the typed characters inserted at the caret, and
        /// cancels the input when that text does not parse. Typing "a" after "12" is dropped, while
        /// "5" is kept.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = (TextBox)sender;
            var newText = textBox.Text.Insert(textBox.CaretIndex, e.Text);
            double pvalue = 0;
            e.Handled = !double.TryParse(newText, System.Globalization.NumberStyles.Any, Culture, out pvalue);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Value = ParseStringToDecimal(TextBox.Text);
        }

        /// <summary>
        /// TryParse leaves 0 on failure, so empty or unparsable text sets Value to 0. CoerceValue
        /// then raises that to Minimum when Minimum is above 0.
        /// </summary>
        private double ParseStringToDecimal(string source)
        {
            double value;
            double.TryParse(source, System.Globalization.NumberStyles.Any, Culture, out value);

            return value;
        }

        private void AttachIncreaseButton()
        {
            var increaseButton = GetTemplateChild("PART_IncreaseButton") as RepeatButton;
            if (increaseButton != null)
            {
                // Remove the focusable which prevent wheel from changing value
                increaseButton.Focusable = false;

                increaseButton.Command = increaseValueCommand;

                // This one-way binding makes the button's IsEnabled follow CanIncreaseValue, so
                // the button is disabled when a full step would pass Maximum.
                var binding = new System.Windows.Data.Binding("CanIncreaseValue");
                binding.Source = this;
                binding.Mode = System.Windows.Data.BindingMode.OneWay;
                binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                System.Windows.Data.BindingOperations.SetBinding(increaseButton,
                    UIElement.IsEnabledProperty, binding);

                // Runs in the preview phase, before the button's click executes the command.
                increaseButton.PreviewMouseLeftButtonDown += (sender, args) => { RemoveFocus(); };

                IncreaseButton = increaseButton;
            }
        }

        /// <summary>
        /// Takes focus away from the text box by briefly focusing the control itself. Focusable is
        /// then set back to false, so the control cannot keep focus afterwards.
        /// </summary>
        private void RemoveFocus()
        {
            // Remove focus from current control, like wpf number box it becomes hard to modify value using mouse wheel
            this.Focusable = true;
            this.Focus();
            this.Focusable = false;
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

                decreaseButton.PreviewMouseLeftButtonDown += (sender, args) => { RemoveFocus(); };

                DecreaseButton = decreaseButton;
            }
        }

        /// <summary>
        /// Both commands reach these handlers by routing up from the buttons and the text box to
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
        /// Guarded by CanIncreaseValue, so a key press obeys the same limit as the disabled button.
        /// With Value 99.5, SingleStep 1 and Maximum 99.99, nothing happens.
        /// </summary>
        private void IncreaseValue()
        {
            if (CanIncreaseValue)
            {
                Value = Value + SingleStep; 
            }
        }

        private void DecreaseValue()
        {
            if (CanDecreaseValue)
            {
                Value = Value - SingleStep;
            }
        }

        /// <summary>
        /// A value below Minimum becomes Minimum and a value above Maximum becomes Maximum. With
        /// the defaults of 0 and 99.99, 120 becomes 99.99.
        /// </summary>
        private void CoerceValueToBounds(ref double value)
        {
            if (value < Minimum)
            {
                value = Minimum;
            }
            else if (value > Maximum)
            {
                value = Maximum;
            }
        }
    }
}

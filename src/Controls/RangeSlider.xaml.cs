/*
 * Code-behind for a two-ended range control laid out along its height. LowerSlider and UpperSlider
 * hold the two ends, ProgressBorder sits between them and can be dragged, and numbered tick labels
 * are generated on a canvas. Changes to the registered properties go through PropertyChanged,
 * which keeps the gap within MinRange..MaxRange by moving the other slider and then repositions
 * the border. Slider moves, resizes and visibility changes go through RefreshValues. Drags and
 * repeat-button clicks shift both ends together while draggingRangeThumb or refreshIsLocked
 * suspends those corrections; the mouse wheel shifts them without either flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using UnifiedUI.Utils.Helpers;
using Math = System.Math;

namespace UnifiedUI.Controls
{
    public partial class RangeSlider
    {
        /// <summary>
        /// Both are looked up by name in the visual tree on the first refresh and then cached. No
        /// labels are drawn until both have been found.
        /// </summary>
        private Canvas topTickNumberingCanvas;
        private TickBar tickBar;

        /// <summary>
        /// 120 is the WPF wheel delta for one notch, so dividing by it counts notches.
        /// </summary>
        private uint defaultDelta = 120;
        /// <summary>
        /// True only between the border's DragStarted and DragCompleted. While it is set,
        /// RefreshValues and PropertyChanged leave the values alone, so both sliders can move by
        /// the same delta.
        /// </summary>
        private bool draggingRangeThumb;
        /// <summary>
        /// Set only for the length of one RepeatButton click, for the same reason.
        /// </summary>
        private bool refreshIsLocked;
        /// <summary>
        /// Size of each tick label; half of labelHeight is also the smallest vertical gap allowed
        /// between drawn labels.
        /// </summary>
        private double labelHeight = 20;
        private double labelWidth = 30;
        #region Constructor

        public RangeSlider()
        {
            InitializeComponent();
            // Handlers are attached only once the control has loaded, so values set during
            // construction and initialisation do not run RefreshValues.
            Loaded += RangeSlider_Loaded;
        }

        private void RangeSlider_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshUpTickBarState();
            RefreshValues();
            UpperSlider.ValueChanged += Slider_ValueChanged;
            LowerSlider.ValueChanged += Slider_ValueChanged;
            this.SizeChanged += RangeSlider_SizeChanged;
            this.IsVisibleChanged += RangeSlider_IsVisibleChanged;
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            RefreshValues();
        }

        /// <summary>
        /// Does nothing while dragging or during a repeat click. When the control is laid out and
        /// visible, a span wider than MaxRange is shrunk from the end away from a pinned bound.
        /// With Maximum 100, MaxRange 50, UpperValue 100 and LowerValue 30, LowerValue becomes 50.
        /// With LowerValue at Minimum 0 and UpperValue 70, UpperValue becomes 50. Slider bounds and
        /// the border are refreshed even when the control is hidden.
        /// </summary>
        private void RefreshValues()
        {
            if (!refreshIsLocked && !draggingRangeThumb)
            {
                if (ActualWidth > 0 && Visibility == Visibility.Visible)
                {
                    if (UpperValue >= Maximum && UpperValue - LowerValue > MaxRange)
                    {
                        LowerValue = UpperValue - MaxRange;
                    }
                    else if (LowerValue <= Minimum && UpperValue - LowerValue > MaxRange)
                    {
                        UpperValue = LowerValue + MaxRange;
                    }
                }
                RefreshSliderValues();
                SetProgressBorder();
            }
        }
        /// <summary>
        /// Label positions depend on the canvas height, so labels are rebuilt whenever the size or
        /// visibility changes.
        /// </summary>
        private void RangeSlider_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RefreshUpTickBarState();
            RefreshValues();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Opens the first span at exactly MinRange; with the defaults, lower is 0 and upper is
            // 10.
            UpperSlider.Value = LowerSlider.Value + MinRange;
        }

        private void RangeSlider_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RefreshUpTickBarState();
            RefreshValues();
        }
        #endregion Constructor

        #region Private Methods

        public static readonly DependencyProperty TopNumberedTickVisibilityProperty =
            DependencyProperty.Register("TopNumberedTickVisibility", typeof(Visibility), typeof(RangeSlider),
                                        new PropertyMetadata(Visibility.Visible));

        public Visibility TopNumberedTickVisibility
        {
            get { return (Visibility)GetValue(TopNumberedTickVisibilityProperty); }
            set { SetValue(TopNumberedTickVisibilityProperty, value); }
        }

        /// <summary>
        /// True applies the lower value's offset as the border's top margin and makes downward
        /// drags raise the values. False swaps both.
        /// </summary>
        public static readonly DependencyProperty TickBarNumberingOffsetRevertedProperty =
            DependencyProperty.Register("TickBarNumberingOffsetReverted", typeof(bool), typeof(RangeSlider),
                                        new PropertyMetadata(true));

        public bool TickBarNumberingOffsetReverted
        {
            get { return (bool)GetValue(TickBarNumberingOffsetRevertedProperty); }
            set { SetValue(TickBarNumberingOffsetRevertedProperty, value); }
        }

        public static readonly DependencyProperty StringFormatProperty =
            DependencyProperty.Register("StringFormat", typeof(string), typeof(RangeSlider),
                                        new PropertyMetadata("N0"));

        public string StringFormat
        {
            get { return (string)GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }

        /// <summary>
        /// MinRange and MaxRange bound the gap UpperValue − LowerValue, and PropertyChanged and
        /// RefreshValues enforce them by moving the other end.
        /// </summary>
        public static readonly DependencyProperty MinRangeProperty =
            DependencyProperty.Register("MinRange", typeof(double), typeof(RangeSlider),
                new UIPropertyMetadata(10.0, PropertyChanged));

        public double MinRange
        {
            get { return (double)GetValue(MinRangeProperty); }
            set { SetValue(MinRangeProperty, value); }
        }

        public static readonly DependencyProperty MaxRangeProperty =
            DependencyProperty.Register("MaxRange", typeof(double), typeof(RangeSlider),
                                        new UIPropertyMetadata(50.0, PropertyChanged));

        public double MaxRange
        {
            get { return (double)GetValue(MaxRangeProperty); }
            set { SetValue(MaxRangeProperty, value); }
        }

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(RangeSlider),
                new UIPropertyMetadata(0.0, PropertyChanged));

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }


        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(RangeSlider), new UIPropertyMetadata(100.0, PropertyChanged));

        public double Maximum
        {
            get
            {
                return (double)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        public static readonly DependencyProperty LowerValueProperty =
            DependencyProperty.Register("LowerValue", typeof(double), typeof(RangeSlider),
                                        new UIPropertyMetadata(0.0, PropertyChanged));

        public double LowerValue
        {
            get
            {
                var value = (double)GetValue(LowerValueProperty);
                // Clamped to Minimum on read, and on write through this accessor. SetValue calls
                // and bindings skip the setter, so the stored value can sit below Minimum while
                // reads still return Minimum.
                return value <= Minimum ? Minimum : value;
            }
            set
            {
                SetValue(LowerValueProperty, value <= Minimum ? Minimum : value);
            }
        }

        public static readonly DependencyProperty UpperValueProperty =
            DependencyProperty.Register("UpperValue", typeof(double), typeof(RangeSlider),
                                        new UIPropertyMetadata(10.0, PropertyChanged));

        public double UpperValue
        {
            get
            {
                var value = (double)GetValue(UpperValueProperty);
                // The same clamp, against Maximum.
                return value >= Maximum ? Maximum : value;
            }
            set
            {
                SetValue(UpperValueProperty, value >= Maximum ? Maximum : value);
            }
        }

        /// <summary>
        /// Spacing between numbered labels, in value units; RefreshUpTickBarState divides the value
        /// span by it to count labels.
        /// </summary>
        public static readonly DependencyProperty RangeTickBarFrequencyProperty =
            DependencyProperty.Register("RangeTickBarFrequency", typeof(double), typeof(RangeSlider),
                                        new PropertyMetadata(1.0));

        public double RangeTickBarFrequency
        {
            get { return (double)GetValue(RangeTickBarFrequencyProperty); }
            set { SetValue(RangeTickBarFrequencyProperty, value); }
        }

        /// <summary>
        /// Lower slider's minimum = range minimum
        /// </summary>
        private double LowerMinimum { get { return (double)GetValue(MinimumProperty); } }

        /// <summary>
        /// Lower slider's maximum = range maximum - range minimum
        /// </summary>
        private double LowerMaximum { get { return (double)GetValue(MaximumProperty) - (double)GetValue(MinRangeProperty); } }

        /// <summary>
        /// Upper slider's minimum = range minimum + range minimum
        /// </summary>
        private double UpperMinimum { get { return (double)GetValue(MinimumProperty) + (double)GetValue(MinRangeProperty); } }

        /// <summary>
        /// Upper slider's maximum = range maximum
        /// </summary>
        private double UpperMaximum { get { return (double)GetValue(MaximumProperty); } }

        /// <summary>
        /// Fails when the span is empty or negative, when MinRange is negative, or when MinRange
        /// does not fit in the span; Minimum 0, Maximum 5 and MinRange 10 fail the last test.
        /// </summary>
        private bool SliderIsValid()
        {
            return !(Maximum <= Minimum || MinRange < 0 || Maximum - Minimum < MinRange);
        }

        /// <summary>
        /// True while a border drag or a repeat click is in progress.
        /// </summary>
        public bool IsSliding
        { get { return refreshIsLocked || draggingRangeThumb; } }

        /// <summary>
        /// Only pushes each slider back from the far bound so the other end keeps room for
        /// MinRange; the gap between the two sliders is left to PropertyChanged. Invalid settings
        /// reset the sliders to Minimum and Minimum + MinRange.
        /// </summary>
        private void RefreshSliderValues()
        {
            if (!SliderIsValid())
            {
                LowerSlider.Value = Minimum;
                UpperSlider.Value = Minimum + MinRange;
                return;
            }
            if (UpperSlider.Value < (Minimum + MinRange))
            {
                UpperSlider.Value = Minimum + MinRange;
            }
            if (LowerSlider.Value > (Maximum - MinRange))
            {
                LowerSlider.Value = Maximum - MinRange;
            }
        }

        private void SetProgressBorder()
        {
            if (!SliderIsValid())
            {
                return;
            }
            // Worked case: height 200, range 0–100 and LowerValue 20 give 40 px, nudged to 41
            // because it lies within 50 px of the top. UpperValue 70 gives 140, which is outside
            // the last 50 px, so the bottom margin is 200 − 140 = 60 and the border is 99 px tall.
            var topHight = Math.Min(ActualHeight * (LowerValue - Minimum) / (Maximum - Minimum), ActualHeight);

            if (topHight <= 50)
            {
                topHight = topHight + 1;
            }
            else if (topHight >= ActualHeight - 50)
            {
                topHight = topHight - 1;
            }

            var bottomHeight = Math.Min(ActualHeight * (UpperValue - Minimum) / (Maximum - Minimum), ActualHeight);
            if (bottomHeight >= ActualHeight - 50)
            {
                bottomHeight = bottomHeight - 1;
            }
            bottomHeight = ActualHeight - bottomHeight;

            //INFO: Hideous but intentional - to check for NaN values
            if (!Double.NaN.Equals(topHight) && !Double.NaN.Equals(bottomHeight) &&
                (topHight + bottomHeight <= ActualHeight || ActualHeight == 0))
            {
                // Reached only when neither margin is NaN and the two margins fit in the height,
                // or the height is still 0. Double.Equals, unlike ==, reports NaN as equal to NaN.
                if (TickBarNumberingOffsetReverted)
                    ProgressBorder.Margin = new Thickness(0, topHight, 0, bottomHeight);
                else
                    ProgressBorder.Margin = new Thickness(0, bottomHeight, 0, topHight);
                // Forces a layout pass now so the new margins are measured at once.
                UpdateLayout();
            }
        }

        /// <summary>
        /// Corrects the opposite slider after a value change, then redraws the border whenever any
        /// registered property changes. A gap shrinking below MinRange, or shrinking further while
        /// already at it, pushes the partner along: MinRange 10, lower 40 and upper 55→48 give a
        /// gap of 8, so lower becomes 38. A gap growing past MaxRange pulls the partner along:
        /// MaxRange 50, lower 10 and upper 55→65 give 55, so lower becomes 15. Nothing runs while
        /// the settings are invalid, dragging or locked.
        /// </summary>
        private static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RangeSlider)
            {
                RangeSlider rangeSlider = (RangeSlider)d;
                if (rangeSlider.SliderIsValid() && !rangeSlider.draggingRangeThumb && !rangeSlider.refreshIsLocked)
                {
                    // Skips an UpperValue so low that UpperValue − MinRange would fall below
                    // Minimum; the lower branch checks the same thing against Maximum.
                    if (e.Property == UpperValueProperty && rangeSlider.UpperValue - rangeSlider.MinRange >= rangeSlider.Minimum)
                    {
                        if ((rangeSlider.UpperSlider.Value - rangeSlider.LowerSlider.Value < rangeSlider.MinRange) ||
                            ((double)e.NewValue - (double)e.OldValue < 0 &&
                             (rangeSlider.UpperSlider.Value - rangeSlider.LowerSlider.Value <= rangeSlider.MinRange)))
                        {
                            rangeSlider.LowerSlider.Value = rangeSlider.UpperValue - rangeSlider.MinRange;
                        }
                        else if ((rangeSlider.UpperSlider.Value - rangeSlider.LowerSlider.Value > rangeSlider.MaxRange) ||
                                 ((double)e.NewValue - (double)e.OldValue > 0 &&
                                  (rangeSlider.UpperSlider.Value - rangeSlider.LowerSlider.Value >= rangeSlider.MaxRange)))
                        {
                            rangeSlider.LowerSlider.Value = rangeSlider.UpperValue - rangeSlider.MaxRange;
                        }
                    }
                    else if (e.Property == LowerValueProperty && rangeSlider.LowerValue + rangeSlider.MinRange <= rangeSlider.Maximum)
                    {
                        if ((rangeSlider.UpperSlider.Value - rangeSlider.LowerSlider.Value < rangeSlider.MinRange) ||
                            ((double)e.NewValue - (double)e.OldValue > 0 &&
                             (rangeSlider.UpperSlider.Value - rangeSlider.LowerSlider.Value <= rangeSlider.MinRange)))
                        {
                            rangeSlider.UpperSlider.Value = rangeSlider.LowerValue + rangeSlider.MinRange;
                        }
                        else if ((rangeSlider.UpperSlider.Value - rangeSlider.LowerSlider.Value > rangeSlider.MaxRange) ||
                                 ((double)e.NewValue - (double)e.OldValue < 0 &&
                                  (rangeSlider.UpperSlider.Value - rangeSlider.LowerSlider.Value >= rangeSlider.MaxRange)))
                        {
                            rangeSlider.UpperSlider.Value = rangeSlider.LowerValue + rangeSlider.MaxRange;
                        }
                    }
                    rangeSlider.SetProgressBorder();
                }
            }
        }
        #endregion

        #region Events

        private void progressBorder_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Set first so the paired slider moves in DragDelta are not corrected as separate
            // changes.
            draggingRangeThumb = true;
        }

        private void progressBorder_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Moves only if the leading end is not already at its bound in the drag direction.
            if ((TickBarNumberingOffsetReverted && ((e.VerticalChange > 0 && UpperSlider.Value < Maximum) ||
                                                   (e.VerticalChange < 0 && LowerSlider.Value > Minimum))) ||
                (!TickBarNumberingOffsetReverted && ((e.VerticalChange < 0 && UpperSlider.Value < Maximum) ||
                                                     (e.VerticalChange > 0 && LowerSlider.Value > Minimum))))
            {
                // The span is saved before the move so it can be restored if an end reaches a
                // bound.
                var ValueRange = UpperValue - LowerValue;
                // Converts pixels to value units: with height 200 and range 100, a 10 px drag
                // becomes 5.
                var delta = TickBarNumberingOffsetReverted
                                ? e.VerticalChange * (Maximum - Minimum) / ActualHeight
                                : -e.VerticalChange * (Maximum - Minimum) / ActualHeight;
                UpperSlider.Value += delta;
                LowerSlider.Value += delta;
                if (TickBarNumberingOffsetReverted)
                {
                    // Once the leading end reaches its bound, the trailing end is rebuilt from the
                    // saved span; at Maximum 100 with a span of 55, lower becomes 45.
                    if (e.VerticalChange > 0 && UpperValue >= Maximum)
                    {
                        LowerSlider.Value = Maximum - ValueRange;
                    }
                    else if (e.VerticalChange < 0 && LowerValue <= Minimum)
                    {
                        UpperSlider.Value = Minimum + ValueRange;
                    }
                }
                else
                {
                    if (e.VerticalChange > 0 && LowerValue <= Minimum)
                    {
                        UpperSlider.Value = Minimum + ValueRange;
                    }
                    else if (e.VerticalChange < 0 && UpperValue >= Maximum)
                    {
                        LowerSlider.Value = Maximum - ValueRange;
                    }
                }
                SetProgressBorder();
            }
        }

        private void progressBorder_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // No refresh follows here; corrections start again with the next value change.
            draggingRangeThumb = false;
        }

        private void RefreshUpTickBarState()
        {
            #region Top tickbar

            if (topTickNumberingCanvas == null)
            {
                topTickNumberingCanvas = TreeHelper.FindChild<Canvas>(this, "TopTickNumberingCanvas");
            }
            if (tickBar == null)
            {
                tickBar = TreeHelper.FindChild<TickBar>(this, "TopTick");
            }
            if (topTickNumberingCanvas != null && tickBar != null)
            {
                topTickNumberingCanvas.Children.Clear();
                // One more than the number of frequency steps: range 100 with frequency 30 gives
                // ceil(3.33) + 1 = 5.
                int numberOfTicks = (int)Math.Ceiling((Maximum - Minimum) / RangeTickBarFrequency) + 1;
                double? top = null;
                // Runs from numberOfTicks down to 0, so numberOfTicks + 1 passes. The top two
                // passes use the plain formula only when Maximum is a multiple of the frequency;
                // otherwise they show the end value. In the example above, with reverted
                // numbering, ticks 3 to 0 give 90, 60, 30, 0 and ticks 5 and 4 both give 100.
                for (double tick = numberOfTicks; tick >= 0; tick--)
                {
                    double number = 0;
                    if (tick < numberOfTicks - 1)
                    {
                        number = (TickBarNumberingOffsetReverted) ? Minimum + RangeTickBarFrequency * tick : Maximum - RangeTickBarFrequency * tick;
                    }
                    else if (Maximum % RangeTickBarFrequency == 0)
                    {
                        number = (TickBarNumberingOffsetReverted) ? Minimum + RangeTickBarFrequency * tick : Maximum - RangeTickBarFrequency * tick;
                    }
                    else
                    {
                        number = (TickBarNumberingOffsetReverted) ? Maximum : Minimum;
                    }

                    // Keeps overshooting ticks in range: with range 0–90 and frequency 30, tick 4
                    // gives 120, which becomes 90.
                    number = number >= Maximum ? Maximum : number;
                    number = number <= Minimum ? Minimum : number;

                    string tickLabel = number.ToString(StringFormat);
                    Label tickLabelUI = new Label { Content = tickLabel, Height = labelHeight, Width = labelWidth };
                    // Dynamic resource references, so the labels follow later changes to those
                    // resources.
                    tickLabelUI.SetResourceReference(Label.FontSizeProperty, "SmallFontSize");
                    tickLabelUI.SetResourceReference(Label.FontFamilyProperty, "BaseFontFamily");

                    // The label's top is proportional to its value, measured from the top of the
                    // canvas and centred on the label's height.
                    var labelTop = (number - Minimum) * topTickNumberingCanvas.ActualHeight / (Maximum - Minimum) - tickLabelUI.Height / 2d;

                    // Skips any label within labelHeight/2 = 10 px of the last one drawn, which
                    // drops duplicate end values and thins crowded scales. At 5 px per step, only
                    // every third label is drawn.
                    if (top == null || Math.Abs((double)top - labelTop) > labelHeight/2)
                    {
                        tickLabelUI.HorizontalContentAlignment = HorizontalAlignment.Right;
                        tickLabelUI.VerticalContentAlignment = VerticalAlignment.Center;
                        Canvas.SetLeft(tickLabelUI, 0);
                        Canvas.SetTop(tickLabelUI, labelTop);
                        top = labelTop;
                        topTickNumberingCanvas.Children.Add(tickLabelUI);
                    }
                }
            }

            #endregion top tickbar
        }

        private void IncreaseRangeValue(double step)
        {
            // Shifts both ends by step. If the upper end would reach Maximum, it stops there and
            // the lower end moves by the same shorter amount, which keeps the span. Maximum 100,
            // lower 60, upper 90 and step 30 give upper 100 and lower 70.
            if (UpperSlider.Value + step >= Maximum)
            {
                var lastValue = UpperSlider.Value;
                UpperSlider.Value = Maximum;
                var diff = Maximum - lastValue;
                LowerSlider.Value += diff;
            }
            else
            {
                UpperSlider.Value += step;
                LowerSlider.Value += step;
            }
        }

        private void DecreaseRangeValue(double step)
        {
            // Mirror of IncreaseRangeValue; diff is Minimum minus the old lower value, so adding
            // it lowers the upper end by as much as the lower end fell.
            if (LowerSlider.Value - step <= Minimum)
            {
                var lastValue = LowerSlider.Value;
                LowerSlider.Value = Minimum;
                var diff = Minimum - lastValue;
                UpperSlider.Value += diff;
            }
            else
            {
                LowerSlider.Value -= step;
                UpperSlider.Value -= step;
            }
        }

        private void RepeatButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is RepeatButton)
            {
                // Locked so the two separate slider moves are not corrected against each other,
                // and one RefreshValues runs after unlocking. The step is the current span, so
                // each click moves the window by its own width.
                refreshIsLocked = true;
                var ValueRange = UpperSlider.Value - LowerSlider.Value;
                RepeatButton button = sender as RepeatButton;

                // A Tag of "increase" raises the range; any other Tag lowers it.
                if ("increase".Equals(button.Tag))
                {
                    IncreaseRangeValue(ValueRange);
                }
                else
                {
                    DecreaseRangeValue(ValueRange);
                }
                refreshIsLocked = false;
                RefreshValues();
            }
        }

        private void progressBorder_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Dividing an int by a uint is done in long arithmetic and truncates: 240 gives 2, 60
            // gives 0 (no move) and −120 gives −1. A positive wheel delta lowers the range by
            // whole value units, and a negative one raises it.
            var step = e.Delta / defaultDelta;
            if (step >= 0)
            {
                DecreaseRangeValue(step);
            }
            else
            {
                IncreaseRangeValue(-step);
            }
        }
        #endregion

    }
}

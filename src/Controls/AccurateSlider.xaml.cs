/*
 * Combines a range slider and a fine slider into one value picker: the range slider picks a window
 * inside Minimum..Maximum, and the fine slider picks Value inside that window. LowerValue and
 * UpperValue clamp the bounds given to them and push them into the fine slider's limits.
 * LocalPropertyChanged is shared by several dependency properties: it moves the window so that it
 * keeps holding Value, and it reruns the visibility check when the span changes. When Maximum
 * minus Minimum is below MinRangeAvailability, the range slider column collapses and the fine
 * slider covers the whole span. Fine slider events are subscribed on Loaded and re-raised from
 * this control with itself as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace UnifiedUI.Controls
{
    /// <summary>
    /// Représente un composant de sélection de gamme
    /// </summary>
    public partial class AccurateSlider : UserControl
    {
        #region membres

        /// <summary>
        /// Holds InnerMargin while the range slider is hidden, so it can be restored when the span
        /// grows again; null means nothing is saved.
        /// </summary>
        private GridLength? savedInnerMargin=null;
        /// <summary>
        /// Backing fields for LowerValue and UpperValue, written only through those setters, which
        /// also move the fine slider's limits.
        /// </summary>
        private double lowerValue = 0;
        private double upperValue = 0;        

#pragma warning disable 1591 // Ne pas avertir pour les balises de documentation manquantes
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;
        public event RoutedPropertyChangedEventHandler<string> FineSliderValueTextChanged;

        /// <summary>
        /// Both are registered as attached properties under the same names as the two events above,
        /// but the events are plain CLR events and are not stored in these properties.
        /// </summary>
        public static readonly DependencyProperty ValueChangedProperty = DependencyProperty.RegisterAttached("ValueChanged", typeof(RoutedPropertyChangedEventHandler<double>), typeof(AccurateSlider), null);
        public static readonly DependencyProperty FineSliderValueTextChangedProperty = DependencyProperty.RegisterAttached("FineSliderValueTextChanged", typeof(RoutedPropertyChangedEventHandler<string>), typeof(AccurateSlider), null);
        /// <summary>
        /// Default N2 is the standard numeric format with two decimals, so 3.14159 would read 3.14.
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register("StringFormat", typeof(string), typeof(AccurateSlider), new PropertyMetadata("N2"));
        /// <summary>
        /// Value binds two-way by default, so a bound source receives what the control writes back;
        /// every change runs LocalPropertyChanged, which moves the range window around the new
        /// value.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(AccurateSlider), new FrameworkPropertyMetadata(0.0d, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(LocalPropertyChanged)));
        public static readonly DependencyProperty IsTextOverwrittenProperty = DependencyProperty.Register("IsTextOverwritten", typeof(bool), typeof(AccurateSlider), new PropertyMetadata(false));
        public static readonly DependencyProperty InnerMarginProperty = DependencyProperty.Register("InnerMargin", typeof(GridLength), typeof(AccurateSlider), new PropertyMetadata(new GridLength(1,GridUnitType.Star)));
        public static readonly DependencyProperty FineSliderSnapToTickEnabledProperty = DependencyProperty.Register("FineSliderSnapToTickEnabled", typeof(bool), typeof(AccurateSlider), new PropertyMetadata(false));
        public static readonly DependencyProperty RangeTickBarNumberingOffsetRevertedProperty = DependencyProperty.Register("RangeTickBarNumberingOffsetReverted", typeof(bool), typeof(AccurateSlider), new PropertyMetadata(true));
        /// <summary>
        /// MinRangeAvailability, Minimum and Maximum rerun RefreshMinRangeAvailability on change.
        /// MinRange and MaxRange use the same callback but match none of its branches, so changing
        /// them moves nothing at once. The default of 0 keeps the range slider visible whenever
        /// Maximum is not below Minimum.
        /// </summary>
        public static readonly DependencyProperty MinRangeAvailabilityProperty = DependencyProperty.Register("MinRangeAvailability", typeof(double), typeof(AccurateSlider), new UIPropertyMetadata(0.0,new PropertyChangedCallback(LocalPropertyChanged)));        
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(AccurateSlider), new UIPropertyMetadata(0.0, new PropertyChangedCallback(LocalPropertyChanged)));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(AccurateSlider), new UIPropertyMetadata(100.0, new PropertyChangedCallback(LocalPropertyChanged)));
        public static readonly DependencyProperty MinRangeProperty = DependencyProperty.Register("MinRange", typeof(double), typeof(AccurateSlider), new UIPropertyMetadata(10.0,new PropertyChangedCallback(LocalPropertyChanged)));
        public static readonly DependencyProperty MaxRangeProperty = DependencyProperty.Register("MaxRange", typeof(double), typeof(AccurateSlider), new UIPropertyMetadata(50.0, new PropertyChangedCallback(LocalPropertyChanged)));
        public static readonly DependencyProperty FineTickBarOffsetRevertedProperty =  DependencyProperty.Register("FineTickBarOffsetReverted", typeof(bool), typeof(AccurateSlider), new PropertyMetadata(true));
        public static readonly DependencyProperty RangeTickBarFrequencyProperty= DependencyProperty.Register("RangeTickBarFrequency", typeof(double), typeof(AccurateSlider), new PropertyMetadata(50.0));
        public static readonly DependencyProperty FineUpTickBarFrequencyProperty = DependencyProperty.Register("FineUpTickBarFrequency", typeof(double), typeof(AccurateSlider), new PropertyMetadata(5.0));
        public static readonly DependencyProperty FineDownTickBarFrequencyProperty = DependencyProperty.Register("FineDownTickBarFrequency", typeof(double), typeof(AccurateSlider), new PropertyMetadata(5.0));
        public static readonly DependencyProperty TopNumberedFineSliderTickVisibilityProperty = DependencyProperty.Register("TopNumberedFineSliderTickVisibility", typeof(System.Windows.Visibility), typeof(AccurateSlider), new PropertyMetadata(System.Windows.Visibility.Visible));
        public static readonly DependencyProperty BottomNumberedFineSliderTickVisibilityProperty = DependencyProperty.Register("BottomNumberedFineSliderTickVisibility", typeof(System.Windows.Visibility), typeof(AccurateSlider), new PropertyMetadata(System.Windows.Visibility.Visible));
        public static readonly DependencyProperty TopNumberedRangeSliderTickVisibilityProperty = DependencyProperty.Register("TopNumberedRangeSliderTickVisibility", typeof(System.Windows.Visibility), typeof(AccurateSlider), new PropertyMetadata(System.Windows.Visibility.Visible));
#pragma warning restore 1591
        #endregion membres

        #region constructeurs
        ///<summary>
        ///Constructeur
        ///</summary>
        public AccurateSlider()
        {
            // Creates the named parts RangeSlider, FineSlider and RangeSliderColumn, which every
            // handler and the property callback use.
            InitializeComponent();

            // The layout check and the fine slider subscriptions wait for Loaded.
            this.Loaded += new RoutedEventHandler(AccurateSlider_Loaded);
        }

        #endregion constructeur

        #region accesseurs
        /// <summary>
        /// Le format de chaîne spécifiant comment vizualiser la valeur du slider
        /// </summary>
        public string StringFormat
        {
            get{return (string)GetValue(StringFormatProperty);}
            set{SetValue(StringFormatProperty,value);}
        }
        /// <summary>
        /// La valeur selectionnée par le slider
        /// </summary>
        public double Value
        {
            get 
            {
                // The stored value may lie outside Minimum..Maximum, for example after those
                // change; the getter clamps on read, so with Minimum 0 and Maximum 100 a stored
                // 120 reads as 100 while GetValue still holds 120.
                double _value = (double)GetValue(ValueProperty);
                if (_value > Maximum)
                    return Maximum;
                if (_value < Minimum)
                    return Minimum;
                return _value;
            }
            set 
            {
                SetValue(ValueProperty,value);
            }
        }
        /// <summary>
        /// Indique si la valeur au niveau fine slider est forçée à remplacé par le premier caractère entré par l'utilisateur
        /// </summary>
        public bool IsTextOverwritten
        {
            get { return (bool)GetValue(IsTextOverwrittenProperty); }
            set { SetValue(IsTextOverwrittenProperty, value); }
        }
        /// <summary>
        /// La valeur de l'espace en intérieur des sliders
        /// </summary>
        public GridLength InnerMargin
        {
            get { return (GridLength)GetValue(InnerMarginProperty); }
            set { SetValue(InnerMarginProperty, value); }
        }
        /// <summary>
        /// Indique si le fine-slider arrête ses tiks si la valeur est proche de ses bordures
        /// </summary>
        public bool FineSliderSnapToTickEnabled
        {
            get { return (bool)GetValue(FineSliderSnapToTickEnabledProperty); }
            set { SetValue(FineSliderSnapToTickEnabledProperty, value); }
        }
        /// <summary>
        /// Indique si l'affichage des nombres sur les tics du range-slider est décalé pour éviter de chevaucher les nombres adjacents au range-slider
        /// </summary>
        public bool RangeTickBarNumberingOffsetReverted
        {
            get { return (bool)GetValue(RangeTickBarNumberingOffsetRevertedProperty); }
            set { SetValue(RangeTickBarNumberingOffsetRevertedProperty,value); }
        }
        /// <summary>
        /// L'ecart minimum entre le maximum et le minimun necessaire à afficher les range-slider
        /// </summary>
        public double MinRangeAvailability
        {
            get{return (double)GetValue(MinRangeAvailabilityProperty);}
            set{SetValue(MinRangeAvailabilityProperty,value);}
        }
        /// <summary>
        /// Le minimum du AccurateSlider
        /// </summary>
        public double Minimum
        {
            get
            {
                return (double)GetValue(MinimumProperty);
            }
            set
            {
                SetValue(MinimumProperty, value);
            }
        }
        /// <summary>
        /// Le maximum du AccurateSlider
        /// </summary>
        public double Maximum
        {
            get 
            {
                return (double)GetValue(MaximumProperty);
            }
            set 
            {
                SetValue(MaximumProperty,value);
            }
        }
        /// <summary>
        /// La range minimum
        /// </summary>  
        public double MinRange
        {
            get{return (double)GetValue(MinRangeProperty);}
            set{SetValue(MinRangeProperty,value);}
        }
        /// <summary>
        /// La range maximum
        /// </summary>        
        public double MaxRange
        {
            get{return (double)GetValue(MaxRangeProperty);}
            set{SetValue(MaxRangeProperty, value);}
        }
        /// <summary>
        /// Indique si les tics du FineSlider sont decalés par rapport à leurs valeurs
        /// </summary>
        public bool FineTickBarOffsetReverted
        {
            get { return (bool)GetValue(FineTickBarOffsetRevertedProperty); }
            set { SetValue(FineTickBarOffsetRevertedProperty, value); }
        }
        /// <summary>
        /// La frequence des tics du RangeSlider
        /// </summary>
        public double RangeTickBarFrequency
        {
            get { return (double)GetValue(RangeTickBarFrequencyProperty); }
            set { SetValue(RangeTickBarFrequencyProperty, value); }
        }
        /// <summary>
        /// La frequence des tics du FineSlider, lors de l'incrementation
        /// </summary>
        public double FineUpTickBarFrequency
        {
            get { return (double)GetValue(FineUpTickBarFrequencyProperty); }
            set { SetValue(FineUpTickBarFrequencyProperty, value); }
        }
        /// <summary>
        /// La frequence des tics du FineSlider, lors de la decrementation
        /// </summary>
        public double FineDownTickBarFrequency
        {
            get { return (double)GetValue(FineDownTickBarFrequencyProperty); }
            set { SetValue(FineDownTickBarFrequencyProperty, value); }        
        }
        /// <summary>
        /// Indique la visibilité des tics du FineSlider situees en haut, et appartenant aux tics du RangeSlider.
        /// </summary>
        public System.Windows.Visibility TopNumberedFineSliderTickVisibility
        {
            get { return (System.Windows.Visibility)GetValue(TopNumberedFineSliderTickVisibilityProperty); }
            set { SetValue(TopNumberedFineSliderTickVisibilityProperty, value); }
        }
        /// <summary>
        /// Indique la visibilité des tics du FineSlider situees en bas, et appartenant aux tics du RangeSlider.
        /// </summary>
        public System.Windows.Visibility BottomNumberedFineSliderTickVisibility
        {
            get { return (System.Windows.Visibility)GetValue(BottomNumberedFineSliderTickVisibilityProperty); }
            set { SetValue(BottomNumberedFineSliderTickVisibilityProperty, value); }
        }
        /// <summary>
        /// Indique la visibilité des tics du RangeSlider situees en haut
        /// </summary>
        public System.Windows.Visibility TopNumberedRangeSliderTickVisibility
        {
            get { return (System.Windows.Visibility)GetValue(TopNumberedRangeSliderTickVisibilityProperty); }
            set { SetValue(TopNumberedRangeSliderTickVisibilityProperty, value); }
        }
        /// <summary>
        /// Le range slider du composant
        /// </summary>
        public RangeSlider InternalRangeSlider { get { return RangeSlider; } }
        /// <summary>
        /// Le fine slider du composant
        /// </summary>
        public FineSlider InternalFineSlider { get { return FineSlider; } }
        /// <summary>
        /// La range minimum
        /// </summary>
        public double LowerValue
        {
            get { return lowerValue; }
            set
            {
                // The comparison uses the unclamped value: with Minimum 10, setting 5 stores 10
                // and moves FineSlider.Minimum to 10, and setting 5 again repeats the same write.
                if(lowerValue!=value)
                {
                    lowerValue = value < Minimum ? Minimum : value;
                    FineSlider.Minimum = lowerValue;
                }
            }
        }
        /// <summary>
        /// La range maximum
        /// </summary> 
        public double UpperValue
        {
            get { return upperValue; }
            set
            {
                if (upperValue != value)
                {
                    // Clamps only against Maximum: with Maximum 100, setting 130 stores 100 and
                    // sets FineSlider.Maximum to 100.
                    upperValue =value > Maximum ? Maximum : value;
                    FineSlider.Maximum=upperValue;
                }
            }
        }

        #endregion accesseurs

        #region methodes

        /// <summary>
        /// Met à jour l'affichage du range-slider en fonction de MinRangeAvailability, Minimum et Maximum
        /// </summary>
        private void RefreshMinRangeAvailability()
        {
            // When Maximum is below Minimum neither branch runs, so the column width, InnerMargin
            // and the saved margin stay as they were.
            if (Maximum >= Minimum)
            {
                // Example: Minimum 0, Maximum 5 and MinRangeAvailability 10 give a span of 5,
                // below 10, so the range slider hides; with Maximum 50 the span of 50 shows it
                // again.
                if (Maximum-Minimum < MinRangeAvailability)
                {
                    RangeSliderColumn.Width = new GridLength(0);
                    // Saved only once, so a second call while hidden does not replace the real
                    // margin with the 0 set just below.
                    if (savedInnerMargin == null)
                        savedInnerMargin = InnerMargin;
                    InnerMargin = new GridLength(0);

                    // With no range slider to choose a window, the fine slider's limits become the
                    // whole span.
                    FineSlider.Maximum = Maximum;
                    FineSlider.Minimum = Minimum;                    
                }
                else
                {
                    // Restores the margin saved when hiding; if nothing was saved, InnerMargin is
                    // left alone.
                    if(savedInnerMargin!=null)
                        InnerMargin=savedInnerMargin.Value;
                    savedInnerMargin = null;
                    RangeSliderColumn.Width = new GridLength(1, GridUnitType.Auto);
                }
            }
        }

        private void AccurateSlider_Loaded(object sender, EventArgs e)
        {
            
            // Default property values do not run the change callback, so this call applies the
            // check to a control whose Minimum, Maximum and MinRangeAvailability were never set.
            RefreshMinRangeAvailability();
            // Removed first, so a control loaded again handles each request and change once.
            FineSlider.OnThumbValueRequest -= FineSlider_OnThumbValueRequest;
            FineSlider.OnThumbValueRequest += new FineSlider.ThumbValueRequestEventHandler(FineSlider_OnThumbValueRequest);
            FineSlider.ValueTextChanged -= this.FineSlider_ValueTextChanged;
            FineSlider.ValueTextChanged += this.FineSlider_ValueTextChanged;
        }


        /// <summary>
        /// Handles a fine slider request for a value outside LowerValue..UpperValue; a value inside
        /// changes nothing. The range slider's bound on that side moves to the value, clamped at
        /// Minimum or Maximum. The opposite bound is placed size away from this control's
        /// LowerValue or UpperValue. Setting Value first also runs LocalPropertyChanged, which
        /// repositions the window and the fine slider itself.
        /// </summary>
        private void FineSlider_OnThumbValueRequest(object sender, double value)
        {
            // Width of the window before it moves; for example, 40..60 gives 20.
            var size = RangeSlider.UpperValue - RangeSlider.LowerValue;
            if (value < LowerValue)
            {
                Value = value;
                RangeSlider.LowerValue = Math.Max(value,Minimum);
                RangeSlider.UpperValue = LowerValue + size;
            }
            else
                if (value > UpperValue)
                {
                    Value = value;
                    RangeSlider.UpperValue = Math.Min(value, Maximum);
                    RangeSlider.LowerValue = UpperValue - size;
                }
        }

        /// <summary>
        /// Clamps the fine slider's new value into Minimum..Maximum, stores it in Value, and raises
        /// ValueChanged with the fine slider's old value and the clamped new one. For example, with
        /// Maximum 100 a new value of 105 is stored and reported as 100. Because Value's getter is
        /// clamped, an unchanged in-range value raises nothing.
        /// </summary>
        private void FineSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Value != e.NewValue)
            {
                var value = e.NewValue < Minimum ? Minimum : (e.NewValue > Maximum ? Maximum : e.NewValue);
                Value = value;
                if (ValueChanged != null)
                    ValueChanged(this, new System.Windows.RoutedPropertyChangedEventArgs<double>(e.OldValue, value));
            }
        }

        /// <summary>
        /// Re-raises the fine slider's text change with this control as sender and the same event
        /// arguments.
        /// </summary>
        private void FineSlider_ValueTextChanged(object sender, RoutedPropertyChangedEventArgs<string> e)
        {
            if (FineSliderValueTextChanged != null)
                FineSliderValueTextChanged(this, e);
        }
        #endregion methodes

        #region static methodes

        /// <summary>
        /// Span properties rerun the visibility check, and a Value change moves the window and the
        /// fine slider so that they hold the new value. A Value change does nothing while the range
        /// slider's two bounds are equal, and the other properties registered with this callback do
        /// nothing.
        /// </summary>
        private static void LocalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AccurateSlider)
            {
                var c = d as AccurateSlider;
                if (e.Property == MinRangeAvailabilityProperty
                    || e.Property == MaximumProperty                
                    || e.Property == MinimumProperty)
                    c.RefreshMinRangeAvailability();
                else if (e.Property == ValueProperty && c.RangeSlider.UpperValue!=c.RangeSlider.LowerValue)
                {
                    // Clamps the raw new value, since e.NewValue does not pass through the Value
                    // getter.
                    var newValue =((double)e.NewValue) < c.Minimum ? c.Minimum : ((double)e.NewValue > c.Maximum ? c.Maximum : (double)e.NewValue);

                    var size = c.RangeSlider.UpperValue - c.RangeSlider.LowerValue;
                    // The second test catches a fine slider collapsed to a single point other than
                    // the new value; that case is handled like a value below the window,
                    // restarting the window at the new value.
                    if (newValue < c.LowerValue || ((c.FineSlider.Maximum == c.FineSlider.Minimum) && c.FineSlider.Maximum != newValue))
                    {
                        // The window starts at the value, is at least MinRange wide and is capped
                        // at Maximum. With Minimum 0, Maximum 100 and MinRange 10, window 40..45
                        // and value 20 give 20..30, while value 95 gives 95..100.
                        size = size < c.MinRange ? c.MinRange : size;
                        var uV = (newValue + size) > c.Maximum ? c.Maximum : newValue + size;
                        // While the user drags the range slider its bounds are left to the drag,
                        // but the fine slider's limits still follow.
                        if(!c.RangeSlider.IsSliding)
                        {                            
                            c.RangeSlider.LowerValue = newValue;
                            c.RangeSlider.UpperValue = uV;
                        }
                        c.FineSlider.Minimum = newValue;
                        c.FineSlider.Maximum = uV;
                    }
                    else if (newValue > c.UpperValue)
                    {
                        // Keeps the current width with no MinRange floor, stopping at Minimum;
                        // window 40..60 and value 80 give 60..80.
                        var lV = (newValue - size) < c.Minimum ? c.Minimum : (newValue - size);
                        if (!c.RangeSlider.IsSliding)
                        {                             
                            c.RangeSlider.UpperValue = newValue;
                            c.RangeSlider.LowerValue = lV;                           
                        }
                        c.FineSlider.Maximum = newValue;
                        c.FineSlider.Minimum = lV;
                    }

                    // Runs after the limits have moved, so the new value falls within them; a
                    // value already inside the window only reaches this line.
                    c.FineSlider.Value = newValue;
                }
            }
        }
        #endregion static methodes
    }
}

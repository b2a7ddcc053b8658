/*
 * Lays out its items in a StackPanel, puts separator lines between them and gives the buttons its
 * own margin and styles. The constructor builds the items panel with Orientation and the two
 * content alignments bound to this control, and every size change reruns OnApplyTemplate. That
 * pass first hides unsupported items, then inserts Separator items between visible ones, and then
 * sets the content alignment from Orientation. Last, it turns visible separators to match the
 * orientation and gives visible buttons a margin and a style found by resource key.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace UnifiedUI.Controls
{
    /// <summary>
    /// Représente un panel de boutons où les boutons sont séparés par une ligne de séparation qui finit par couper tout le panel
    /// </summary>
    public class ButtonGroupPanel : System.Windows.Controls.ItemsControl
    {
        #region members
        /// <summary>
        /// La marge des boutons
        /// </summary>
        Thickness buttonMargin = new Thickness(2);
        /// <summary>
        /// La marge des séparateurs verticaux
        /// </summary>
        Thickness verticalSeparatorMargin = new Thickness(4, 0, 4, 0);
        /// <summary>
        /// La marge des séparateurs horizontaux.
        /// </summary>
        Thickness horizontalSeparatorMargin = new Thickness(0, 4, 0, 4);

        #endregion members


        #region accessors

        /// <summary>
        /// L'orientation de ce control
        /// </summary>
        public Orientation Orientation
        {
            get
            {
                return (Orientation)this.GetValue(OrientationProperty);
            }
            set 
            {
                this.SetValue(OrientationProperty,value);
            }
        }
        #endregion accessors

        #region methods

        /// <summary>
        /// Appelé lors du changement de l'orientation du panel
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        
        #endregion methods

        #region dependancy property


#pragma warning disable 1591 // Ne pas avertir pour les balises de documentation manquantes
        /// <summary>
        /// Default is Vertical. The callback does nothing: the StackPanel follows through the
        /// binding built in the constructor, while content alignment and separator rotation are
        /// recomputed only when OnApplyTemplate runs again.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ButtonGroupPanel), new PropertyMetadata(Orientation.Vertical,OrientationChanged));
#pragma warning restore 1591
        #endregion dependancy property

        #region constructeur
        /// <summary>
        /// Constructeur par défaut du ButtonGroupPanel
        /// </summary>
        public ButtonGroupPanel()
        {
            this.SizeChanged += ButtonGroupPanel_SizeChanged;

            ItemsPanel = new ItemsPanelTemplate();
            FrameworkElementFactory vTree = new FrameworkElementFactory(typeof(StackPanel));
            // The value captured here is replaced by the binding that is set just after on the
            // same property.
            vTree.SetValue(StackPanel.OrientationProperty, Orientation);
            Binding binding = new Binding("Orientation");
            binding.Source = this; binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            vTree.SetBinding(StackPanel.OrientationProperty, binding);

            // The StackPanel's own alignment follows this control's content alignment, which
            // OnApplyTemplate sets from Orientation.
            binding = new Binding("HorizontalContentAlignment");
            binding.Source = this; binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            vTree.SetBinding(StackPanel.HorizontalAlignmentProperty, binding);


            binding = new Binding("VerticalContentAlignment");
            binding.Source = this; binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            vTree.SetBinding(StackPanel.VerticalAlignmentProperty, binding);

            ItemsPanel.VisualTree = vTree;
        }

        private void ButtonGroupPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each resize reruns the whole pass of hiding, separator insertion and styling, not
            // just layout.
            OnApplyTemplate();
        }
        #endregion constructeur

        #region override methods
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            foreach (var item in Items)
            {
                // CheckBox and RadioButton derive from ToggleButton, so they are tested first;
                // otherwise they would pass the ToggleButton test below and be styled as buttons.
                if(item is System.Windows.Controls.CheckBox || item is System.Windows.Controls.RadioButton)
                {
                    var o= item as FrameworkElement;
                    o.Visibility = Visibility.Collapsed ;
                    Trace.TraceWarning("'"+item.ToString() + "' is not supported. Only System.Windows.Controls.Button, System.Windows.Controls.Primitives.ToogleButton, System.Windows.Controls.Primitives.RepeatButton, UnifiedUI.Controls.ImageButton, UnifiedUI.Controls.ImageToggleButton and UnifiedUI.Controls.FlowToggleButton are supported types.");
                }
                else
                if (!(item is Separator) && !(item is ImageButton) && !(item is ImageToggleButton) && !(item is FlowToggleButton) && !(item is RepeatButton) && !(item is ToggleButton) && !(item is Button))
                { 
                    // Any other item that is not a Separator or one of the listed button types is
                    // collapsed and reported through Trace; it stays in Items.
                    var o= item as FrameworkElement;
                    o.Visibility = Visibility.Collapsed ;
                    Trace.TraceWarning("'"+item.ToString() + "' is not supported. Only System.Windows.Controls.Button, System.Windows.Controls.Primitives.ToogleButton, System.Windows.Controls.Primitives.RepeatButton, UnifiedUI.Controls.ImageButton, UnifiedUI.Controls.ImageToggleButton and UnifiedUI.Controls.FlowToggleButton are supported types.");
                }
            }

            // The loop walks backwards so that inserting at i does not shift the indices still to
            // be visited. A separator is added between two adjacent non-separators only when the
            // earlier one is visible and a visible item follows; existing separators prevent
            // duplicates when the pass reruns.
            bool visibleFollows = false;
            // Stops at 1 because each step looks at Items[i-1], and once set, the flag stays true
            // for the rest of the loop. Example: with A visible, B collapsed and C visible, at i=2
            // C sets the flag but B is hidden, so nothing is added. At i=1 A is visible, giving A,
            // Separator, B, C, which shows A, a line, then C. Inserting into Items needs items
            // added directly rather than through ItemsSource.
            for(int i= Items.Count-1;i>=1;i--)
            {
                if (!(Items[i] is Separator) && ((FrameworkElement)Items[i]).Visibility == Visibility.Visible)
                    visibleFollows = true;
                if(!(Items[i-1] is Separator) && !(Items[i] is Separator) && visibleFollows)
                {
                    if( ((FrameworkElement)Items[i-1]).Visibility==Visibility.Visible)
                        Items.Insert( i,new Separator());
                }
            }

            // Set after the separator pass and picked up by the StackPanel through the
            // constructor's bindings: horizontal centres items across and stretches them
            // vertically, and vertical does the reverse.
            var isH = Orientation == Orientation.Horizontal;

            if (isH)
            {
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch;
            }
            else
            {
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
                VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            }

            foreach (var item in Items)
            {
                // Hidden items, including those collapsed above, keep their previous margin and
                // style.
                if (((FrameworkElement)item).Visibility == Visibility.Visible)
                {
                    if (item is Separator)
                    {
                        var sep = item as Separator;
                        // FindResource throws when the key cannot be resolved from this control,
                        // so the palette brush and the style keys used below must be reachable
                        // from here.
                        sep.Background = (Brush)this.FindResource(UnifiedUI.Theme.Palettes.UnifiedUIBrushes.BackgroundSubLevel1Brush);
                        if (isH)
                        {
                            sep.Margin = horizontalSeparatorMargin;
                            sep.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                            sep.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                            // A Separator draws as a horizontal line, so in a horizontal row it is
                            // turned 90 degrees to stand between the buttons.
                            sep.LayoutTransform = new RotateTransform(90);
                            sep.SnapsToDevicePixels = true;
                            
                        }
                        else
                        {
                            sep.Margin = verticalSeparatorMargin;
                            sep.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                            sep.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                            // A rotation of 0 replaces any earlier 90-degree turn when the
                            // orientation has switched back to vertical.
                            sep.LayoutTransform = new RotateTransform(0);
                            sep.SnapsToDevicePixels = true;
                        }
                    }
                    else
                    {
                        // The first matching test decides the style, so an item that matches
                        // several tests gets the earlier one's style; FlowToggleButton gets only
                        // the margin and keeps its own style.
                        if (item is ImageButton)
                        {
                            ((FrameworkElement)item).Margin = buttonMargin;
                            ((FrameworkElement)item).Style = ((Style)this.FindResource("TransparentButtonStyle"));
                        }
                        else
                        if (item is ImageToggleButton)
                        {
                            ((FrameworkElement)item).Margin = buttonMargin;
                            ((FrameworkElement)item).Style = ((Style)this.FindResource("TransparentToggleButtonStyle"));
                        }
                        else
                        if (item is FlowToggleButton)
                        {
                            ((FrameworkElement)item).Margin = buttonMargin;
                        }
                        else
                        if (item is RepeatButton)
                        {
                            ((FrameworkElement)item).Margin = buttonMargin;
                            ((FrameworkElement)item).Style = ((Style)this.FindResource("TransparentRepeatButton"));
                        }
                        else
                        if (item is ToggleButton)
                        {
                            ((FrameworkElement)item).Margin = buttonMargin;
                            ((FrameworkElement)item).Style = ((Style)this.FindResource("TransparentToggleButtonStyle"));
                        }
                        else
                        if(item is Button)
                        {
                            ((FrameworkElement)item).Margin = buttonMargin;
                            ((FrameworkElement)item).Style = ((Style)this.FindResource("TransparentButtonStyle"));
                        }
                    }
                }
            }
        }
        #endregion override methods
    }
}

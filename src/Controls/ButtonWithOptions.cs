/*
 * Builds a split button whose main part raises this control's own bubbling Click and whose
 * drop-down part opens a context menu holding the control's Items. EnsureContextMenuIsValid
 * creates the menu the first time any of these is used: Items, a menu property or the drop-down.
 * Each placement property change is then forwarded to that menu. IsContextMenuOpen and the menu's
 * IsOpen are kept in step both ways: the property callback opens or closes the menu, and the
 * menu's Opened and Closed handlers write the property back. OnApplyTemplate wires the two
 * template buttons and mirrors their pressed and hover states into properties of this control.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

namespace UnifiedUI.Controls
{
    /// <summary>
    /// Children written inside the element in XAML go to Items, which is the context menu's own
    /// item list, so menu entries are declared as the control's content.
    /// </summary>
    [ContentProperty("Items")]
    [DefaultProperty("Items")]
    [TemplatePart(Name = "PART_DropDown", Type = typeof(ButtonWithOptions))]
    public class ButtonWithOptions : ContentControl, ICommandSource
    {
        #region Routed Event

        /// <summary>
        /// Assigned in the static constructor. Clicks on the MainButton template part are re-raised
        /// under this event, so handlers see them as coming from this control.
        /// </summary>
        public static RoutedEvent ClickEvent;

        #endregion



        /// <summary>
        /// Handlers attach to the routed event, so ancestors can also listen for it as it bubbles
        /// up.
        /// </summary>
        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        /// <summary>
        /// Reading Items creates the context menu if none exists yet, so adding children from XAML
        /// builds the menu on first access. Items added here are the menu's items.
        /// </summary>
        public ItemCollection Items
        {
            get
            {
                EnsureContextMenuIsValid();
                return ContextMenu.Items;
            }
        }



        #region Properties

        public static readonly DependencyProperty HorizontalOffsetProperty;
        public static readonly DependencyProperty IsContextMenuOpenProperty;
        public static readonly DependencyProperty PlacementProperty;
        public static readonly DependencyProperty PlacementRectangleProperty;
        public static readonly DependencyProperty VerticalOffsetProperty;
        public static readonly DependencyProperty IsDropDownButtonPressedProperty;
        public static readonly DependencyProperty IsDropDownButtonMouseOverProperty;
        public static readonly DependencyProperty IsMainButtonEnabledProperty;
        public static readonly DependencyProperty IsMainButtonPressedProperty;

        /// <summary>
        /// Writing it opens or closes the menu through OnIsContextMenuOpenChanged. The menu's
        /// Opened and Closed events write it back, so it also follows the user's own closing of the
        /// menu.
        /// </summary>
        public bool IsContextMenuOpen
        {
            get { return (bool)GetValue(IsContextMenuOpenProperty); }
            set { SetValue(IsContextMenuOpenProperty, value); }
        }

        /// <summary>
        /// Has only a getter. The value comes from a one-way binding to the drop-down part's
        /// IsPressed, set in OnApplyTemplate, and stays false when that part is absent.
        /// </summary>
        public bool IsDropDownButtonPressed => (bool)GetValue(IsDropDownButtonPressedProperty);

        /// <summary>
        /// Defaults to true. OnApplyTemplate binds the MainButton part's IsEnabled to it two-way,
        /// so it switches only the main half on or off.
        /// </summary>
        public bool IsMainButtonEnabled
        {
            get { return (bool)GetValue(IsMainButtonEnabledProperty); }
            set { SetValue(IsMainButtonEnabledProperty, value); }
        }

        public bool IsDropDownButtonMouseOver => (bool)GetValue(IsDropDownButtonMouseOverProperty);

        public bool IsMainButtonPressed => (bool)GetValue(IsMainButtonPressedProperty);

        /// <summary>
        /// Shares the ContextMenuService.Placement key through AddOwner and defaults to Bottom.
        /// OnPlacementChanged pushes each change to the menu.
        /// </summary>
        public System.Windows.Controls.Primitives.PlacementMode Placement
        {
            get { return (System.Windows.Controls.Primitives.PlacementMode)GetValue(PlacementProperty); }
            set { SetValue(PlacementProperty, value); }
        }

        public Rect PlacementRectangle
        {
            get { return (Rect)GetValue(PlacementRectangleProperty); }
            set { SetValue(PlacementRectangleProperty, value); }
        }

        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }

        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }

        #endregion

        /// <summary>
        /// Registers the routed event and every dependency property of the type; the static
        /// readonly fields get their values only here.
        /// </summary>
        static ButtonWithOptions()
        {
            var type = typeof(ButtonWithOptions);

            // add a click event that forwards the button click
            ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), type);

            CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ButtonWithOptions), new PropertyMetadata(null));
            CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ButtonWithOptions), new PropertyMetadata(null));
            CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(ButtonWithOptions), new PropertyMetadata(null));

            // Makes WPF look up the default style keyed by this type, whose template is expected
            // to hold the named parts read in OnApplyTemplate.
            DefaultStyleKeyProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(type));

            IsContextMenuOpenProperty = DependencyProperty.Register(
                "IsContextMenuOpen",
                typeof(bool),
                typeof(ButtonWithOptions),
                new FrameworkPropertyMetadata(false, OnIsContextMenuOpenChanged));

            // The four positioning properties reuse ContextMenuService's keys, so the same
            // property names work on this control. Each one gets a callback that copies new values
            // onto the context menu.
            PlacementProperty = ContextMenuService.PlacementProperty.AddOwner(
                typeof(ButtonWithOptions),
                new FrameworkPropertyMetadata(System.Windows.Controls.Primitives.PlacementMode.Bottom, OnPlacementChanged));
            PlacementRectangleProperty = ContextMenuService.PlacementRectangleProperty.AddOwner(
                typeof(ButtonWithOptions),
                new FrameworkPropertyMetadata(Rect.Empty, OnPlacementRectangleChanged));
            HorizontalOffsetProperty = ContextMenuService.HorizontalOffsetProperty.AddOwner(
                typeof(ButtonWithOptions),
                new FrameworkPropertyMetadata(0d, OnHorizontalOffsetChanged));
            VerticalOffsetProperty = ContextMenuService.VerticalOffsetProperty.AddOwner(
                typeof(ButtonWithOptions),
                new FrameworkPropertyMetadata(0d, OnVerticalOffsetChanged));

            IsDropDownButtonPressedProperty = DependencyProperty.Register(
                nameof(IsDropDownButtonPressed),
                typeof(bool),
                typeof(ButtonWithOptions),
                new PropertyMetadata(false));

            IsDropDownButtonMouseOverProperty = DependencyProperty.Register(
                nameof(IsDropDownButtonMouseOver),
                typeof(bool),
                typeof(ButtonWithOptions),
                new PropertyMetadata(false));

            IsMainButtonEnabledProperty = DependencyProperty.Register(
                nameof(IsMainButtonEnabled),
                typeof(bool),
                typeof(ButtonWithOptions),
                new PropertyMetadata(true));

            IsMainButtonPressedProperty = DependencyProperty.Register(
                nameof(IsMainButtonPressed),
                typeof(bool),
                typeof(ButtonWithOptions),
                new PropertyMetadata(false));
        }

        /// <summary>
        /// Sets the menu's IsOpen only when it differs from the new value, so the Opened and Closed
        /// handlers writing the property back do not loop. With no items the menu is left alone
        /// while the property keeps its new value. For example, setting true on an empty control
        /// leaves IsContextMenuOpen true and the menu closed.
        /// </summary>
        private static void OnIsContextMenuOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var buttonWithOptions = (ButtonWithOptions)d;

            buttonWithOptions.EnsureContextMenuIsValid();

            if (!buttonWithOptions.ContextMenu.HasItems)
                return;

            var newValue = (bool)e.NewValue;
            if (newValue == true && !buttonWithOptions.ContextMenu.IsOpen)
            {
                buttonWithOptions.ContextMenu.IsOpen = true;
            }
            else if (newValue == false && buttonWithOptions.ContextMenu.IsOpen)
            {
                buttonWithOptions.ContextMenu.IsOpen = false;
            }
        }

        /// <summary>
        /// This callback and the next three follow one pattern: skip objects that are not this
        /// control, create the menu if needed, then copy the new value onto it.
        /// </summary>
        private static void OnPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ButtonWithOptions buttonWithOptions))
                return;

            buttonWithOptions.EnsureContextMenuIsValid();

            buttonWithOptions.ContextMenu.Placement = (System.Windows.Controls.Primitives.PlacementMode)e.NewValue;
        }

        private static void OnPlacementRectangleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ButtonWithOptions buttonWithOptions))
                return;

            buttonWithOptions.EnsureContextMenuIsValid();

            buttonWithOptions.ContextMenu.PlacementRectangle = (Rect)e.NewValue;
        }

        private static void OnHorizontalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ButtonWithOptions buttonWithOptions))
                return;

            buttonWithOptions.EnsureContextMenuIsValid();

            buttonWithOptions.ContextMenu.HorizontalOffset = (double)e.NewValue;
        }

        private static void OnVerticalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ButtonWithOptions buttonWithOptions))
                return;

            buttonWithOptions.EnsureContextMenuIsValid();

            buttonWithOptions.ContextMenu.VerticalOffset = (double)e.NewValue;
        }

        /// <summary>
        /// Creates the context menu once, aimed at this control and using the current Placement; a
        /// ContextMenu that is already present is kept as it is. The Opened and Closed handlers
        /// keep IsContextMenuOpen matching what the user does, such as dismissing the menu by
        /// clicking elsewhere.
        /// </summary>
        private void EnsureContextMenuIsValid()
        {
            if (ContextMenu != null) return;
            ContextMenu = new ContextMenu
            {
                PlacementTarget = this,
                Placement = Placement
            };

            ContextMenu.Opened += (sender, routedEventArgs) => { IsContextMenuOpen = true; };
            ContextMenu.Closed += (sender, routedEventArgs) => { IsContextMenuOpen = false; };
        }

        // Pressing the segmented button (has proper 'toggle' behavior)
        private void OnDropdown()
        {
            EnsureContextMenuIsValid();

            // A drop-down click on an empty menu does nothing.
            if (!ContextMenu.HasItems)
                return;

            // Toggles from the tracked state: a click while the menu is open closes it, otherwise
            // the menu opens. The Opened or Closed handler then updates IsContextMenuOpen.
            ContextMenu.IsOpen = !IsContextMenuOpen;
        }

        #region Commanding

        /// <summary>
        /// Registered in the static constructor with null defaults to provide the ICommandSource
        /// members.
        /// </summary>
        public static readonly DependencyProperty CommandProperty;
        public static readonly DependencyProperty CommandParameterProperty;
        public static readonly DependencyProperty CommandTargetProperty;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        #endregion





        #region Forwarding events

        /// <summary>
        /// Marks the drop-down part's click handled so it stops bubbling past this control.
        /// </summary>
        private void Dropdown_Click(object sender, RoutedEventArgs e)
        {
            OnDropdown();
            e.Handled = true;
        }

        /// <summary>
        /// Re-raises the main button's click as this control's Click and keeps the original source.
        /// The incoming event is not marked handled, so the button's own Click keeps bubbling as
        /// well.
        /// </summary>
        private void ButtonWithOptions_Click(object sender, RoutedEventArgs e)
        {
            // forward the click event from button to split button
            RaiseEvent(new RoutedEventArgs(ClickEvent, e.OriginalSource));
        }

        #endregion

        /// <summary>
        /// Wires the template parts each time a template is applied. Either part may be missing or
        /// not a ButtonBase, in which case its wiring is skipped.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (Template.FindName("PART_DropDown", this) is ButtonBase dropDown)
            {
                // Reading Items here also creates the menu. The empty check runs only at template
                // time and hides the drop-down part when the menu has no entries then.
                if (Items.Count == 0)
                {
                    dropDown.Visibility = Visibility.Collapsed;
                }


                dropDown.Click += Dropdown_Click;

                // Mirrors the drop-down's pressed and hover states one-way into this control, so
                // the template or styles can react to them.
                var pressedBinding = new Binding("IsPressed");
                pressedBinding.Source = dropDown;
                pressedBinding.Mode = BindingMode.OneWay;
                SetBinding(IsDropDownButtonPressedProperty, pressedBinding);

                var mouseOverBinding = new Binding("IsMouseOver");
                mouseOverBinding.Source = dropDown;
                mouseOverBinding.Mode = BindingMode.OneWay;
                SetBinding(IsDropDownButtonMouseOverProperty, mouseOverBinding);
            }

            if(Template.FindName("MainButton", this) is ButtonBase mainButton)
            {
                // Two-way, so a change on either side, IsMainButtonEnabled or the button's
                // IsEnabled, reaches the other.
                var enabledBinding = new Binding("IsMainButtonEnabled");
                enabledBinding.Source = this;
                enabledBinding.Mode = BindingMode.TwoWay;
                mainButton.SetBinding(IsEnabledProperty, enabledBinding);

                // One-way mirror of the main button's IsPressed into IsMainButtonPressed.
                var pressedBinding = new Binding("IsPressed");
                pressedBinding.Source = mainButton;
                pressedBinding.Mode = BindingMode.OneWay;


                SetBinding(IsMainButtonPressedProperty, pressedBinding);

                mainButton.Click += ButtonWithOptions_Click;
            }
        }
    }
}

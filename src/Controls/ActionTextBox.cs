/*
 * Extends a text box with an image button, found in its template part named PART_Action, and with
 * a bubbling Click routed event. Pressing Return runs Command with CommandParameter when one is
 * set, and then raises Click. Clicking the button only raises Click, passing on the button's
 * original source. The button is looked up when the first template is applied, and its click
 * handler is detached on each unload and attached again on each load. Action holds a control
 * template and falls back to the action.browse resource on load.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UnifiedUI.Utils.Helpers;

namespace UnifiedUI.Controls
{
    public class ActionTextBox : TextBox, ICommandSource
    {
        /// <summary>
        /// Registered as bubbling, so handlers on any ancestor element also receive Click, whether
        /// it comes from the Return key or from the button.
        /// </summary>
        public static RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ActionTextBox));

        public static readonly DependencyProperty CommandProperty =
                            DependencyProperty.Register("Command", typeof(ICommand),
                            typeof(ActionTextBox), new PropertyMetadata(null));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object),
            typeof(ActionTextBox), new PropertyMetadata(null));

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public static readonly DependencyProperty CommandTargetProperty =
            DependencyProperty.Register("CommandTarget", typeof(IInputElement),
            typeof(ActionTextBox), new PropertyMetadata(null));

        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }


        /// <summary>
        /// Typed as a ControlTemplate. When it is still null at load, it is filled from the
        /// action.browse resource, and FindResource throws if no such resource is in scope.
        /// </summary>
        public static readonly DependencyProperty ActionProperty =
            DependencyProperty.Register("Action", typeof(ControlTemplate), 
                typeof(ActionTextBox), new PropertyMetadata(null));

        /// <summary>
        /// The icon in display format
        /// </summary>
        public ControlTemplate Action
        {
            get { return (ControlTemplate)GetValue(ActionProperty); }
            set { SetValue(ActionProperty, value); }
        }

        /// <summary>
        /// Another word which was shown when text is empty and textbox unfocused, like placeholder in HTML
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string),
                typeof(ActionTextBox), new PropertyMetadata(null));

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public event RoutedEventHandler Click {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        /// <summary>
        /// Only Loaded is hooked here. Unloaded is hooked once the template supplies the button,
        /// since before that there is no handler to detach.
        /// </summary>
        public ActionTextBox()
        {
            Loaded += ActionTextBox_Loaded;
        }

        private void ActioButton_Click(object sender, RoutedEventArgs e)
        {
            // Raises this control's Click in new args, so handlers see this control's event, not
            // the button's, and the button's own click finishes its route unchanged.
            RaiseEvent(new RoutedEventArgs(ActionTextBox.ClickEvent, e.OriginalSource));
        }

        private void ActionTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on each load but fills Action only when nothing was set, so a template given in
            // markup or code is kept.
            if (Action == null)
                Action = (ControlTemplate)FindResource("action.browse");
            // Unloaded released the button's click, so each load attaches it again, once.
            if (actioButton != null)
            {
                actioButton.Click -= ActioButton_Click;
                actioButton.Click += ActioButton_Click;
            }
        }

        private ImageButton actioButton;

        private void ActionTextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            if (actioButton != null)
                actioButton.Click -= ActioButton_Click;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Because of the null check, the lookup and both subscriptions happen with the first
            // template only. A later template keeps the button found first.
            if (actioButton == null)
            {
                actioButton = TreeHelper.FindChild<ImageButton>(this, "PART_Action");
                actioButton.Click += ActioButton_Click;
                // From here on, every unload detaches the button's click and the next load
                // attaches it again.
                Unloaded += ActionTextBox_Unloaded;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base text box handles the key first, then the command and Click follow.
            base.OnKeyDown(e);

            if (e.Key == Key.Return)
            {
                // Return runs the command before Click is raised, so Click handlers run after
                // whatever the command did.
                if (Command != null)
                {
                    Command.Execute(CommandParameter);
                }

                // Fire click event
                if (ActionTextBox.ClickEvent != null)
                {
                    // Built without a source, so RaiseEvent sets this control as the source,
                    // whereas the button path passes on the button's original source.
                    var newEvent = new RoutedEventArgs();
                    newEvent.RoutedEvent = ActionTextBox.ClickEvent;
                    RaiseEvent(newEvent);
                }
            }
        }
    }
}

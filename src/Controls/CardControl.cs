using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace UnifiedUI.Controls
{
    /// <summary>
    /// Templated card. The template is expected to provide PART_ContextMenuButton as an ImageButton
    /// and PART_ToolButtonsPanel as a ContentControl. If either is missing, the related feature is
    /// simply not shown. The styles TransparentSquareButtonStyle and
    /// TransparentSquareToggleButtonStyle must be resolvable, because FindResource throws when a
    /// key is not found.
    /// </summary>
    public class CardControl:ContentControl
    {
        /// <summary>
        /// The dependency properties
        /// </summary>
        public static readonly DependencyProperty HeaderBackgroundProperty = DependencyProperty.Register(nameof(HeaderBackground), typeof(Brush), typeof(CardControl), new PropertyMetadata(null));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(CardControl), new PropertyMetadata(null));
        public static readonly DependencyProperty SubTitleProperty = DependencyProperty.Register(nameof(SubTitle), typeof(string), typeof(CardControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(nameof(Image), typeof(ControlTemplate), typeof(CardControl), new PropertyMetadata(null));
        /// <summary>
        /// Any change of IsSelected, in either direction, runs SelectionChanged. That resets the
        /// styles of the quick-action buttons.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(CardControl), new PropertyMetadata(false, SelectionChanged));
        public static readonly DependencyProperty ActionMenuProperty = DependencyProperty.Register(nameof(ActionMenu), typeof(ContextMenu), typeof(CardControl), new PropertyMetadata(null));
        public static readonly DependencyProperty QuickActionsPanelProperty = DependencyProperty.Register(nameof(QuickActionsPanel), typeof(StackPanel), typeof(CardControl), new PropertyMetadata(null, QuickActionsPanelChanged));
        public static readonly DependencyProperty FooterProperty = DependencyProperty.Register(nameof(Footer), typeof(ContentControl), typeof(CardControl), new PropertyMetadata(null));
        public static readonly DependencyProperty VerticalFlowDirectionProperty = DependencyProperty.Register(nameof(VerticalFlowDirection), typeof(VerticalFlowDirectionEnum), typeof(CardControl), new PropertyMetadata(VerticalFlowDirectionEnum.TopToBottom));
        public static readonly DependencyProperty UpperCaseTitleProperty = DependencyProperty.Register(nameof(UpperCaseTitle), typeof(bool), typeof(CardControl), new PropertyMetadata(false));
        /// <summary>
        /// Internal controls and variables
        /// </summary>
        private Thickness QuickActionControlMargin = new Thickness(4, 0, 0, 2);
        /// <summary>
        /// Null until OnApplyTemplate finds the template part. It stays null if the template has no
        /// PART_ContextMenuButton of type ImageButton.
        /// </summary>
        private ImageButton InfoButton { get; set; }
        /// <summary>
        /// The card control properties
        /// </summary>
        public Brush HeaderBackground
        {
            get { return (Brush)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public string SubTitle
        {
            get { return (string)GetValue(SubTitleProperty); }
            set { SetValue(SubTitleProperty, value); }
        }
        public ControlTemplate Image
        {
            get { return (ControlTemplate)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
        public ContextMenu ActionMenu
        {
            get { return (ContextMenu)GetValue(ActionMenuProperty); }
            set { SetValue(ActionMenuProperty, value); }
        }
        public StackPanel QuickActionsPanel
        {
            get { return (StackPanel)GetValue(QuickActionsPanelProperty); }
            set { SetValue(QuickActionsPanelProperty, value); }
        }
        public ContentControl Footer
        {
            get { return (ContentControl)GetValue(FooterProperty); }
            set { SetValue(FooterProperty, value); }
        }
        public VerticalFlowDirectionEnum VerticalFlowDirection
        {
            get { return (VerticalFlowDirectionEnum)GetValue(VerticalFlowDirectionProperty); }
            set { SetValue(VerticalFlowDirectionProperty, value); }
        }
        public bool UpperCaseTitle
        {
            get { return (bool)GetValue(UpperCaseTitleProperty); }
            set { SetValue(UpperCaseTitleProperty, value); }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public CardControl()
        {
            // The info button is refreshed again on Loaded, after OnApplyTemplate has already done
            // it once.
            Loaded += CardControl_Loaded;
        }
        /// <summary>
        /// Event handler for the click event of the drop-down button. Opens the context menu.
        /// </summary>
        private void DropDown_Click(object sender, RoutedEventArgs e)
        {
            if (ActionMenu != null)
            {
                // Anchoring to the info button makes the menu open directly below it rather than
                // at the mouse position.
                ActionMenu.PlacementTarget = InfoButton;
                ActionMenu.Placement = PlacementMode.Bottom;

                ActionMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// A handler when the IsSelected property change, change the Quick buttons background to transparent. 
        /// </summary>
        private static void SelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Every ImageButton and ImageToggleButton gets the transparent style back. This also
            // replaces a custom style kept by passing transparencyMode false to
            // AddQuickAction*Button. Other children are left as they are.
            var sender = d as CardControl;
            if (sender.QuickActionsPanel != null)
            {
                foreach (var element in sender.QuickActionsPanel.Children)
                {
                    if (element is ImageButton button)
                        button.Style = sender.FindResource("TransparentSquareButtonStyle") as Style;
                    else if (element is ImageToggleButton toggle)
                        toggle.Style = sender.FindResource("TransparentSquareToggleButtonStyle") as Style;
                }
            }
        }

        /// <summary>
        /// A panel set after the template was applied, such as one that AddQuickAction* creates, is
        /// put into the template slot at once.
        /// </summary>
        private static void QuickActionsPanelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var card = (CardControl)d;
            if (card.Template?.FindName("PART_ToolButtonsPanel", card) is ContentControl toolsbutton)
                toolsbutton.Content = e.NewValue;
        }

        /// <summary>
        /// Event handler for the Loaded event of the CardControl. Performs initialization logic.
        /// </summary>
        private void CardControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateInfoButton();
        }

        /// <summary>
        /// Reads ActionMenu.Items, so ActionMenu must not be null. OnApplyTemplate guarantees this
        /// before its own call.
        /// </summary>
        private void UpdateInfoButton()
        {
            // If the InfoButton is not null, configure its properties
            if (InfoButton != null)
            {
                // Set the visibility of the InfoButton based on the presence of action menu items
                InfoButton.Visibility = ActionMenu.Items.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                // Attach event handler, once however often this runs
                InfoButton.Click -= DropDown_Click;
                InfoButton.Click += DropDown_Click;
            }
        }

        /// <summary>
        /// Finds and initializes the template parts of the CardControl.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Find the template parts in the control's template
            InfoButton = Template?.FindName("PART_ContextMenuButton", this) as ImageButton;
            // An empty menu is created so that AddMenuItem, RemoveActionMenuItem and
            // ClearActionMenu can use Items once the template has been applied. Before that,
            // ActionMenu is null unless a caller set it or AddMenuItem created it.
            if (ActionMenu == null)
            {
                ActionMenu = new ContextMenu();
            }
            UpdateInfoButton();

            // The quick-action panel is put into the template here. A panel assigned or created
            // later is put there by QuickActionsPanelChanged, and its children are set up here
            // when OnApplyTemplate runs again.
            var toolsbutton = Template?.FindName("PART_ToolButtonsPanel", this) as ContentControl;
            if (toolsbutton != null && QuickActionsPanel != null)
            {
                toolsbutton.Content = QuickActionsPanel;
                QuickActionsPanel.Orientation = Orientation.Horizontal;
                // RightToLeft stacks the children from the right edge, so the first child ends up
                // rightmost. Each child is set back to LeftToRight so that its own content is not
                // mirrored.
                QuickActionsPanel.FlowDirection = FlowDirection.RightToLeft;
                // Both button types are tested before the general ContentControl case. Any other
                // element is collapsed, not removed.
                foreach (var element in QuickActionsPanel.Children)
                {
                    if (element is ImageButton button)
                    {
                        // Modify the button
                        button.Text = "";
                        button.Style = FindResource("TransparentSquareButtonStyle") as Style;
                        // 4 units of space on the leading side and 2 at the bottom, the same for
                        // every quick action.
                        button.Margin = QuickActionControlMargin;
                        button.FlowDirection = FlowDirection.LeftToRight;
                    }
                    else if (element is ImageToggleButton toggle)
                    {
                        // Modify the button
                        toggle.Text = "";
                        toggle.Style = FindResource("TransparentSquareToggleButtonStyle") as Style;
                        toggle.Margin = QuickActionControlMargin;
                        toggle.FlowDirection = FlowDirection.LeftToRight;
                    }
                    else if (element is ContentControl content)
                    {
                        content.Margin = QuickActionControlMargin;
                        content.FlowDirection = FlowDirection.LeftToRight;
                    }
                    else
                        (element as FrameworkElement).Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// A method to add menu items to the panel.
        /// </summary>
        public void AddMenuItem(MenuItem item)
        {
            // Duplicates are ignored. Re-running OnApplyTemplate refreshes the info button
            // visibility and also reprocesses every quick-action child. Before the template is
            // applied, the menu is created here.
            if (ActionMenu == null)
                ActionMenu = new ContextMenu();
            if (!ActionMenu.Items.Contains(item))
            {
                ActionMenu.Items.Add(item);
                // Reapply the template to update the InfoButton visibility if needed
                OnApplyTemplate();
            }
        }

        /// <summary>
        /// A method to add tool buttons to the panel.
        /// </summary>
        public void AddQuickActionImage(ContentControl imageControl)
        {
            // This is the only spacing change made here. Style, size and text of the control are
            // left untouched.
            imageControl.Margin = QuickActionControlMargin;
            // Left to right, like the children set up in OnApplyTemplate, so it is not mirrored.
            imageControl.FlowDirection = FlowDirection.LeftToRight;
            // The panel is created lazily with the same orientation and flow as OnApplyTemplate
            // uses.
            if (QuickActionsPanel == null)
            {
                QuickActionsPanel = new StackPanel();
                QuickActionsPanel.Orientation = Orientation.Horizontal;
                QuickActionsPanel.FlowDirection = FlowDirection.RightToLeft;
            }
            QuickActionsPanel.Children.Add(imageControl);
        }
        /// <summary>
        /// A method to add action buttons to the panel.
        /// </summary>
        public void AddQuickActionButton(ImageButton imageButton, bool transparencyMode = true)
        {
            imageButton.Text = "";
            // Quick actions are forced to the small size and have their text cleared, leaving only
            // the icon.
            imageButton.Size = ButtonSizeEnum.Small;
            imageButton.Margin = QuickActionControlMargin;
            imageButton.FlowDirection = FlowDirection.LeftToRight;
            // With false, the caller's style is kept only until the next IsSelected change or
            // OnApplyTemplate, both of which apply the transparent style.
            if (transparencyMode)
            {
                imageButton.Style = FindResource("TransparentSquareButtonStyle") as Style;
            }
            if (QuickActionsPanel == null)
            {
                QuickActionsPanel = new StackPanel();
                QuickActionsPanel.Orientation = Orientation.Horizontal;
                QuickActionsPanel.FlowDirection = FlowDirection.RightToLeft;
            }
            QuickActionsPanel.Children.Add(imageButton);
        }
        /// <summary>
        /// A method to add action toggle buttons to the panel.
        /// </summary>
        public void AddQuickActionToggleButton(ImageToggleButton imageToggleButton, bool transparencyMode = true)
        {
            imageToggleButton.Text = "";
            imageToggleButton.Size = ButtonSizeEnum.Small;
            imageToggleButton.Margin = QuickActionControlMargin;
            imageToggleButton.FlowDirection = FlowDirection.LeftToRight;
            if (transparencyMode)
            {
                imageToggleButton.Style = FindResource("TransparentSquareToggleButtonStyle") as Style;
            }
            if (QuickActionsPanel == null)
            {
                QuickActionsPanel = new StackPanel();
                QuickActionsPanel.Orientation = Orientation.Horizontal;
                QuickActionsPanel.FlowDirection = FlowDirection.RightToLeft;
            }
            QuickActionsPanel.Children.Add(imageToggleButton);
        }

        /// <summary>
        /// A method to remove the provided menu item from the panel and returns true if successful.
        /// </summary>
        public bool RemoveActionMenuItem(MenuItem item)
        {
            // Returns false when the item is absent, or when there is no menu yet.
            if (ActionMenu == null || !ActionMenu.Items.Contains(item))
                return false;
            // Any exception yields false instead of propagating. Items.Remove throws, for example,
            // while the menu is populated through ItemsSource.
            try
            {
                ActionMenu.Items.Remove(item);
                // Reapply the template to update the InfoButton visibility if needed
                OnApplyTemplate();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// A method to remove the provided quick action item from the panel and returns true if successful.
        /// </summary>
        public bool RemoveQuickActionImage(ContentControl imageControl)
        {
            // With no QuickActionsPanel there is nothing to remove. The same holds for the other
            // quick-action remove methods and for ClearQuickActionsPanel.
            if (QuickActionsPanel == null || !QuickActionsPanel.Children.Contains(imageControl))
                return false;
            try
            {
                QuickActionsPanel.Children.Remove(imageControl);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// A method to remove the provided quick action item from the panel and returns true if successful.
        /// </summary>
        public bool RemoveQuickActionButton(ImageButton imageButton)
        {
            if (QuickActionsPanel == null || !QuickActionsPanel.Children.Contains(imageButton))
                return false;
            try
            {
                QuickActionsPanel.Children.Remove(imageButton);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// A method to remove the provided quick action item from the panel and returns true if successful.
        /// </summary>
        public bool RemoveQuickActionToggleButton(ImageToggleButton imageToggleButton)
        {
            if (QuickActionsPanel == null || !QuickActionsPanel.Children.Contains(imageToggleButton))
                return false;
            try
            {
                QuickActionsPanel.Children.Remove(imageToggleButton);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// A method to clear all items in the action menu.
        /// </summary>
        public void ClearActionMenu()
        {
            ActionMenu?.Items.Clear();
            // Re-applying the template hides the info button now that the menu is empty.
            OnApplyTemplate();
        }
        /// <summary>
        /// A method to clear all items in the quick actions panel.
        /// </summary>
        public void ClearQuickActionsPanel()
        {
            // The now empty panel stays in the template slot. Later additions reuse it.
            QuickActionsPanel?.Children.Clear();
        }
    }
}

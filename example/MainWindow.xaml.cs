/*
 * Example window with one click handler that asks a yes/no question in a UUIMessageBox owned by
 * this window.
 */
using System.Windows;
using UnifiedUI.Controls;

namespace UnifiedUI.Example
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void ShowMessage_Click(object sender, RoutedEventArgs e)
        {
            var result = UUIMessageBox.Show(this, "Save the changes?", "UnifiedUI", MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Whatever the box returned is turned into text and shown in the title bar.
            Title = "Answer: " + result;
        }
    }
}

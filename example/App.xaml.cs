using System.Windows;
using UnifiedUI.Theme;

namespace UnifiedUI.Example
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Merges the DarkYellow palette, its constants and fonts, then the base style.
            UnifiedUIStyle.LoadStyle(this);
        }
    }
}

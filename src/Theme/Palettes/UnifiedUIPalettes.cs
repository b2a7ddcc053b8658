using System.ComponentModel;

namespace UnifiedUI.Theme.Palettes
{
    /// <summary>
    /// The palettes that UnifiedUIStyle.LoadStyle can load. Each description is the pack path of
    /// the palette file; its constants and fonts files are named alike.
    /// </summary>
    public enum UnifiedUIPalettes
    {
        [Description("/UnifiedUI.Theme;component/Theme/DarkYellowPalette.xaml")]
        DarkYellowPalette
    }
}

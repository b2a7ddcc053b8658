using System;
using System.Linq;
using System.Reflection;
using UnifiedUI.Theme.Palettes;
using UnifiedUI.Utils;
using Xunit;

namespace UnifiedUI.Tests
{
    public class ThemeTests
    {
        private static readonly string[] paletteFiles = { "Palette", "Constants", "Fonts" };

        [Fact]
        public void EveryPaletteHasItsPaletteConstantsAndFontsPagesCompiled()
        {
            var compiled = Library.CompiledPages();
            foreach (UnifiedUIPalettes palette in Enum.GetValues(typeof(UnifiedUIPalettes)))
            {
                foreach (var file in paletteFiles)
                {
                    // The same replacement as UnifiedUIStyle.GetConstantsByTheme and GetFontsByTheme.
                    var path = Library.ComponentPath(palette.GetDescription().Replace("Palette", file));
                    Assert.Contains(Library.BamlName(path), compiled);
                }
            }
        }

        [Fact]
        public void EveryPaletteDefinesEveryBrushAndColourKey()
        {
            foreach (UnifiedUIPalettes palette in Enum.GetValues(typeof(UnifiedUIPalettes)))
            {
                var xaml = Library.Xaml(Library.ComponentPath(palette.GetDescription())).Root;
                var brushes = xaml.Elements(Library.Wpf + "SolidColorBrush").Select(Library.Key).ToList();
                var colors = xaml.Elements(Library.Wpf + "Color").Select(Library.Key).ToList();

                foreach (var key in KeysOf(typeof(UnifiedUIBrushes)))
                {
                    Assert.Contains(key, brushes);
                }
                foreach (var key in KeysOf(typeof(UnifiedUIColors)))
                {
                    Assert.Contains(key, colors);
                }
            }
        }

        private static string[] KeysOf(Type keys)
            => keys.GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (string)f.GetValue(null)).ToArray();
    }
}

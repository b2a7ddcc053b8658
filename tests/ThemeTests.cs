/*
 * Checks every UnifiedUIPalettes value against the theme's sources and compiled pages. Each
 * palette needs compiled palette, constants and fonts pages, and must define every key that
 * UnifiedUIBrushes and UnifiedUIColors list. Together with the styles, it must also define every
 * resource key the styles refer to. The companion files' paths come from the palette's description
 * by swapping "Palette" for the file kind.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnifiedUI.Theme.Palettes;
using UnifiedUI.Utils;
using Xunit;

namespace UnifiedUI.Tests
{
    public class ThemeTests
    {
        /// <summary>
        /// Replacing "Palette" in "/UnifiedUI.Theme;component/Theme/DarkYellowPalette.xaml" with
        /// "Constants" gives ".../DarkYellowConstants.xaml". Replace swaps every occurrence of the
        /// word in the path.
        /// </summary>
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
                // Only top-level SolidColorBrush and Color elements count, so a brush key must be
                // defined as a brush and a colour key as a colour.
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

        /// <summary>
        /// A DynamicResource with a misspelt key fails silently at run time, so every key that the
        /// base style and the theme dictionary refer to must be defined by the palette's files or
        /// by the styles themselves; and the constants hold only what the styles use.
        /// </summary>
        [Fact]
        public void EveryKeyTheStylesReferToIsDefinedAndEveryConstantIsUsed()
        {
            var styles = new[] { "Style.xaml", "Themes/Generic.xaml" }.Select(Library.Xaml).ToList();
            // Collects every key used as "{DynamicResource X}" or "{StaticResource X}" in both
            // files. A reference whose key holds braces or spaces, such as "{StaticResource
            // {x:Type Button}}", is not matched.
            var used = styles
                .SelectMany(xaml => Regex.Matches(xaml.ToString(), @"\{(?:Dynamic|Static)Resource ([^{}\s]+)\}"))
                .Select(match => match.Groups[1].Value)
                // Looked up by FineSlider and RangeSlider for their tick labels.
                .Concat(new[] { "SmallFontSize", "BaseFontFamily" })
                .ToHashSet();

            foreach (UnifiedUIPalettes palette in Enum.GetValues(typeof(UnifiedUIPalettes)))
            {
                var files = paletteFiles.ToDictionary(file => file,
                    file => Library.Xaml(Library.ComponentPath(palette.GetDescription().Replace("Palette", file))));
                // A key counts as defined if it appears at any depth in the palette's three files
                // or in the styles.
                var defined = files.Values.Concat(styles)
                    .SelectMany(xaml => xaml.Descendants().Select(Library.Key))
                    .ToHashSet();

                foreach (var key in used)
                {
                    Assert.True(defined.Contains(key), key + " is not defined for " + palette);
                }
                // The reverse check covers constants only: an unused brush, colour or font key
                // does not fail.
                foreach (var key in files["Constants"].Root.Elements().Select(Library.Key))
                {
                    Assert.True(used.Contains(key), key + " is a constant that no style uses");
                }
            }
        }

        /// <summary>
        /// Reads the values of the public static fields rather than their names, so each key is the
        /// string a UnifiedUIBrushes or UnifiedUIColors field holds.
        /// </summary>
        private static string[] KeysOf(Type keys)
            => keys.GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (string)f.GetValue(null)).ToArray();
    }
}

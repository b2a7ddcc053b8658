/*
 * Switches an application's merged resource dictionaries to a chosen palette. LoadStyle loads the
 * palette dictionary, then constants and fonts dictionaries whose paths come from the palette's
 * description, and replaces whichever current ones the Get methods return. The shared style
 * dictionary is loaded once into a static field and moved to the end of the list. Since later
 * merged dictionaries win WPF key lookups, the style's keys take precedence over same-named keys
 * in the other three.
 */
using System.Windows;
using UnifiedUI.Theme.Palettes;
using UnifiedUI.Utils;
using UnifiedUI.Utils.Helpers;

namespace UnifiedUI.Theme
{
    public static class UnifiedUIStyle
    {
        /// <summary>
        /// Cached between LoadStyle and GetStyle, so both hand out and merge the same instance.
        /// </summary>
        private static ResourceDictionary styleDictionary;

        private const string defaultStyle = "/UnifiedUI.Theme;component/Style.xaml";

        /// <summary>
        /// Suffixes passed to GetResourceByFileName to look up the currently merged dictionary of
        /// each kind.
        /// </summary>
        private const string palettePattern = "Palette.xaml";
        private const string constantsPattern = "Constants.xaml";
        private const string fontsPattern = "Fonts.xaml";

        public static void LoadStyle(
            Application application,
            UnifiedUIPalettes palette = UnifiedUIPalettes.DarkYellowPalette)
        {
            // Each of the three steps is skipped when its loaded dictionary is null, leaving any
            // current one in place.
            var paletteDictionary = GetPalette(palette);

            if (paletteDictionary != null)
            {
                var currentPalette = GetCurrentPalette(application);
                if (currentPalette != null)
                {
                    // Removing before adding puts the new dictionary at the end of the list; when
                    // all load, the order ends palette, constants, fonts, style.
                    application.Resources.MergedDictionaries.Remove(currentPalette);
                }

                application.Resources.MergedDictionaries.Add(paletteDictionary);
            }

            var constantsDictionary = GetConstantsByTheme(palette);

            if (constantsDictionary != null)
            {
                var currentConstants = GetCurrentConstants(application);
                if (currentConstants != null)
                {
                    application.Resources.MergedDictionaries.Remove(currentConstants);
                }

                application.Resources.MergedDictionaries.Add(constantsDictionary);
            }

            var fontsDictionary = GetFontsByTheme(palette);

            if (fontsDictionary != null)
            {
                var currentFonts = GetCurrentFonts(application);
                if (currentFonts != null)
                {
                    application.Resources.MergedDictionaries.Remove(currentFonts);
                }

                application.Resources.MergedDictionaries.Add(fontsDictionary);
            }

            if (styleDictionary == null)
            {
                styleDictionary = ResourceHelper.LoadResource(defaultStyle);
            }

            // The cached instance may already be merged from an earlier call; removing it first
            // avoids a duplicate and lets the re-add move it last.
            if (application.Resources.MergedDictionaries.Contains(styleDictionary))
            {
                application.Resources.MergedDictionaries.Remove(styleDictionary);
            }
            
            application.Resources.MergedDictionaries.Add(styleDictionary);
        }

        #region Get

        public static ResourceDictionary GetCurrentPalette(Application application)
        {
            return ResourceHelper.GetResourceByFileName(application, palettePattern);
        }

        public static ResourceDictionary GetCurrentConstants(Application application)
        {
            return ResourceHelper.GetResourceByFileName(application, constantsPattern);
        }

        public static ResourceDictionary GetCurrentFonts(Application application)
        {
            return ResourceHelper.GetResourceByFileName(application, fontsPattern);
        }

        public static ResourceDictionary GetStyle()
        {
            if (styleDictionary == null)
            {
                styleDictionary = ResourceHelper.LoadResource(defaultStyle);
            }
            
            return styleDictionary;
        }

        public static ResourceDictionary GetPalette(UnifiedUIPalettes palette)
        {
           return ResourceHelper.LoadResource(palette.GetDescription());
        }

        private static ResourceDictionary GetConstantsByTheme(UnifiedUIPalettes palette)
        {
            // Replace changes every occurrence, so a path like Palettes/DarkPalette.xaml becomes
            // Constants/DarkConstants.xaml, folder included.
            return ResourceHelper.LoadResource(palette.GetDescription().Replace("Palette", "Constants"));
        }

        private static ResourceDictionary GetFontsByTheme(UnifiedUIPalettes palette)
        {
            return ResourceHelper.LoadResource(palette.GetDescription().Replace("Palette", "Fonts"));
        }


        #endregion
    }
}

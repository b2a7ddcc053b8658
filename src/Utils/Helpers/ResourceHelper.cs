using System;
using System.Linq;
using System.Windows;

namespace UnifiedUI.Utils.Helpers
{
    /// <summary>
    /// Loads the theme's resource dictionaries by pack path and finds them again among an
    /// application's merged dictionaries.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// The dictionary at the relative pack path, with its Source set to that path, or null
        /// when it cannot be loaded.
        /// </summary>
        public static ResourceDictionary LoadResource(string path)
        {
            try
            {
                return new ResourceDictionary { Source = new Uri(path, UriKind.Relative) };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The first of the application's merged dictionaries whose Source ends with the given
        /// text, or null.
        /// </summary>
        public static ResourceDictionary GetResourceByFileName(Application application, string ending)
        {
            return application.Resources.MergedDictionaries
                .FirstOrDefault(d => d.Source != null && d.Source.OriginalString.EndsWith(ending));
        }
    }
}

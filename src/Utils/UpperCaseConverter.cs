using System;
using System.Globalization;
using System.Windows.Data;

namespace UnifiedUI.Utils
{
    /// <summary>
    /// Shows a text in capitals; the base style uses it for a CardControl's Title while
    /// UpperCaseTitle is true.
    /// </summary>
    public class UpperCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => (value as string)?.ToUpper(culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}

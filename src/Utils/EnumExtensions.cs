using System;
using System.ComponentModel;
using System.Reflection;

namespace UnifiedUI.Utils
{
    /// <summary>
    /// Reads the [Description] text that the enums of the library carry, such as a palette's
    /// resource path or a popup duration in seconds.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The value's [Description] text, or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description ?? value.ToString();
        }
    }
}

using System;
using System.Globalization;

namespace AlnoZa.Utils
{
    /// <summary>
    /// Culture names of the programs' user interface.
    /// </summary>
    public static class LocaleUtils
    {
        /// <summary>True for a culture name .NET knows ("de-DE", "fr"); false for an empty or unknown one.</summary>
        public static bool IsSupportedCulture(string cultureName)
        {
            if (string.IsNullOrEmpty(cultureName))
                return false;
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                if (string.Equals(culture.Name, cultureName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}

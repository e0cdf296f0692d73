using System;
using System.Collections.Generic;
using System.Globalization;

namespace AlnoZa.Utils
{
    /// <summary>
    /// Culture names of the programs' user interface.
    /// </summary>
    public static class LocaleUtils
    {
        /// <summary>The cultures the web site has pages in (English is the site's root).</summary>
        public static readonly List<string> CulturesSupportedOnSite = new List<string>
        {
            "en-US", "de-DE", "fr-FR", "es-ES", "it-IT", "pt-BR", "ru-RU", "ja-JP", "zh-CN",
        };

        /// <summary>The site's language folder of a culture ("de/" for "de-DE"): empty for English unless
        /// withEnglish, and for a culture the site has no pages in.</summary>
        private static string SiteLanguage(string cultureName, bool withEnglish)
        {
            string culture = CulturesSupportedOnSite.Find(c => string.Equals(c, cultureName, StringComparison.OrdinalIgnoreCase)
                || c.StartsWith((cultureName ?? "") + "-", StringComparison.OrdinalIgnoreCase));
            if (culture == null || (culture == "en-US" && !withEnglish))
                return string.Empty;
            return culture.Substring(0, 2) + "/";
        }

        /// <summary>The template ("{0}" the language part) filled for the culture. withEnglish: English gets "en/" too;
        /// variant: kept for the callers' form, 0.</summary>
        public static string FormatDvsStringWithCultureName(string template, string cultureName, bool withEnglish, int variant)
        {
            return string.Format(template, SiteLanguage(cultureName, withEnglish));
        }

        /// <summary>The same for the user interface's culture.</summary>
        public static string FormatDvsStringWithCultureName(string template, bool withEnglish, int variant)
        {
            return FormatDvsStringWithCultureName(template, CultureInfo.CurrentUICulture.Name, withEnglish, variant);
        }

        public static string FormatBrareniaStringWithCultureName(string template, string cultureName, bool withEnglish, int variant)
        {
            return FormatDvsStringWithCultureName(template, cultureName, withEnglish, variant);
        }

        /// <summary>As FormatDvsStringWithCultureName; upperCase makes the language part upper case ("DE/").</summary>
        public static string FormatDvsStringWithCultureID(string template, string cultureName, bool withEnglish, int variant, bool upperCase)
        {
            string language = SiteLanguage(cultureName, withEnglish);
            return string.Format(template, upperCase ? language.ToUpperInvariant() : language);
        }

        public static string FormatDvsStringWithCultureID(string template, bool withEnglish, int variant, bool upperCase)
        {
            return FormatDvsStringWithCultureID(template, CultureInfo.CurrentUICulture.Name, withEnglish, variant, upperCase);
        }

        /// <summary>The language of the help pages: the user interface's two-letter language when the site has pages in
        /// it, else "en".</summary>
        public static object PreferredLangForDvsHelp()
        {
            string language = SiteLanguage(CultureInfo.CurrentUICulture.Name, true);
            return language.Length > 0 ? language.TrimEnd('/') : "en";
        }

        /// <summary>The culture name as the native dialogs (Qt) write it: "de_DE" for "de-DE".</summary>
        public static string csharpLangToQtLang(string cultureName)
        {
            return (cultureName ?? string.Empty).Replace('-', '_');
        }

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

using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Text.RegularExpressions;

namespace AlnoZa.Resources
{
    /// <summary>
    /// Texts looked up by resource name at run time: the plain text the name spells ("AppIsUpToDate" gives "App is up to date").
    /// </summary>
    public static class Localizer
    {
        public static string GetString(string name)
        {
            MatchCollection words = Regex.Matches(name ?? "", "[A-Z]+(?![a-z])|[A-Z]?[a-z]+|[0-9]+[a-z]*");
            string text = "";
            foreach (Match word in words)
                text += text.Length == 0 ? word.Value : " " + (word.Value.Length > 1 && word.Value.ToUpper() == word.Value ? word.Value : word.Value.ToLower());
            return text.Length == 0 ? text : char.ToUpper(text[0]) + text.Substring(1);
        }
    }

    /// <summary>A window's resources whose GetString gives the plain text of the name for a string they don't hold.</summary>
    public class TextResourceManager : ComponentResourceManager
    {
        public TextResourceManager(Type type) : base(type)
        {
        }

        public override string GetString(string name, CultureInfo culture)
        {
            string text = null;
            try
            {
                text = base.GetString(name, culture);
            }
            catch (MissingManifestResourceException)
            {
            }
            return text ?? Localizer.GetString(name);
        }
    }
}

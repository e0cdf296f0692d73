using System;
using System.Text;
using System.Text.RegularExpressions;

namespace AlnoZa.Utils
{
    public static class FormattingFunctions
    {
        /// <summary>True for "1", "true", "yes" and "on" (any case).</summary>
        public static bool IsTrueValue(string text)
        {
            switch ((text ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "1":
                case "true":
                case "yes":
                case "on":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>The number in the text; defaultValue when it is none.</summary>
        public static int StrToIntDef(string text, int defaultValue)
        {
            int value;
            return int.TryParse(text, out value) ? value : defaultValue;
        }

        /// <summary>The last two numbers of a stored size or position ("800x600", "10,20", after a prefix that may hold
        /// digits too: "s1818{Width=800, Height=600}"); false, the values untouched, when the text holds fewer than two.</summary>
        public static bool ParseSizeString(string text, ref int first, ref int second)
        {
            MatchCollection numbers = Regex.Matches(text ?? string.Empty, "-?\\d+");
            if (numbers.Count < 2)
                return false;
            first = int.Parse(numbers[numbers.Count - 2].Value);
            second = int.Parse(numbers[numbers.Count - 1].Value);
            return true;
        }

        /// <summary>German umlauts and ß spelled out ("ä" -> "ae", "ß" -> "ss"), for file names other programs can read.</summary>
        public static string ReplaceUmlauts(string text)
        {
            StringBuilder result = new StringBuilder(text);
            string[,] pairs = { { "ä", "ae" }, { "ö", "oe" }, { "ü", "ue" }, { "Ä", "Ae" }, { "Ö", "Oe" }, { "Ü", "Ue" }, { "ß", "ss" } };
            for (int i = 0; i < pairs.GetLength(0); i++)
                result.Replace(pairs[i, 0], pairs[i, 1]);
            return result.ToString();
        }
    }
}

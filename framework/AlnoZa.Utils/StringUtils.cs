namespace AlnoZa.Utils
{
    public static class StringUtils
    {
        /// <summary>True for null, empty or only white space.</summary>
        public static bool IsNullOrEmpty(string text)
        {
            return text == null || text.Trim().Length == 0;
        }
    }
}

namespace AlnoZa.Utils
{
    /// <summary>The translated texts of the framework's own dialogs; no translation table ships here, so the English text
    /// given with the number is the text.</summary>
    public static class LNG
    {
        public static string Get(int id, string english)
        {
            return english;
        }
    }
}

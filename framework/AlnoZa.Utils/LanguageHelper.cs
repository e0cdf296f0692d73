namespace AlnoZa.Utils
{
    /// <summary>
    /// Translated captions of a window's controls, by the window's name and a caption key. No translation table ships
    /// here, so a caption is the text the window already has (the default given).
    /// </summary>
    public class LanguageHelper
    {
        public LanguageHelper(string formName)
        {
        }

        public string GetCaption(string key, string defaultText)
        {
            return defaultText;
        }
    }
}

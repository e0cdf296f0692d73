namespace StringTable
{
    /// <summary>
    /// Hidden string table: each string is handed back as "s" + key.
    /// </summary>
    public static class Strings2
    {
        public static string Get(int key)
        {
            return "s" + key;
        }

        public static string GetString(int key)
        {
            return Get(key);
        }
    }

    /// <summary>
    /// Hidden string table of the start-up code: each string is handed back as "s" + key.
    /// </summary>
    public static class Reader
    {
        public static string GetString(int key)
        {
            return "s" + key;
        }
    }
}

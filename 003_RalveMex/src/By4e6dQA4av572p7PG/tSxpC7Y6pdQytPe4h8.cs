namespace By4e6dQA4av572p7PG
{
    /// <summary>
    /// Hidden string table of the launcher: each string is handed back as "s" + key.
    /// </summary>
    internal static class tSxpC7Y6pdQytPe4h8
    {
        internal static string uKvZnHqWOD(int key)
        {
            return "s" + key;
        }
    }
}

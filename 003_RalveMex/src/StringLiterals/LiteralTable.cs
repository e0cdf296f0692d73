namespace StringLiterals
{
    /// <summary>
    /// Hidden string table of the start-up code: each string is handed back as "s" + key.
    /// </summary>
    internal static class LiteralTable
    {
        internal static string Get(int key)
        {
            return "s" + key;
        }
    }
}

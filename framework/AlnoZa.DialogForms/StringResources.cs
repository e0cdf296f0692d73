namespace AlnoZa.DialogForms
{
    /// <summary>The names of the separators offered for output file names.</summary>
    public static class StringResources
    {
        public static string Underline { get { return "Underline"; } }
        public static string Dot { get { return "Dot"; } }
        public static string Comma { get { return "Comma"; } }
        public static string Dash { get { return "Dash"; } }
        public static string Space { get { return "Space"; } }
        public static string None { get { return "None"; } }
    }
}

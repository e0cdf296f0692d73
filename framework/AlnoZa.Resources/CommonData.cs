namespace AlnoZa.Resources
{
    /// <summary>
    /// Named texts the programs share.
    /// </summary>
    public static class CommonData
    {
        public static string Activate { get { return "Activate"; } }
        public static string EnterActivationKey { get { return "Enter activation key"; } }
        public static string DVDVideoCreation { get { return "DVD video creation"; } }
        public static string ConversionCompleteSuccessful { get { return "Conversion complete successful"; } }
        public static string ConversionError { get { return "Conversion error"; } }
    }
}

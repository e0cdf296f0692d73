namespace AlnoZa.AppFxApi
{
    /// <summary>
    /// Names shared by the programs of the suite.
    /// </summary>
    public static class Defs
    {
        /// <summary>Property (registry value) names.</summary>
        public enum PN
        {
            CurrentCulture,
            RecentlyActivated,
            ShowPrerequisiteForm,
        }
    }
}

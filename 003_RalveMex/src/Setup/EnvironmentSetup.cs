namespace Setup
{
    /// <summary>
    /// Environment hook called once before the command line is read; nothing needs preparing here.
    /// </summary>
    internal static class EnvironmentSetup
    {
        internal static void Prepare()
        {
        }
    }
}

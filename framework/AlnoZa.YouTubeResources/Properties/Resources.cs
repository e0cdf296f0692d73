namespace AlnoZa.YouTubeResources.Properties
{
    /// <summary>
    /// The YouTube programs' images; callers load them by name with a ResourceManager on this type's assembly, and a name
    /// it does not hold gives null.
    /// </summary>
    public class Resources
    {
    }
}

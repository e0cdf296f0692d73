namespace AlnoZa.ProductResources
{
    /// <summary>
    /// The product's texts by resource name.
    /// </summary>
    public static class Strings
    {
        public static string GetString(string name)
        {
            return AlnoZa.Resources.Localizer.GetString(name);
        }
    }
}

namespace AlnoZa.Controls.Helpers
{
    // 003 imports this namespace (a using directive) and calls nothing of it; this keeps the namespace in the assembly.
    internal static class NamespaceMarker
    {
    }
}

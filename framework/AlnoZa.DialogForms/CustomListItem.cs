namespace AlnoZa.DialogForms
{
    /// <summary>The row type of a custom list's entries.</summary>
    public class CustomListItemRow
    {
    }

    /// <summary>An entry of a custom list (e.g. a preset combo box): the object it stands for.</summary>
    public class CustomListItem<TRow> where TRow : CustomListItemRow
    {
        public object Object { get; set; }
    }
}

namespace AlnoZa.Utils
{
    /// <summary>An entry of a combo box: the text it shows and the object it stands for.</summary>
    public class ComboBoxItem<T>
    {
        public ComboBoxItem(T value, string text)
        {
            Value = value;
            Text = text;
        }

        public T Value { get; set; }
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}

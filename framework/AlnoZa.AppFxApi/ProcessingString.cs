using System.Drawing;

namespace AlnoZa.AppFxApi
{
    /// <summary>
    /// One line of a progress window: its text, colour and weight.
    /// </summary>
    public class ProcessingString
    {
        public readonly string Text;
        public readonly Color Color;
        public readonly bool Bold;

        public ProcessingString(string text, Color color) : this(text, color, false)
        {
        }

        public ProcessingString(string text, Color color, bool bold)
        {
            Text = text;
            Color = color;
            Bold = bold;
        }
    }
}

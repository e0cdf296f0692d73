using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.Controls
{
    /// <summary>A text box for a search phrase: while it is empty and not focused it shows the grey hint "Search".</summary>
    public class SearchTextBox : TextBox
    {
        private const int WM_PAINT = 0x000F;

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && Text.Length == 0 && !Focused)
                using (Graphics g = CreateGraphics())
                    TextRenderer.DrawText(g, "Search", Font, ClientRectangle, SystemColors.GrayText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }
    }
}

using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.Controls
{
    /// <summary>
    /// The premium offer panel: its title on a white face, or on a tinted background when ShowBackground is set.
    /// </summary>
    public class PremiumSubscription : UserControl
    {
        private bool showBackground = true;
        private string titleText = "";

        /// <summary>Where the panel sits on the screen; the host sets it as the panel moves.</summary>
        public Point GlobalLocation { get; set; }

        public bool ShowBackground
        {
            get { return showBackground; }
            set { showBackground = value; Invalidate(); }
        }

        /// <summary>The title; empty shows "Premium membership".</summary>
        public string TitleText
        {
            get { return titleText; }
            set { titleText = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (showBackground)
                e.Graphics.Clear(Color.AliceBlue);
            using (Font font = new Font(Font.FontFamily, 16F, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, string.IsNullOrEmpty(titleText) ? "Premium membership" : titleText, font,
                    ClientRectangle, Color.SteelBlue, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
            }
        }
    }
}

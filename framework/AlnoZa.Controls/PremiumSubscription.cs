using System.Drawing;
using System.Windows.Forms;
using AlnoZa.AppFxApi;

namespace AlnoZa.Controls
{
    /// <summary>
    /// The premium offer panel: its title on a white face, or on a tinted background when ShowBackground is set, and a
    /// close mark in its top right corner that raises CloseSubscription.
    /// </summary>
    public class PremiumSubscription : UserControl
    {
        private bool showBackground = true;
        private string titleText = "";
        private bool closeHover;

        public event VoidDelegate CloseSubscription;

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

        private Rectangle CloseBounds
        {
            get { return new Rectangle(Width - 22, 4, 18, 18); }
        }

        /// <summary>Follows the cursor when the host passes on its mouse moves: the close mark lights up under it.</summary>
        public void OnMouseMove()
        {
            bool hover = CloseBounds.Contains(PointToClient(Cursor.Position));
            Cursor = hover ? Cursors.Hand : Cursors.Default;
            if (hover != closeHover)
            {
                closeHover = hover;
                Invalidate(CloseBounds);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            OnMouseMove();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (CloseBounds.Contains(e.Location) && CloseSubscription != null)
                CloseSubscription();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (showBackground)
                e.Graphics.Clear(Color.AliceBlue);
            TextRenderer.DrawText(e.Graphics, "\u00D7", Font, CloseBounds, closeHover ? Color.Black : Color.Gray,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            using (Font font = new Font(Font.FontFamily, 16F, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, string.IsNullOrEmpty(titleText) ? "Premium membership" : titleText, font,
                    ClientRectangle, Color.SteelBlue, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
            }
        }
    }
}

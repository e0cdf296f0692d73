/*
 * Adds a drop-down arrow strip to a standard button, but only while SplitMenuStrip is set. A left
 * mouse release over that strip opens the menu under the button. A click there does not raise
 * Click; a click on the rest of the button does.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.Controls
{
    /// <summary>A button with an arrow part on its right: a click there opens SplitMenuStrip under the button, a click elsewhere is a Click.</summary>
    public class SplitButton : Button
    {
        private const int ArrowWidth = 16;

        public ContextMenuStrip SplitMenuStrip { get; set; }

        private bool OnArrow(Point point)
        {
            // With no menu there is no arrow part, so every point counts as the ordinary button.
            return SplitMenuStrip != null && point.X >= Width - ArrowWidth;
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Left && OnArrow(mevent.Location))
                SplitMenuStrip.Show(this, new Point(0, Height));
            base.OnMouseUp(mevent);
        }

        protected override void OnClick(System.EventArgs e)
        {
            // The cursor's current position decides this, because Click carries no location.
            if (!OnArrow(PointToClient(Cursor.Position)))
                base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (SplitMenuStrip == null)
                return;
            int x = Width - ArrowWidth;
            pevent.Graphics.DrawLine(SystemPens.ButtonShadow, x, 4, x, Height - 5);
            // For example, width 80 gives x = 64 and cx = 72. The triangle is 8 px wide and 4 px
            // tall, pointing down.
            int cx = x + ArrowWidth / 2, cy = Height / 2;
            pevent.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText,
                new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) });
        }
    }
}

/*
 * Paints a flat, borderless button entirely by itself: a face colour, then the image, then the
 * text beside it, then a focus rectangle. The mouse handlers keep the hover and pressed flags, and
 * OnPaint reads them to pick colours and the image offset. Entering and leaving the control
 * repaint it at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.Controls
{
    /// <summary>
    /// A flat button drawn as an image (ImageNorm, scaled to ImageSize) with its text beside it; the face takes HoverColor
    /// under the mouse and HighlightColor when Highlighted or in AlternateState.
    /// </summary>
    public class IconButton : Button
    {
        /// <summary>
        /// Set on mouse enter; cleared on leave. It selects HoverColor for the face and
        /// TextHighlightColor for the text.
        /// </summary>
        private bool hover;
        /// <summary>
        /// Only the image shift and the focus rectangle read this. Leaving the control clears it
        /// too, so dragging out while held drops the pressed look.
        /// </summary>
        private bool pressed;

        public IconButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            // Default image size when ImageNorm is drawn; the image is always scaled to this.
            ImageSize = new Size(16, 16);
        }

        public Image ImageNorm { get; set; }
        public Size ImageSize { get; set; }
        /// <summary>The second look of a two-state button (e.g. Start shown as Stop): drawn highlighted.</summary>
        public bool AlternateState { get; set; }
        public bool Highlighted { get; set; }
        public bool DrawFocusOnPressed { get; set; }
        /// <summary>The image moves one pixel down-right while the button is held.</summary>
        public bool DrawDownInPressedState { get; set; }
        public Color HoverColor { get; set; }
        public Color HighlightColor { get; set; }
        public Color TextHighlightColor { get; set; }
        public int TextHOffset { get; set; }
        public int TextVOffset { get; set; }

        protected override void OnMouseEnter(EventArgs e)
        {
            hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hover = pressed = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            pressed = true;
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            pressed = false;
            base.OnMouseUp(mevent);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            bool lit = Highlighted || AlternateState;
            // Highlight wins over hover, and an empty (unset) colour falls through to the next
            // choice, ending at BackColor.
            Color face = lit && !HighlightColor.IsEmpty ? HighlightColor : hover && !HoverColor.IsEmpty ? HoverColor : BackColor;
            // A transparent face is replaced by the parent's colour, so the fill blends in.
            if (face == Color.Transparent && Parent != null)
                face = Parent.BackColor;
            using (Brush brush = new SolidBrush(face))
                g.FillRectangle(brush, ClientRectangle);

            int shift = pressed && DrawDownInPressedState ? 1 : 0;
            // Centred by default. For example, width 100 and image width 16 give X = (100 - 16) /
            // 2 = 42.
            Rectangle image = new Rectangle(new Point((Width - ImageSize.Width) / 2, (Height - ImageSize.Height) / 2), ImageSize);
            if (Text.Length > 0)
                image.X = ImageAlign == ContentAlignment.TopLeft || ImageAlign == ContentAlignment.MiddleLeft ? 2 : image.X;
            image.Offset(shift, shift);
            if (ImageNorm != null)
            {
                if (Enabled)
                    g.DrawImage(ImageNorm, image);
                else
                    ControlPaint.DrawImageDisabled(g, new Bitmap(ImageNorm, ImageSize), image.X, image.Y, face);
            }
            if (Text.Length > 0)
            {
                // The text fills the space right of the image, moved by the offsets, and keeps the
                // full button height.
                Rectangle text = new Rectangle(image.Right + TextHOffset, TextVOffset, Width - image.Right - TextHOffset, Height);
                Color color = !Enabled ? SystemColors.GrayText : (hover || lit) && !TextHighlightColor.IsEmpty ? TextHighlightColor : ForeColor;
                TextRenderer.DrawText(g, Text, Font, text, color, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
            // The focus rectangle is hidden while the button is held, unless DrawFocusOnPressed is
            // set.
            if (Focused && ShowFocusCues && (!pressed || DrawFocusOnPressed))
                ControlPaint.DrawFocusRectangle(g, ClientRectangle);
        }
    }
}

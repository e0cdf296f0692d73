using System;
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.Controls;
using AlnoZa.Utils;

namespace AlnoZa.DialogForms
{
    /// <summary>
    /// The base of the programs' options dialogs: shows the settings of a PropsProvider modally over the parent window,
    /// and colours its pages, links, icon buttons and focused text boxes with the colours the program gives.
    /// </summary>
    public class OptionsFormBase : LocalizableForm
    {
        /// <summary>The window the dialog was made for (the constructor's parent).</summary>
        protected readonly Form parent;

        /// <summary>The settings being edited; set by ShowModal.</summary>
        protected PropsProvider provider;

        public OptionsFormBase()
        {
        }

        public OptionsFormBase(Form parent)
        {
            this.parent = parent;
            StartPosition = FormStartPosition.CenterParent;
        }

        public Color PanelColor { get; set; }
        public Color BorderColor { get; set; }
        public Color HoverColor { get; set; }
        public Color SelectionColor { get; set; }
        public Color AccentColor { get; set; }
        public Color FocusColor { get; set; }

        /// <summary>Shows the dialog for these settings; OK when the user saved them.</summary>
        public DialogResult ShowModal(PropsProvider provider)
        {
            this.provider = provider;
            return ShowDialog(parent);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ApplyColors(Controls);
        }

        private void ApplyColors(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control is TabPage && !PanelColor.IsEmpty)
                    control.BackColor = PanelColor;
                else if (control is LinkLabel && !AccentColor.IsEmpty)
                    ((LinkLabel)control).LinkColor = AccentColor;
                else if (control is IconButton && ((IconButton)control).HoverColor.IsEmpty)
                    ((IconButton)control).HoverColor = HoverColor;
                else if (control is TextBox && !FocusColor.IsEmpty)
                {
                    control.Enter += delegate(object sender, EventArgs args) { ((Control)sender).BackColor = FocusColor; };
                    control.Leave += delegate(object sender, EventArgs args) { ((Control)sender).BackColor = SystemColors.Window; };
                }
                ApplyColors(control.Controls);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!BorderColor.IsEmpty)
                using (Pen pen = new Pen(BorderColor))
                    e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
    }
}

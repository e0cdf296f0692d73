using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.Utils;

namespace AlnoZa.DialogForms
{
    /// <summary>
    /// A message box made of the caller's labels and link labels (placed where they say); a label whose Tag is an address
    /// opens it when clicked. OK raises onBtnOkClicked; with OkLater a Later button just closes the box.
    /// </summary>
    public class CommonLinkedMsgBox : Form
    {
        public enum Buttons
        {
            Ok,
            OkLater,
        }

        private readonly IWin32Window owner;

        public event EventHandler onBtnOkClicked;

        public CommonLinkedMsgBox(IWin32Window owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public DialogResult Show(IList<Control> controls)
        {
            return Show(controls, Buttons.Ok);
        }

        public DialogResult Show(IList<Control> controls, Buttons buttons)
        {
            foreach (Control control in controls)
            {
                string address = control.Tag as string;
                if (!(control is LinkLabel) && !string.IsNullOrEmpty(address))
                {
                    control.Cursor = Cursors.Hand;
                    control.Click += delegate { NetUtils.OpenUrlInBrowser(address); };
                }
                Controls.Add(control);
            }
            Button okButton = AddButton("OK", DialogResult.OK, buttons == Buttons.OkLater ? 2 : 1);
            okButton.Click += delegate
            {
                if (onBtnOkClicked != null)
                    onBtnOkClicked(this, EventArgs.Empty);
            };
            AcceptButton = okButton;
            if (buttons == Buttons.OkLater)
                CancelButton = AddButton("Later", DialogResult.Cancel, 1);
            return ShowDialog(owner);
        }

        /// <summary>A button in the bottom right corner, slot 1 the rightmost.</summary>
        private Button AddButton(string text, DialogResult result, int slot)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = result;
            button.SetBounds(ClientSize.Width - slot * 87, ClientSize.Height - 35, 75, 23);
            button.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            Controls.Add(button);
            return button;
        }
    }
}

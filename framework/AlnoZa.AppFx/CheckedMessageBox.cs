/*
 * A modal, fixed-size dialog with a message, a check box and either Yes/No buttons or a single OK
 * button. The constructor lays out the controls once. Each Show call fills in the texts, sets the
 * buttons' roles for the mode, and shows the box over the owner. After the box closes, Show writes
 * the check box's final state back through the ref argument.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.AppFx
{
    /// <summary>A message box with a check box under the text (e.g. "Don't ask again"): Yes/No, or a single OK.</summary>
    public class CheckedMessageBox : Form
    {
        public enum BtnsMode
        {
            YesNo,
            SingleBtn,
        }

        /// <summary>
        /// Passed to ShowDialog; with CenterParent, the box opens centred on this window.
        /// </summary>
        private readonly IWin32Window owner;
        private readonly Label textLabel = new Label();
        private readonly CheckBox checkBox = new CheckBox();
        private readonly Button yesButton = new Button();
        private readonly Button noButton = new Button();

        public CheckedMessageBox(IWin32Window owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 160);
            // Fixed pixel layout inside the 400x160 client area. For example, No starts at x 313
            // and ends at 388, leaving the same 12-pixel margin as the label's left edge.
            textLabel.SetBounds(12, 12, 376, 86);
            checkBox.SetBounds(12, 100, 376, 20);
            yesButton.SetBounds(226, 128, 75, 23);
            noButton.SetBounds(313, 128, 75, 23);
            noButton.Text = "No";
            noButton.DialogResult = DialogResult.No;
            Controls.AddRange(new Control[] { textLabel, checkBox, yesButton, noButton });
            // Enter presses the first button in both modes: Yes, or OK in single mode.
            AcceptButton = yesButton;
        }

        public DialogResult Show(string caption, string text, string checkText, ref bool isChecked)
        {
            return Show(caption, text, checkText, ref isChecked, BtnsMode.YesNo);
        }

        /// <summary>Shows the box with the check box as isChecked says and hands back its state.</summary>
        public DialogResult Show(string caption, string text, string checkText, ref bool isChecked, BtnsMode mode)
        {
            Text = caption;
            textLabel.Text = text;
            checkBox.Text = checkText;
            checkBox.Checked = isChecked;
            bool single = mode == BtnsMode.SingleBtn;
            yesButton.Text = single ? "OK" : "Yes";
            yesButton.DialogResult = single ? DialogResult.OK : DialogResult.Yes;
            noButton.Visible = !single;
            // Escape presses OK in single mode, where No is hidden, and No in Yes/No mode.
            CancelButton = single ? yesButton : noButton;
            DialogResult result = ShowDialog(owner);
            // The state is read after the dialog closes, so it is handed back whichever button
            // ended it.
            isChecked = checkBox.Checked;
            return result;
        }
    }
}

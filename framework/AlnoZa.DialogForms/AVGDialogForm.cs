using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.DialogForms
{
    /// <summary>Tells that AVG anti-virus is running and may slow downloads down; the user can ask not to be told again.</summary>
    public class AVGDialogForm : Form
    {
        private readonly IWin32Window owner;
        private readonly CheckBox dontShowCheckBox = new CheckBox();

        public AVGDialogForm(IWin32Window owner)
        {
            this.owner = owner;
            Text = "AVG anti-virus";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 130);
            Label label = new Label();
            label.SetBounds(12, 12, 356, 56);
            label.Text = "AVG anti-virus is running. It checks every downloaded file and may slow the downloads down or stop them; " +
                "you may add the program to its exceptions.";
            dontShowCheckBox.SetBounds(12, 72, 356, 20);
            dontShowCheckBox.Text = "Don't show this message again";
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(293, 98, 75, 23);
            Controls.AddRange(new Control[] { label, dontShowCheckBox, okButton });
            AcceptButton = okButton;
        }

        /// <summary>Shows the notice with the check box as dontShowAgain says and hands back its state.</summary>
        public DialogResult ShowModal(ref bool dontShowAgain)
        {
            dontShowCheckBox.Checked = dontShowAgain;
            DialogResult result = ShowDialog(owner);
            dontShowAgain = dontShowCheckBox.Checked;
            return result;
        }
    }
}

/*
 * Shows a modal notice that all downloads are complete. ShowModal stores the output folder in a
 * field that the Open folder button's handler reads when clicked, so the folder must be passed on
 * each showing.
 */
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.Utils;

namespace AlnoZa.DialogForms
{
    /// <summary>Says that every download is done and offers to open the folder the files went to.</summary>
    public class DownloadCompleteForm : Form
    {
        private readonly IWin32Window owner;
        private string folder;

        public DownloadCompleteForm(IWin32Window owner)
        {
            this.owner = owner;
            Text = "Download complete";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 100);
            Label label = new Label();
            label.SetBounds(12, 12, 316, 40);
            label.Text = "All downloads are complete.";
            Button openButton = new Button();
            openButton.Text = "Open folder";
            openButton.DialogResult = DialogResult.OK;
            openButton.SetBounds(148, 65, 95, 23);
            // Besides opening the folder, this button's OK DialogResult closes the dialog, so
            // ShowModal returns OK after the folder was opened.
            openButton.Click += delegate { FileUtils.OpenDirectory(folder); };
            Button closeButton = new Button();
            closeButton.Text = "Close";
            closeButton.DialogResult = DialogResult.Cancel;
            closeButton.SetBounds(253, 65, 75, 23);
            Controls.AddRange(new Control[] { label, openButton, closeButton });
            // Enter opens the folder; Esc or Close returns Cancel.
            AcceptButton = openButton;
            CancelButton = closeButton;
        }

        public DialogResult ShowModal(string outputFolder)
        {
            // Set before ShowDialog so that the click handler sees this call's folder.
            folder = outputFolder;
            return ShowDialog(owner);
        }
    }
}

/*
 * Runs a modal wait dialog while another thread scans files for tags. The worker posts each
 * scanned file name with SetScannedFileName and signals completion with CloseForm. Both use
 * BeginInvoke, so the worker never waits for the window. Because BeginInvoke needs a window
 * handle, CloseForm also sets closeRequested, which OnShown checks so that a finish signalled
 * before the dialog appeared is not lost.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.DialogForms
{
    /// <summary>
    /// Shown modally while the tags of files are looked up on another thread, which reports each file it scans and calls
    /// CloseForm when done: an auto-closing form then goes away, another one says it is done and waits for Close.
    /// </summary>
    public class GettingTagsForm : Form
    {
        private readonly IWin32Window owner;
        private readonly Label fileLabel = new Label();
        private readonly ProgressBar progress = new ProgressBar();
        private volatile bool closeRequested;

        public GettingTagsForm(IWin32Window owner)
        {
            this.owner = owner;
            Text = "Getting tags";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 100);
            fileLabel.SetBounds(12, 12, 336, 20);
            fileLabel.AutoEllipsis = true;
            progress.SetBounds(12, 38, 336, 16);
            progress.Style = ProgressBarStyle.Marquee;
            Button closeButton = new Button();
            closeButton.Text = "Close";
            closeButton.DialogResult = DialogResult.Cancel;
            closeButton.SetBounds(273, 66, 75, 23);
            Controls.AddRange(new Control[] { fileLabel, progress, closeButton });
            CancelButton = closeButton;
        }

        /// <summary>
        /// Decides in Finish whether the dialog closes itself or stays open showing "Done" until
        /// the user clicks Close.
        /// </summary>
        public bool IsAutoClosing { get; set; }

        public void ShowModal(string fileName)
        {
            fileLabel.Text = "Scanning " + fileName;
            // Blocks until the dialog is closed, either by Finish or by the Close button.
            ShowDialog(owner);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (closeRequested)
                Finish();
        }

        public void SetScannedFileName(string fileName)
        {
            // Updates sent before the handle exists are dropped, and the label keeps the name
            // given to ShowModal.
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)delegate { fileLabel.Text = "Scanning " + fileName; });
        }

        public void CloseForm()
        {
            closeRequested = true;
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)Finish);
        }

        private void Finish()
        {
            if (IsAutoClosing)
            {
                Close();
                return;
            }
            // A full continuous bar replaces the marquee to show that the scan has ended.
            progress.Style = ProgressBarStyle.Continuous;
            progress.Value = progress.Maximum;
            fileLabel.Text = "Done";
        }
    }
}

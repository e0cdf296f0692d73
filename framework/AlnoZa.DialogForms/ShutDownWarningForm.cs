/*
 * Counts down to a shutdown in a modal, topmost window. ShowModal resets the count to Seconds and
 * starts a one-second timer. Each tick lowers the count and refreshes the text. When the count
 * reaches zero, the tick sets DialogResult to OK, which ends the modal dialog just as "Shut down
 * now" would. The timer is stopped in finally, so no ticks run after the dialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.DialogForms
{
    /// <summary>
    /// Warns that the computer is about to shut down once the downloads are done: it counts down and answers OK when the
    /// time is up or the user agrees, Cancel when the user stops the shutdown.
    /// </summary>
    public class ShutDownWarningForm : Form
    {
        private const int Seconds = 30;

        private readonly IWin32Window owner;
        private readonly Label messageLabel = new Label();
        private readonly Timer timer = new Timer();
        private int secondsLeft;

        public ShutDownWarningForm(IWin32Window owner)
        {
            this.owner = owner;
            Text = "Shut down";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            // Keeps the warning above other windows.
            TopMost = true;
            ClientSize = new Size(360, 110);
            messageLabel.SetBounds(12, 12, 336, 50);
            Button okButton = new Button();
            okButton.Text = "Shut down now";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(142, 75, 110, 23);
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(258, 75, 90, 23);
            Controls.AddRange(new Control[] { messageLabel, okButton, cancelButton });
            CancelButton = cancelButton;
            timer.Interval = 1000;
            timer.Tick += OnTick;
        }

        public DialogResult ShowModal()
        {
            // Restarting from 30 on each call keeps a reused form from resuming an old count.
            secondsLeft = Seconds;
            ShowSecondsLeft();
            timer.Start();
            try
            {
                return ShowDialog(owner);
            }
            finally
            {
                timer.Stop();
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            secondsLeft--;
            ShowSecondsLeft();
            // Starting from 30, the thirtieth tick shows "0 seconds" and then returns OK, about 30
            // seconds after the window appeared.
            if (secondsLeft <= 0)
                DialogResult = DialogResult.OK;
        }

        private void ShowSecondsLeft()
        {
            messageLabel.Text = string.Format("All downloads are done. The computer will shut down in {0} seconds.", secondsLeft);
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.DialogForms
{
    /// <summary>"Please wait" shown modally over the owner while it is busy; it goes when CloseForm is called (from any thread) or the time is up.</summary>
    public class PleaseWaitForm : Form
    {
        private readonly IWin32Window owner;
        private readonly Timer timer = new Timer();
        private volatile bool closeRequested;

        public PleaseWaitForm(IWin32Window owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(240, 60);
            Label label = new Label();
            label.Text = "Please wait...";
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(label);
            timer.Tick += delegate { Close(); };
        }

        /// <summary>Shows the form at a screen location for at most timeoutMs milliseconds.</summary>
        public void ShowModal(int timeoutMs, Point location)
        {
            closeRequested = false;
            Location = location;
            timer.Interval = timeoutMs;
            timer.Start();
            try
            {
                ShowDialog(owner);
            }
            finally
            {
                timer.Stop();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (closeRequested)
                Close();
        }

        public void CloseForm()
        {
            closeRequested = true;
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)Close);
        }
    }
}

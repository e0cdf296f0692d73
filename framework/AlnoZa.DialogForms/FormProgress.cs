/*
 * Shows the progress of background jobs and lets worker threads drive it through IProgressWindow.
 * Members that change controls route the change through OnWindowThread, so a worker calling
 * SetProgress or AddProcessString waits until the change is applied on the window thread. Status
 * lines can be appended, the last one can be replaced or removed, and all can be read back through
 * ProcessStrings. Setting DisplayMode to Finished fills both bars and enables Close, whose click
 * calls HideAndClear to hide and empty the window for the next job.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AlnoZa.AppFxApi;

namespace AlnoZa.DialogForms
{
    /// <summary>
    /// The progress window of the background jobs: a list of lines telling what is done, the progress of the current
    /// item and of the whole job, and a Close button once the job has finished. Calls from other threads are passed to
    /// the window's thread.
    /// </summary>
    public class FormProgress : Form, IProgressWindow
    {
        public enum CommonIcons
        {
            Success,
            Error,
        }

        private readonly ListView processList = new ListView();
        private readonly ProgressBar progressBar = new ProgressBar();
        private readonly ProgressBar totalProgressBar = new ProgressBar();
        private readonly Button closeButton = new Button();
        private readonly ImageList icons = new ImageList();
        /// <summary>
        /// Set on the window thread in OnShown and read by other threads, hence volatile; it stays
        /// false until the form has first been shown.
        /// </summary>
        private volatile bool ready;
        private ProgressDisplayMode displayMode;

        public FormProgress()
        {
            // Blank placeholders for the icons.
            icons.Images.Add(CommonIcons.Success.ToString(), new Bitmap(16, 16));
            icons.Images.Add(CommonIcons.Error.ToString(), new Bitmap(16, 16));
            processList.View = View.List;
            processList.SmallImageList = icons;
            processList.Dock = DockStyle.Fill;
            progressBar.Dock = DockStyle.Bottom;
            totalProgressBar.Dock = DockStyle.Bottom;
            closeButton.Dock = DockStyle.Bottom;
            closeButton.Text = "Close";
            // Stays disabled until DisplayMode becomes Finished, so the window can't be closed
            // through this button mid-job.
            closeButton.Enabled = false;
            closeButton.Click += delegate { HideAndClear(); };
            Controls.AddRange(new Control[] { processList, progressBar, totalProgressBar, closeButton });
            Text = "Progress";
            ClientSize = new Size(400, 250);
        }

        /// <summary>The texts of the lines, first to last.</summary>
        public string[] ProcessStrings
        {
            get { return processList.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray(); }
        }

        public bool Ready
        {
            get { return ready; }
        }

        public ProgressDisplayMode DisplayMode
        {
            get { return displayMode; }
            set
            {
                displayMode = value;
                OnWindowThread(delegate
                {
                    // Both bars take progressBar.Maximum, so they read full even if the last
                    // reported percent was lower.
                    if (value == ProgressDisplayMode.Finished)
                        progressBar.Value = totalProgressBar.Value = progressBar.Maximum;
                    closeButton.Enabled = value == ProgressDisplayMode.Finished;
                });
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ready = true;
        }

        public void SetProgress(double percent)
        {
            // percent is truncated to an int, e.g. 42.9 becomes 42. It must lie within the bar's
            // range (0 to 100 by default), since ProgressBar.Value rejects values outside
            // Minimum..Maximum.
            OnWindowThread(delegate { progressBar.Value = (int)percent; });
        }

        public void SetTotalProgress(double percent)
        {
            OnWindowThread(delegate { totalProgressBar.Value = (int)percent; });
        }

        public void AddProcessString(string text)
        {
            AddProcessString(new ProcessingString(text, ForeColor), false);
        }

        public void AddProcessString(ProcessingString line, bool replaceLast)
        {
            OnWindowThread(delegate
            {
                // replaceLast lets a worker rewrite a changing status line in place; on an empty
                // list it simply appends.
                if (replaceLast && processList.Items.Count > 0)
                    processList.Items.RemoveAt(processList.Items.Count - 1);
                ListViewItem item = processList.Items.Add(line.Text);
                item.ForeColor = line.Color;
                if (line.Bold)
                    item.Font = new Font(processList.Font, FontStyle.Bold);
            });
        }

        /// <summary>Adds a line with an icon in front.</summary>
        public void AddProcessString(string text, CommonIcons icon, Color color)
        {
            // The icon is looked up in the image list by its enum name, matching the keys added in
            // the constructor.
            OnWindowThread(delegate { processList.Items.Add(text, icon.ToString()).ForeColor = color; });
        }

        public void RemoveLastProcessString()
        {
            OnWindowThread(delegate
            {
                if (processList.Items.Count > 0)
                    processList.Items.RemoveAt(processList.Items.Count - 1);
            });
        }

        public Color GetColor(ProgressColorKind kind)
        {
            switch (kind)
            {
                case ProgressColorKind.Success:
                    return Color.Green;
                case ProgressColorKind.Error:
                    return Color.Red;
                default:
                    // Any kind other than Success or Error falls back to navy.
                    return Color.Navy;
            }
        }

        public void HideAndClear()
        {
            OnWindowThread(delegate
            {
                Hide();
                processList.Items.Clear();
                progressBar.Value = totalProgressBar.Value = 0;
            });
        }

        private void OnWindowThread(MethodInvoker action)
        {
            // Invoke blocks the caller until the action finishes on the window thread; on that
            // thread itself the action runs directly.
            if (InvokeRequired)
                Invoke(action);
            else
                action();
        }
    }
}

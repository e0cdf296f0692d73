/*
 * Shows the download list's counts in a small fixed-size modal dialog. The constructor builds the
 * layout once and keeps the owner window. Each ShowForm call fills the label from the statistics
 * it is given, then shows the dialog over that owner.
 */
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.AppFx;

namespace AlnoZa.DialogForms
{
    /// <summary>Shows the counts of the download list: idle and queued videos and playlists.</summary>
    public class StatisticsForm : Form
    {
        /// <summary>
        /// Kept from construction so each ShowForm call centres the dialog over the same window
        /// (CenterParent with ShowDialog(owner)).
        /// </summary>
        private readonly IWin32Window owner;
        private readonly Label countsLabel = new Label();

        public StatisticsForm(IWin32Window owner)
        {
            this.owner = owner;
            Text = "Statistics";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 140);
            // The label spans x 12 to 288 in the 300-wide client area, which leaves a 12-pixel
            // margin on each side. The OK button ends at 213 + 75 = 288, in line with it.
            countsLabel.SetBounds(12, 12, 276, 84);
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(213, 105, 75, 23);
            Controls.AddRange(new Control[] { countsLabel, okButton });
            // Enter presses OK, and OK's DialogResult closes the dialog with that result.
            AcceptButton = okButton;
        }

        public DialogResult ShowForm(DownloadStatistics statistics)
        {
            // Total is the sum of the four counts. For example, 3 videos, 1 queued video, 2
            // playlists and 0 queued playlists show a total of 6.
            countsLabel.Text = string.Format("Videos in the list: {0}\nVideos queued: {1}\nPlaylists in the list: {2}\nPlaylists queued: {3}\nTotal: {4}",
                statistics.Videos, statistics.QueuedVideos, statistics.Playlists, statistics.QueuedPlaylists,
                statistics.Videos + statistics.QueuedVideos + statistics.Playlists + statistics.QueuedPlaylists);
            return ShowDialog(owner);
        }
    }
}

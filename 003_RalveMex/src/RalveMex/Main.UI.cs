/*
 * Main form code that asks before clearing an unfinished download queue, builds a message box of
 * numbered labels sized to the widest label, and handles link clicks that open a URL or a local
 * folder. When OK is pressed in that box, the browser-opening handler runs first, then the
 * troubleshooter is refreshed and launched. FinishSession repeats those last two steps without
 * opening anything.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using AlnoZa.AppFx;
using AlnoZa.DialogForms;

using AlnoZa.Utils;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool ConfirmDownloadQueue()
		{
			// Becomes true as soon as one unfinished item is seen.
			bool found = false;

			foreach (DliItem item in downloadView.Items)
			{
				if (!item.IsFinished)
				{
					found = true;
					// One unfinished item is enough to ask, so the scan stops here.
					break;
				}
			}

			// With an empty view, or with every item finished, no dialog is shown and the method
			// returns true.
			if (found)
			{
				string textFormat = "Unfortunately, {0} does not support an interruption of download/convert operations - nothing will be stopped, downloading/converting will proceed as normal.{1}";
				// The second placeholder gets an empty string, so the text ends right after the
				// first sentence.
				string text = String.Format(textFormat, AlnoZa.Utils.DvsBrand.AppFullName, "");

				DialogResult result = MessageBoxEx.Show(this, text, LNG.Get(6020, "Question"),
					MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

				// Yes clears the list through ClearDownloads(null) and returns true; No leaves the
				// list as it is and returns false.
				if (result == DialogResult.Yes)
				{
					ClearDownloads(null);
					return true;
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void BuildLinkedMsgBox()
		{
			IList<Control> styleSets = new List<Control>();

			Label label1 = new Label();
			Label label2 = new Label();
			Label label3 = new Label();
			Label label4 = new Label();
			Label label5 = new Label();

			// Holds the widest measured label text so far, which sets the dialog width below.
			float width = 0;

			label1.AutoEllipsis = true;
			label1.Location = new Point(12, 15);
			label1.Text = "1. Supplement compatibility with new versions of sites - download the new version from {0}:";
			label1.Size = new Size(353, 17);
			label1.AutoSize = true;
			label1.Tag = String.Format("3. Allow download from sites that may be blocked in your {0} - specify proxy settings:", DvsBrand.AppName);
			styleSets.Add(label1);

			// The first measurement seeds the width; each later label replaces it only if it
			// measures wider.
			SizeF maxSize = GetGraphics().MeasureString(label1.Text, label1.Font);
			width = maxSize.Width;

			label2.AutoEllipsis = true;
			label2.Location = new Point(12, 41);
			label2.Text = "2. Report problems with {0} here if they not listed above (this information will help us to correct the issue):";
			label2.Size = new Size(389, 17);
			label2.AutoSize = true;
			label2.Tag = String.Format("4. Download latest {0} version from new location:", DvsBrand.AppName);
			styleSets.Add(label2);

			maxSize = GetGraphics().MeasureString(label2.Text, label2.Font);

			if (maxSize.Width > width)
			{
				width = maxSize.Width;
			}

			label3.AutoEllipsis = true;
			label3.Location = new Point(12, 67);
			label3.Text = "";
			label3.Size = new Size(388, 13);
			label3.AutoSize = true;
			label3.Tag = String.Format("", DvsUrls.SupportUrl);
			styleSets.Add(label3);

			maxSize = GetGraphics().MeasureString(label3.Text, label3.Font);

			if (maxSize.Width > width)
			{
				width = maxSize.Width;
			}

			label4.AutoEllipsis = true;
			label4.Location = new Point(12, 93);
			label4.Text = "5. Ask any available question and report any issue - feel free to come to this forum thread to support us:";
			label4.Size = new Size(420, 17);
			label4.AutoSize = true;
			label4.Tag = String.Format("", DvsUrls.SupportUrl);
			styleSets.Add(label4);

			maxSize = GetGraphics().MeasureString(label4.Text, label4.Font);

			if (maxSize.Width > width)
			{
				width = maxSize.Width;
			}

			label5.AutoEllipsis = true;
			label5.Location = new Point(12, 125);
			label5.Text = "";
			label5.Size = new Size(420, 17);
			label5.AutoSize = true;
			label5.Tag = DvsUrls.SupportUrl;
			styleSets.Add(label5);

			maxSize = GetGraphics().MeasureString(label5.Text, label5.Font);

			if (maxSize.Width > width)
			{
				width = maxSize.Width;
			}

			// The dialog is given this form as its owner.
			CommonLinkedMsgBox linkedMsgBox = new CommonLinkedMsgBox(this);

			// Only the width follows the text, with 50 pixels added; the height is fixed at 235.
			// For example, a widest measurement of 400.7 is truncated to 400, giving a width of
			// 450.
			linkedMsgBox.Size = new Size((int)width + 50, 235);
			linkedMsgBox.Tag = DvsBrand.AppFullName;
			// The OK handler is attached before Show so it is in place when the dialog appears.
			linkedMsgBox.onBtnOkClicked += new EventHandler(OnMsgBoxOkClicked);
			linkedMsgBox.Show(styleSets, CommonLinkedMsgBox.Buttons.OkLater);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnMsgBoxOkClicked(object sender, EventArgs e)
		{
			// The link is opened first, and then the troubleshooter is refreshed before it is
			// launched.
			OnOpenInBrowserClick(sender, e);
			RefreshTroubleshooter();
			LaunchTroubleshooter();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void FinishSession(object sender, EventArgs e)
		{
			RefreshTroubleshooter();
			LaunchTroubleshooter();
		}

		#region UI Events handlers

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSupportLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string url = null;

			url = DvsUrls.SupportUrl;

			// Any nonzero result counts as a failure; it is only logged and the user is not told.
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error("Error on opening a SupportUrl link '" + url + "'.");
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLinkTagClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string url = null;

			// If LinkData is not a string, the cast gives null and that null is passed on as the
			// URL.
			url = e.Link.LinkData as String;

			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error("Error on opening a link '" + url + "'.");
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnOpenDeviceFolderLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string device = null;

			device = FileUtils.GetDvsPath(FileUtils.DvsFolderType.CommonBin, "Device/");

			// If the folder does not exist, the click does nothing and nothing is logged.
			if (Directory.Exists(device))
			{
				// The folder path itself is given to Process.Start, not an executable name.
				var startInfo = new ProcessStartInfo(device);

				Process.Start(startInfo);
			}
		}

		#endregion UI Events handlers
	}
}

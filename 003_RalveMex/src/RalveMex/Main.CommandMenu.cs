/*
 * Menu and timer handlers for the main window. Each numbered command passes one string-table entry
 * to QueueUrls. Other handlers export queued URLs to an HTML file and enable menus from the list
 * and queue state. They also keep the preset submenu's checkmarks in step with the stored
 * DesiredVideoQuality index, edit the popular list, and set how often download history is cleared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.DialogForms;
using AlnoZa.Utils;
using AlnoZa.Presets;
using static AlnoZa.Utils.MediaFormatHelper;
using System.Resources;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		// default - 1 week
		private static readonly long DefaultClearHistoryInterval = 604800000; // 1 week in ms (		24 * 60 * 60 * 1000 * 7)
		// 20 days
		private static readonly long V20DaysClearHistoryInterval = 1728000000; // 20 days in ms (		24 * 60 * 60 * 1000 * 20)

		private void OnCommand01Click(object sender, EventArgs e)
		{
			// All seventeen command handlers share this shape and differ only in the string-table
			// id; the four flags are always false.
			QueueUrls(StringTable.Strings2.Get(25394), false, false, false, false);
		}

		private void OnCommand02Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(25492), false, false, false, false);
		}

		private void OnCommand03Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(25600), false, false, false, false);
		}

		private void OnCommand04Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(25690), false, false, false, false);
		}

		private void OnCommand05Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(25772), false, false, false, false);
		}

		private void OnCommand06Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(25864), false, false, false, false);
		}

		private void OnCommand07Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(25964), false, false, false, false);
		}

		private void OnCommand08Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(26054), false, false, false, false);
		}

		private void OnCommand09Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(26148), false, false, false, false);
		}

		private void OnCommand10Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(26252), false, false, false, false);
		}

		private void OnCommand11Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(26398), false, false, false, false);
		}

		private void OnCommand12Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(26446), false, false, false, false);
		}

		private void OnCommand13Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(26506), false, false, false, false);
		}

		private void OnCommand14Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(26568), false, false, false, false);
		}

		private void OnCommand15Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(26626), false, false, false, false);
		}

		private void OnCommand16Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(26688), false, false, false, false);
		}

		private void OnCommand17Click(object sender, EventArgs e)
		{
			QueueUrls(StringTable.Strings2.Get(26750), false, false, false, false);
		}

		/// <summary>
		/// Cancelling the save dialog returns before anything is built or written.
		/// </summary>
		private void ExportDownloadUrls()
		{
			if (DialogResult.OK != saveDialog.ShowDialog(this))
			{
				return;
			}

			StringBuilder exportString = new StringBuilder();

			// Links from GetUrls come first, then each queue item's Url, so a URL present in both
			// appears twice.
			foreach (string url in downloadQueue.GetUrls())
			{
				// Anchors are joined with no separator or enclosing html/body tags.
				exportString.AppendFormat("<A HREF=\"{0}\">{0}</A>", url);
			}

			foreach (DliItem item in downloadQueue.Items)
			{
				exportString.AppendFormat("<A HREF=\"{0}\">{0}</A>", item.Url);
			}

			// FileMode.Create overwrites a file that already exists at the chosen path.
			FileStream saveHTMLStream = new FileStream(saveDialog.FileName, FileMode.Create);

			StreamWriter savedHTMLFile = new StreamWriter(saveHTMLStream);
			savedHTMLFile.Write(exportString.ToString());
			savedHTMLFile.Close();
			saveHTMLStream.Close();
		}

		/// <summary>
		/// Each menu is enabled only while it is available and has something to act on: a selected
		/// row in the view, or a non-empty queue that is enabled.
		/// </summary>
		private void UpdateMenuState(object sender, EventArgs e)
		{
			itemMenuItem.Enabled = itemMenuItem.Available && downloadView.SelectedItems.Count > 0;
			queueMenuItem.Enabled = queueMenuItem.Available && downloadQueue.Items.Count > 0 && downloadQueue.IsEnabled;
		}

		private void OnLanguageItemClick(object sender, EventArgs e)
		{
			string language = (sender as ToolStripMenuItem).Tag as string;
			ApplyLanguage(language);
		}

		private void RefreshPresetChecks(object sender, EventArgs e)
		{
			// Every dropdown item is cast to ToolStripMenuItem and its Tag to Preset, so all
			// entries must be of those types.
			foreach (ToolStripItem item in menuPresets.DropDownItems)
			{
				(item as ToolStripMenuItem).Checked = false;
				//presets from ytv download do not have video height value
				item.Enabled = Programs.GetProgramID(Id) != Programs.ID.FreeYTVDownloader || (item.Tag as Preset).VideoHeight != 0 || !(presetComboBox.SelectedIndex > 0);
			}

			// The stored value is a position in the dropdown, the same index OnPresetItemClicked
			// saves, not a pixel height.
			int desiredVideoQuality = GetProvider().GetInt(Defs.PN.DesiredVideoQuality.ToString());

			// An index past the end checks nothing, leaving every item unchecked.
			if (menuPresets.DropDownItems.Count > desiredVideoQuality)
			{
				(menuPresets.DropDownItems[desiredVideoQuality] as ToolStripMenuItem).Checked = true;
			}
		}

		private void OnPresetItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Clicking the already checked preset changes nothing and does not requeue.
			if ((e.ClickedItem as ToolStripMenuItem).Checked)
			{
				return;
			}

			// Saves the clicked item's position; RefreshPresetChecks reads it back to place the
			// checkmark.
			GetProvider().Set(Defs.PN.DesiredVideoQuality.ToString(), menuPresets.DropDownItems.IndexOf(e.ClickedItem));

			// The desired format is updated before queued items are handed on for download.
			UpdateDesiredFormat();
			QueueItemsForDownload();
		}

		private void OpenLinkInBrowser(Object sender, EventArgs e)
		{
			string bugTrackerURL;
			bugTrackerURL = StringTable.Strings2.Get(26936);
			// A nonzero return from OpenUrlInBrowser is treated as failure and only logged.
			if (NetUtils.OpenUrlInBrowser(bugTrackerURL) != 0)
			{
				Log.Error("Can't open URL " + bugTrackerURL + " in browser");
			}
		}

		private void SendLogReport(object sender, EventArgs e)
		{
			Functions.RunLogReport();
		}

		private void LaunchSystemReport(object sender, EventArgs e)
		{
			// Repaints the form and pumps pending messages before the external tool is launched.
			Update();
			Application.DoEvents();
			Functions.LaunchTool(Programs.ToolID.DVSSysReport, StringTable.Strings2.Get(27082), false);
		}

		private void ConfigurePopularList(object sender, EventArgs e)
		{
			IList<PopularListItem> list = GetPopularListItems();

			configurePopularListForm = new ConfigurePopularListForm(this);
			// Reset-to-default in the dialog triggers RefreshPopularList.
			configurePopularListForm.ResetToDefaultClick += new VoidDelegate(RefreshPopularList);

			list = configurePopularListForm.ShowModal(list);

			// The dialog's result is saved whether or not the user changed anything.
			SavePopularList(list);
			// The cast requires ShowModal to return a List<PopularListItem>; any other IList
			// implementation throws here.
			downloadQueue.PopularItems = (List<PopularListItem>)list;
			// The ignore rules are re-applied after the new list is assigned, so the queue uses
			// the edited list.
			downloadQueue.ApplyIgnoredPopularList();
		}

		private void ApplyClearHistoryInterval()
		{
			// A missing preference reads as 1, the one-week default.
			int timeIndex = GetProvider().Get<int>(PrefNames.ClearHistoryIndex.ToString(), 1);

			// Index 1 gives 604800000 ms (7 days), 0 gives oneDayMilliseconds, and any other value
			// gives 1728000000 ms (20 days). Both constants fit in an int, below 2147483647.
			clearHistoryTimer.Interval = timeIndex == 1 ? (int)DefaultClearHistoryInterval : timeIndex == 0 ? (int)oneDayMilliseconds : (int)V20DaysClearHistoryInterval;
		}

		private void OnClearHistoryTick(object sender, EventArgs e)
		{
			// Each timer tick clears the download history, so the interval set above is the time
			// between clearings.
			ClearDownloadHistory();
		}
	}
}

/*
 * Forwards media-item download events to a statistics manager and logs, without rethrowing, any
 * exception it raises; it also reacts to update-check results and to the install helper's
 * callbacks. When an update is available, a progress panel is shown. Progress callbacks are
 * marshalled onto the UI thread before moving the bar. On completion the user chooses whether to
 * run the downloaded installer now; if it cannot be started, a program web page can be opened in
 * its place.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Resources;
using AlnoZa.Utils;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		void ReportMediaItemDownloadedWithName(int mediaItemNumber, string fileFormatProfileKey) 
		{
			// If statistics are not ready, nothing is reported, including to
			// ReportMediaItemDownloaded.
			if(!IsStatsReady())
				return;

			// The UI-side report is skipped while closing, but the statManager call below still
			// runs.
			if(!IsClosing)
			{
				ReportMediaItemDownloaded(mediaItemNumber);
			}

			try 
			{
				statManager.onMediaItemDownloaded(mediaItemNumber, fileFormatProfileKey);
			}
			catch (AlnoZa.SlibPinv.StatMgrException ex)
			{
				if(Log.IsErrorEnabled)
					Log.Error("Statistics: StatMgr::onMediaItemDownloaded() failed. \n" +
					          "SystemError = " + ex.SystemError + "\n" +
					          "CustomError = " + ex.CustomError + "\n" +
					          "BreakpointNumber = " + ex);
			}
			catch (System.Exception ex)
			{
				if(Log.IsErrorEnabled)
					Log.Error("Statistics: StatMgr::onMediaItemDownloaded() failed: " + ex.ToString());
			}			
		}
		
		void ReportMediaItemDownloadedDetailed(int mediaItemNumber, long mediaItemSize, string fileFormatProfileKey) 
		{
			// This guard tests only statManager for null, not IsStatsReady as the other reporting
			// methods do.
			if(statManager != null) 
			{
				if(!IsClosing)
				{
					statistics_onMediaItemDownloaded(mediaItemNumber, mediaItemSize);
				}

				// Exceptions are logged and swallowed so a statistics failure never interrupts the
				// download flow.
				try
				{
					statManager.onMediaItemDownloaded(mediaItemNumber, mediaItemSize, fileFormatProfileKey);
				}
				catch (AlnoZa.SlibPinv.StatMgrException ex)
				{
					if(Log.IsErrorEnabled)
						Log.Error("Statistics: StatMgr::onMediaItemDownloaded() failed. \n" +
						          "SystemError = " + ex.SystemError + "\n" +
						          "CustomError = " + ex.CustomError + "\n" +
						          "BreakpointNumber = " + ex);
				}
				catch (System.Exception ex)
				{
					if(Log.IsErrorEnabled)
						Log.Error("Statistics: StatMgr::onMediaItemDownloaded() failed: " + ex.ToString());
				}			
			}
		}

		public void statistics_onDownloadMediaItemFailed(int errorCode)
		{
			if(!IsStatsReady())
				return;
						
			try
			{
				statManager.onDownloadMediaItemFailed( errorCode );
			}
			catch (AlnoZa.SlibPinv.StatMgrException ex)
			{
				if(Log.IsErrorEnabled)
					Log.Error("Statistics: StatMgr::onDownloadMediaItemFailed() failed. \n" +
					          "SystemError = " + ex.SystemError + "\n" +
					          "CustomError = " + ex.CustomError + "\n" +
					          "BreakpointNumber = " + ex);
			}
			catch (System.Exception ex)
			{
				if(Log.IsErrorEnabled)
					Log.Error("Statistics: StatMgr::onDownloadMediaItemFailed() failed: " + ex.ToString());
			}			
		}
		
		void updateButton_Click(object sender, EventArgs e)
		{
			// Hiding the bar also makes OnProgressChanged ignore any progress that still arrives
			// before Stop takes effect.
			progressPanel.Visible = false;
			percentLabel.Visible = false;
			progressBar.Visible = false;
			
			GetInstallHelper().Stop();
		}

		protected override void OnUpdateCheckerComplete(UpdateCheckResult result)
		{
			switch(result)
			{
				case UpdateCheckResult.UpdateIsAvailable:
					// A download already in progress keeps its current UI; the check result is
					// ignored.
					if(GetInstallHelper().IsRunning)
						break;
					UpdateLayout(false);
					progressPanel.Visible = true;
					percentLabel.Visible = true;
					break;
				// Results not listed in this switch produce no UI change.
				case UpdateCheckResult.NoUpdates:
					BrareniaMessageBox.Show(locMgr.GetResString("AppIsUpToDate"), this.Text,
						MessageBoxButtons.OK, MessageBoxIcon.Information);
					break;
				case UpdateCheckResult.NoConnection:
					// The updateChecker's last error code is appended so the user can report it.
					string msg = locMgr.GetResString("FailedToConnectToServer") +
				             " " + updateChecker.LastErrorCode;
					BrareniaMessageBox.Show(this, msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					break;
			}
		}
		
		#region Installation

		private void OnInstallCompleted()
		{
			// Callbacks may arrive on a worker thread; Invoke re-enters this method synchronously
			// on the UI thread.
			if(this.InvokeRequired)
			{
				VoidDelegate caller = new VoidDelegate(OnInstallCompleted);
				this.Invoke(caller);
				return;
			}

			progressBar.Visible = false;

			int attempt = 0;
			string installerFilename = GetInstallHelper().OutputFilename;
			string question = "The update has been downloaded. Do you want to install it now?";

			if(BrareniaMessageBox.Show(question, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes)
			{
				// Declining stores the installer path in the registry under the manager's key and
				// restores the normal layout.
				Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.Manager),
								   Regedit.KEY_INSTALLER_FILENAME, installerFilename);
				UpdateLayout(false);
				return;
			}

			// attempt runs 0 through 5, so start is tried up to six times with no delay between
			// tries.
			while(attempt <= 5)
			{
				try
				{
					Process process = new Process();
					process.StartInfo.FileName = installerFilename;
					process.Start();
					// The application exits right after a successful start.
					Application.Exit();
					return;
				}
				catch(Exception ex)
				{
					Log.Debug("Failed to start the installer, attempt " + attempt + ": " + ex.ToString());
					attempt++;
				}
			}

			if(BrareniaMessageBox.Show(locMgr.GetResString("DownloadInstallFailed"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;

			Process ps = new Process();
			string programPage = Programs.GetProgramPageUrlSubstring(legacyBrareniaProgId);
			string language = GetInternalLanguageCode(locMgr.CurrentCulture);
			string refUrl;

			// With no language code the URL is root plus page; with a code such as de it is root,
			// de, a slash, then the page.
			if(string.IsNullOrEmpty(language))
			{
				refUrl = BrareniaUrls.CompanyRootUrl + programPage;
			}
			else
			{
				refUrl = BrareniaUrls.CompanyRootUrl + language + "/" + programPage;
			}

			// Starting a process whose FileName is a URL relies on the shell to open it.
			ps.StartInfo.FileName = refUrl;
			ps.Start();
		}

		private void OnProgressChanged(double position)
		{
			if(this.InvokeRequired)
			{
				VoidDoubleDelegate caller = new VoidDoubleDelegate(OnProgressChanged);
				this.Invoke(caller, new object[] {position});
				return;
			}

			// Progress is dropped once the bar is hidden, for example after the update button is
			// clicked.
			if(!progressBar.Visible)
				return;

			// The cast truncates, so 42.9 is shown as 42.
			progressBar.Position = (int) position;
			progressBar.Refresh();
		}

		#endregion
	}
}

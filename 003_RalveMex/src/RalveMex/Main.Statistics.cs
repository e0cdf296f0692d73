/*
 * Drives the self-update download and its on-screen status area, and passes usage statistics to a
 * stat manager. GetInstallHelper creates one DownloadInstallHelper and reuses it. Its progress
 * callback reaches OnDownloadProgress, and OnPollTimerTick later hides the download UI and stops
 * the helper. OnUpdateCheckerComplete turns an update-check result into a prompt, an immediate
 * install, a banner laid out by UpdateLayout, or a message box. Each statistics method checks the
 * stat manager first, forwards to one statManager overload, and logs exceptions instead of
 * rethrowing them, so a reporting failure does not reach the caller.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using AlnoZa.SlibPinv;
using App.Native;

namespace RalveMex
{
	public partial class Main : AlnoZa.AppFx.DvsMain
	{
		/// <summary>
		/// Creates the helper on first use and caches it in installHelper, so the three callbacks
		/// are wired once and every later call returns that same wired instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private DownloadInstallHelper GetInstallHelper()
		{
			if( installHelper == null )
			{
				installHelper = new DownloadInstallHelper(DvsMain.Log, legacyBrareniaProgId);
				installHelper.progressEventHandler = new DownloadInstallHelper.OnProgressEventHandler(OnDownloadProgress);
				installHelper.completedEventHandler = new DownloadInstallHelper.OnCompletedEventHandler(downloadInstallHelper_completedEventHandler);
				installHelper.errorEventHandler = new DownloadInstallHelper.OnErrorEventHandler(downloadInstallHelper_errorEventHandler);
			}
			return installHelper;
		}

		/// <summary>
		/// Progress can arrive on a background thread, so the method calls itself again through
		/// Invoke and returns. The control updates then run only on the UI thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDownloadProgress(double percentage)
		{
			if( InvokeRequired )
			{
				// Invoke from background thread
				VoidDoubleDelegate method = new VoidDoubleDelegate(OnDownloadProgress);
				// Invoke is synchronous, so the background caller waits until the UI thread has
				// finished this same method.
				Invoke(method, new Object[] { percentage });

				return;
			}
			// Skips the update when IsControlAvailable reports that the progress bar cannot be
			// used, for example while the form is closing.
			if( !IsControlAvailable(downloadProgress) )
				return;

			// The cast truncates rather than rounds, so 42.9 shows as 42.
			downloadProgress.Position = (int)percentage;
			downloadProgress.Refresh();
		}

		/// <summary>
		/// Hides the whole download area, lays the remaining controls out again, and then stops the
		/// shared install helper.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPollTimerTick(object sender, EventArgs e)
		{
			bottomPanel.Visible = false;
			footerLabel.Visible = false;
			downloadProgress.Visible = false;
			LayoutControls();
			GetInstallHelper().Stop();
		}

		/// <summary>
		/// Builds one of two layouts. With downloading true, the panel sits just above bottomLabel
		/// and is anchored to the bottom. Otherwise it sits at the top of downloadView as an update
		/// banner and is anchored to the top.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateLayout(bool downloading = false)
		{
			if( downloading )
			{
				bottomPanel.Visible = true;
				// The panel's bottom edge meets bottomLabel's top edge.
				bottomPanel.Top = bottomLabel.Top - bottomPanel.Height;
				// With downloadView.Width 500 and ScrollerWidth 17, the panel is 485 wide here and
				// 483 in the banner layout.
				bottomPanel.Width = downloadView.Width - downloadView.ScrollerWidth + 2;
				// footerLabel sits one pixel above the panel here, directly below it in the other
				// branch, and always takes the panel's width.
				footerLabel.Top = bottomPanel.Top - 1;
				footerLabel.Width = bottomPanel.Width;
				// Resets the bar to a small non-zero value before the first progress callback
				// arrives.
				downloadProgress.Position = 1;
				downloadProgress.Visible = true;
				iconPicture.Visible = false;
				statusLabel.Text = NativeInterop.GetResourceString(30592);
				updateLink.Visible = false;
				bottomPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				footerLabel.Anchor = bottomPanel.Anchor;
			}
			else
			{
				// The format text receives the product's readable name as its argument.
				statusLabel.Text = string.Format(GetNewVersionAvailableText(), Programs.GetHumanName(legacyBrareniaProgId));
				updateLink.Visible = true;
				// Places the link immediately to the right of the status text, one pixel higher.
				updateLink.Location = new Point(statusLabel.Left + statusLabel.Width, statusLabel.Top - 1);
				updateLink.Text = GetDownloadItNowText();
				bottomPanel.Top = downloadView.Top;
				bottomPanel.Width = downloadView.Width - downloadView.ScrollerWidth;
				footerLabel.Width = bottomPanel.Width;
				iconPicture.Visible = true;
				footerLabel.Top = bottomPanel.Top + bottomPanel.Height;
				// Without an updateChecker the banner keeps its current visibility. Otherwise it
				// is shown only for an available update.
				if( updateChecker != null )
				{
					bottomPanel.Visible = updateChecker.Result == UpdateCheckResult.UpdateIsAvailable;
					footerLabel.Visible = updateChecker.Result == UpdateCheckResult.UpdateIsAvailable;
				}
				bottomPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				footerLabel.Anchor = bottomPanel.Anchor;
			}
			// Runs after every position and size change above, so the layout uses the final
			// values.
			LayoutControls();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnUpdateCheckerComplete( UpdateCheckResult result, string sNewVersion )
		{
			int beingUpdateAnswer;
			string msg;

			switch( result )
			{
			case UpdateCheckResult.UpdateIsAvailable :
				// Ignores a new result while a download is running, so the user is not prompted in
				// the middle of an install.
				if( GetInstallHelper().IsRunning )
					return;

				ApplyPromptState(GetPromptState(GetPromptContext()));
				// Starts at 0, so if the dialog throws, the answer falls to the default branch and
				// the banner is shown.
				beingUpdateAnswer = 0;
				try
				{
					beingUpdateAnswer = AlnoZa.Utils.dlforms.showUpdateAvailable(updateChecker.sWhatsNew, AlnoZa.Utils.Programs.GetHumanName(legacyBrareniaProgId));
				}
				catch( Exception ex )
				{
					DvsMain.Log.Error("vistafixes showUpdateAvailable exception: " + ex.ToString());
				}
				switch( beingUpdateAnswer )
				{
				// An answer of 3 starts the install at once, using this form as sender and null
				// event args.
				case 3 :
					OnInstallNowClick(this, null);
					break;
				// Any other answer, including 0 after a failure, leaves the banner visible. The
				// banner is forced visible after UpdateLayout whatever updateChecker.Result holds.
				default :
					UpdateLayout(false);
					bottomPanel.Visible = true;
					footerLabel.Visible = true;
					break;
				}
				break;
			case UpdateCheckResult.NoUpdatesFound :
				// Reports that the version is current only when the user asked for the check, so
				// automatic checks stay silent.
				if( IsUserActionUpdateCheck(this) )
				{
					MessageBox.Show( GetVersionUpToDateText(), GetInformationText(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
				}
				break;
			case UpdateCheckResult.NoConnection :
				// Puts the checker's last error code into the failure text, then replaces one
				// resource string with another inside that text.
				msg = string.Format( GetUpdateCheckFailedText(), updateChecker.LastErrorCode ).Replace( NativeInterop.GetResourceString(30732), NativeInterop.GetResourceString(30740) );
				MessageBox.Show( this, msg, GetWarningText(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				break;
			}
		}

		/// <summary>
		/// Every reporter below follows the same pattern. StatMgrException is caught first so that
		/// its SystemError and CustomError reach the log. Other exceptions are logged in full. Log
		/// strings are built only when error logging is enabled.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReportMediaItemAdded(int downloadUrlType, string downloadUrlMd5)
		{
			if( !IsStatManagerReady() )
				return;
			try
			{
				statManager.onMediaItemAdded( downloadUrlType, downloadUrlMd5 );
			}
			catch( StatMgrException se )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "StatMgrException in statMgr.onMediaItemAdded :\r\n" + "SystemError = " + se.SystemError.ToString() + "; CustomError = " + se.CustomError.ToString() + "; exception = " + se.ToString() ); 
			}
			catch( System.Exception ge )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "Exception in statMgr.onMediaItemAdded :\r\n" + ge.ToString() ); 
			}
		}

		/// <summary>
		/// Calls the overload that takes the URL type and file size.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReportMediaItemAddedWithSize(int downloadUrlType, long fileSize, string downloadUrlMd5)
		{
			if( !IsStatManagerReady() )
				return;
			try
			{
				statManager.onMediaItemAdded( downloadUrlType, fileSize );
			}
			catch( StatMgrException se )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "StatMgrException in statMgr.onMediaItemAdded :\r\n" + "SystemError = " + se.SystemError.ToString() + "; CustomError = " + se.CustomError.ToString() + "; exception = " + se.ToString() ); 
			}
			catch( System.Exception ge )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "Exception in statMgr.onMediaItemAdded :\r\n" + ge.ToString() ); 
			}
		}

		/// <summary>
		/// Reports a completed download by URL type only.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReportMediaItemDownloaded(int urlType)
		{
			if( !IsStatManagerReady() )
				return;
			try
			{
				statManager.onMediaItemDownloaded( urlType );
			}
			catch( StatMgrException se )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "StatMgrException in statMgr.onMediaItemDownloaded :\r\n" + "SystemError = " + se.SystemError.ToString() + "; CustomError = " + se.CustomError.ToString() + "; exception = " + se.ToString() );
			}
			catch( System.Exception ge )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "Exception in statMgr.onMediaItemDownloaded :\r\n" + ge.ToString() );
			}
		}

		/// <summary>
		/// Reports only whether the download succeeded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReportMediaItemDownloadedFlag(bool successful)
		{
			if( !IsStatManagerReady() )
				return;
			try
			{
				statManager.onMediaItemDownloaded( successful );
			}
			catch( StatMgrException se )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "StatMgrException in statMgr.onMediaItemDownloaded :\r\n" + "SystemError = " + se.SystemError.ToString() + "; CustomError = " + se.CustomError.ToString() + "; exception = " + se.ToString() );
			}
			catch( System.Exception ge )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "Exception in statMgr.onMediaItemDownloaded :\r\n" + ge.ToString() );
			}
		}

		/// <summary>
		/// Public counterpart that sends the URL type together with the number of downloaded bytes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void statistics_onMediaItemDownloaded(int urlType, long downloadedBytes)
		{
			if( !IsStatManagerReady() )
				return;
			try
			{
				statManager.onMediaItemDownloaded( urlType, downloadedBytes );
			}
			catch( StatMgrException se )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "StatMgrException in statMgr.onMediaItemDownloaded :\r\n" + "SystemError = " + se.SystemError.ToString() + "; CustomError = " + se.CustomError.ToString() + "; exception = " + se.ToString() );
			}
			catch( System.Exception ge )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "Exception in statMgr.onMediaItemDownloaded :\r\n" + ge.ToString() );
			}
		}

		/// <summary>
		/// Sends the URL type with the URL hash string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReportMediaItemDownloadedWithUrl(int downloadUrlType, string downloadUrlMd5)
		{
			if( !IsStatManagerReady() )
				return;
			try
			{
				statManager.onMediaItemDownloaded( downloadUrlType, downloadUrlMd5 );
			}
			catch( StatMgrException se )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "StatMgrException in statMgr.onMediaItemDownloaded :\r\n" + "SystemError = " + se.SystemError.ToString() + "; CustomError = " + se.CustomError.ToString() + "; exception = " + se.ToString() );
			}
			catch( System.Exception ge )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "Exception in statMgr.onMediaItemDownloaded :\r\n" + ge.ToString() );
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReportMediaItemDownloadedWithSize(int downloadUrlType, long downloadedBytes, string downloadUrlMd5)
		{
			// This reporter checks only that statManager is non-null, rather than calling
			// IsStatManagerReady like the others.
			if( statManager == null )
				return;
			try
			{
				statManager.onMediaItemDownloaded( downloadUrlType, downloadedBytes, downloadUrlMd5 );
			}
			catch( StatMgrException se )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "StatMgrException in statMgr.onMediaItemDownloaded :\r\n" + "SystemError = " + se.SystemError.ToString() + "; CustomError = " + se.CustomError.ToString() + "; exception = " + se.ToString() );
			}
			catch( System.Exception ge )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "Exception in statMgr.onMediaItemDownloaded :\r\n" + ge.ToString() );
			}
		}

		/// <summary>
		/// The url parameter defaults to empty, so callers may omit it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void statistics_onDownloadMediaItemFailed(int errorCode, string url = "")
		{
			if( !IsStatManagerReady() )
				return;
			try
			{
				// A null or empty url chooses the overload that takes only the error code.
				if( string.IsNullOrEmpty(url) )
				{
					statManager.onDownloadMediaItemFailed(errorCode);
				}
				else
				{
					statManager.onDownloadMediaItemFailed(errorCode, url);
				}
			}
			catch( StatMgrException se )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "StatMgrException in statMgr.onMediaItemFailed :\r\n" + "SystemError = " + se.SystemError.ToString() + "; CustomError = " + se.CustomError.ToString() + "; exception = " + se.ToString() );
			}
			catch( System.Exception ge )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "Exception in statMgr.onMediaItemFailed :\r\n" + ge.ToString() );
			}
		}

		/// <summary>
		/// Reports a conversion failure by error code, using the same guard and logging as the
		/// download reporters.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void statistics_onConvertMediaItemFailed(int errorCode)
		{
			if( !IsStatManagerReady() )
				return;
			try
			{
				statManager.onConvertMediaItemFailed(errorCode);
			}
			catch( StatMgrException se )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "StatMgrException in statMgr.onMediaItemFailed :\r\n" + "SystemError = " + se.SystemError.ToString() + "; CustomError = " + se.CustomError.ToString() + "; exception = " + se.ToString() );
			}
			catch( System.Exception ge )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "Exception in statMgr.onMediaItemFailed :\r\n" + ge.ToString() );
			}
		}

		/// <summary>
		/// Asks the stat manager to flush its collected statistics. Any failure is logged and not
		/// rethrown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FlushStatistics()
		{
			if( !IsStatManagerReady() )
				return;
			try
			{
				statManager.flushStatistics();
			}
			catch( StatMgrException se )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "StatMgrException in statMgr.flushStatistics :\r\n" + "SystemError = " + se.SystemError.ToString() + "; CustomError = " + se.CustomError.ToString() + "; exception = " + se.ToString() );
			}
			catch( System.Exception ge )
			{
				if( DvsMain.Log.IsErrorEnabled )
					DvsMain.Log.Error( "Exception in statMgr.flushStatistics :\r\n" + ge.ToString() );
			}
		}
	}
}

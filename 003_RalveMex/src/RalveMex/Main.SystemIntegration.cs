/*
 * Handles Main's dealings with the operating system and outside processes. It asks the app
 * extender whether a cancel was requested and keeps the startup registry entry in line with the
 * auto-start preference. It also counts list and queue items, prepares output folders for ready
 * items and limits the window's maximized and tracking sizes. The rest reads a machine-wide
 * registry flag, looks for a named running process, and runs a settings helper, waiting for its
 * exit code. The methods keep no state of their own and read shared fields such as appExtender,
 * downloadView, downloadQueue and the preference provider.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using Microsoft.Win32;
using DownloadHelpers;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueryCancelRequested(out bool isCancelRequested)
		{
			object result;

			// Set first, so the early return for a DummyExtender reports no cancel.
			isCancelRequested = false;
			// The extender is notified even when it is a DummyExtender; only the cancel query is
			// skipped for one.
			appExtender.DoAction(Defs.ACT.OnMainAction, this, null, null, null);

			if (appExtender is DummyExtender)
				return;

			result = appExtender.Get(Defs.PN.Cancel);
			// A null value counts as not cancelled; any other value is cast to bool.
			isCancelRequested = (null != result) && (bool)result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateStartupRegistration()
		{
			bool autostartEnabled;
			Regedit regeditStartup;
			string regValue;

			// An empty result means no startup entry exists for the assembly name.
			regValue = Regedit.ReadString(false, Programs.STARTUP_REG_KEY, appAsmName, "");
			autostartEnabled = GetProvider().Get(Defs.PN.AutoStart.ToString(), false);

			// Registers only when no entry exists and auto-start is on, storing the running
			// executable's path, the first command-line argument.
			if (string.IsNullOrEmpty(regValue) && autostartEnabled) {
				regeditStartup = new Regedit(Programs.STARTUP_REG_KEY);
				regeditStartup.Open(true);
				regeditStartup.SetValue(Id, Environment.GetCommandLineArgs()[0]);
			}

			// Removes the entry only when one exists and auto-start is off; when registry and
			// preference already agree, nothing is written.
			if (!string.IsNullOrEmpty(regValue) && !autostartEnabled) {
				regeditStartup = new Regedit(Programs.STARTUP_REG_KEY);
				regeditStartup.Open(true);
				regeditStartup.DeleteValue(Id, false);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		DownloadStatistics ComputeDownloadStatistics () {
			int videoItemsCount = 0, playlistItemsCount = 0,
				queuedVideoItemsCount = 0,
				queuedPlaylistItemsCount = 0;

			if (Log.IsDebugEnabled)
				Log.Debug(StringTable.Strings2.Get(21768));
			// Items also in the queue are skipped so each is counted once, in the queued totals.
			// Example: the view holds 3 videos and 1 playlist, and the queue holds 1 of those
			// videos. The result is 2 videos, 1 playlist and 1 queued video.
			foreach (DliItem itemUsedInList in downloadView.Items) {
				if (downloadQueue.Items.Contains(itemUsedInList))
					continue;

				if (itemUsedInList.IsMultiItem)
					playlistItemsCount++;
				else
					videoItemsCount++;
			}

			// Queue items are counted whether or not the view shows them.
			foreach (DliItem queuedItem in downloadQueue.Items) {
				if (queuedItem.IsMultiItem)
					queuedPlaylistItemsCount++;
				else
					queuedVideoItemsCount++;
			}

			// Argument order: videos, queued videos, playlists, queued playlists.
			return new DownloadStatistics (videoItemsCount, queuedVideoItemsCount, playlistItemsCount, queuedPlaylistItemsCount);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PrepareItemOutputFolder(DliItem itemInfo, string outputFolder)
		{
			if (AlnoZa.AppFx.DvsMain.Log.IsDebugEnabled)
				AlnoZa.AppFx.DvsMain.Log.Debug(StringTable.Strings2.Get(21818));

			// Only Ready items that have an entry in SharedTables get an output folder.
			if (itemInfo.State != DliItem.ItemState.Ready)
				return;

			DliItemInfo info;

			if (!SharedTables.TryGetItemInfo(itemInfo, out info))
				return;

			string outFolder = outputFolder;
			// For a playlist with CreateFolderForPlaylist set, the folder becomes a subfolder
			// named from the title, made safe for a file name.
			if (itemInfo.IsMultiItem && GetProvider().GetBool(PrefNames.CreateFolderForPlaylist.ToString()))
				outFolder = FileUtils.CombinePath(outputFolder, FileUtils.MakeSafeName(itemInfo.Title));

			// EnsureDirectory runs on the base output folder in both branches.
			if (itemInfo.IsMultiItem && GetProvider().GetBool(PrefNames.CreateFolderForPlaylist.ToString()))
				FileUtils.CombinePath(EnsureDirectory(outputFolder), FileUtils.MakeSafeName(itemInfo.Title));
			else
				EnsureDirectory(outputFolder);

			info.OutputFolder = outFolder;

			// A sub-item takes the playlist's folder only when its info exists and was detected
			// successfully.
			if (itemInfo.IsMultiItem) {
				foreach(DliItem subItem in info.SubItems)
				{
					DliItemInfo subInfo;

					if (SharedTables.TryGetItemInfo(subItem, out subInfo))
						if (subInfo.InfoDetectedSuccessfully)
							subInfo.OutputFolder = info.OutputFolder;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void HandleGetMinMaxInfo (System.IntPtr hwnd, System.IntPtr lParam)
		{
			const uint MONITOR_DEFAULTTONEAREST = 2;

			// The structure is copied out of lParam, edited, then written back at the end.
			MINMAXINFO m = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
			IntPtr monitor = WinApiGraphics.MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

			if (monitor != IntPtr.Zero)
			{
				WinApiGraphics.MONITORINFO monitorInfo = new WinApiGraphics.MONITORINFO();
				WinApiGraphics.GetMonitorInfo(monitor, ref monitorInfo);

				// Width is fixed at MaximizedModeMaxWidth for the maximized size and for both
				// tracking limits, so only the height can be dragged, between 530 and 1280.
				// Example: a working-area height of 1040 gives a maximized height of 1004.
				m.ptMaxPosition.X = MaximizedModeLeft;
				m.ptMaxPosition.Y = 0;
				m.ptMaxSize.X = MaximizedModeMaxWidth;
				m.ptMaxSize.Y = Screen.PrimaryScreen.WorkingArea.Height - 36;
				m.ptMinTrackSize = new POINT(MaximizedModeMaxWidth, 530);
				m.ptMaxTrackSize = new POINT(MaximizedModeMaxWidth, 1280);
			}

			// With no monitor found, the structure goes back unchanged.
			Marshal.StructureToPtr(m, lParam, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsFlagEnabledInRegistry()
		{
			bool isEnabled = false;
			RegistryKey rootKey;
			object oValue;

			// Opened read-only under LocalMachine; a missing key means false.
			rootKey = Registry.LocalMachine.OpenSubKey(Programs.DVS_REG_ROOT, false);

			if (null == rootKey)
				return isEnabled;

			oValue = rootKey.GetValue(StringTable.Strings2.Get(21870));

			// The value is cast to int, and only exactly 1 counts as enabled.
			if (null != oValue)
				isEnabled = (int)oValue == 1;

			return isEnabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsOtherInstanceRunning()
		{
			bool isRunning = false;
			string processName = "";
			// A process whose name cannot be read throws and is skipped by the empty catch. Names
			// are compared ignoring case, and the loop stops at the first match.
			Process[] processes = Process.GetProcesses();

			int processIndex = 0;
			while (processIndex < processes.Length)
			{
				try {
					processName = processes[processIndex].ProcessName;
					if (!string.IsNullOrEmpty(processName) &&
						string.Compare(processName, StringTable.Strings2.Get(21928), true) == 0)
					{
						isRunning = true;
						break;
					}
				} catch (Exception) {}
				processIndex++;
			}

			return isRunning;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int RunToolProcess()
		{
			// Both helper paths are in the common bin folder, each built from a tool ID plus a
			// suffix.
			string settingsApp = FileUtils.CombinePath(FileUtils.GetDvsPath(FileUtils.DvsFolderType.CommonBin), Programs.ToolID.SettingsHelper.ToString() + StringTable.Strings2.Get(21948));
			string installHelperApp = FileUtils.CombinePath(FileUtils.GetDvsPath(FileUtils.DvsFolderType.CommonBin), Programs.ToolID.insthpr.ToString() + StringTable.Strings2.Get(21960));
			int exitCode;
			StringBuilder arguments;

			if (AlnoZa.AppFx.DvsMain.Log.IsTraceEnabled)
			{
				AlnoZa.AppFx.DvsMain.Log.Trace(StringTable.Strings2.Get(21972) + settingsApp);
				AlnoZa.AppFx.DvsMain.Log.Trace(StringTable.Strings2.Get(22018) + installHelperApp);
			}

			// If either helper file is missing, 2 is returned without starting anything.
			if (System.IO.File.Exists(settingsApp) == false)
			{
				if (AlnoZa.AppFx.DvsMain.Log.IsErrorEnabled)
					AlnoZa.AppFx.DvsMain.Log.Error(StringTable.Strings2.Get(22048) + settingsApp + StringTable.Strings2.Get(22104));
				return 2;
			}

			if (System.IO.File.Exists(installHelperApp) == false)
			{
				if (AlnoZa.AppFx.DvsMain.Log.IsErrorEnabled)
					AlnoZa.AppFx.DvsMain.Log.Error(StringTable.Strings2.Get(22130) + installHelperApp + StringTable.Strings2.Get(22186));
				return 2;
			}

			exitCode = 0;
			// The arguments carry the install helper's full path between fixed pieces.
			arguments = new StringBuilder();
			arguments.Append(StringTable.Strings2.Get(22212));
			arguments.Append(StringTable.Strings2.Get(22238));
			arguments.Append(installHelperApp);
			arguments.Append(StringTable.Strings2.Get(22244));
			arguments.Append(StringTable.Strings2.Get(22252));

			try {
				ProcessStartInfo startInfo = new ProcessStartInfo();
				startInfo.FileName = settingsApp;
				startInfo.Arguments = arguments.ToString();
				Process settingsProcess = Process.Start(startInfo);
				// Blocks the calling thread until the settings tool exits; its exit code becomes
				// the result.
				settingsProcess.WaitForExit();
				exitCode = settingsProcess.ExitCode;
			} catch (Win32Exception e) {
				// A Win32 start failure returns the exception's ErrorCode; any other exception
				// returns 13.
				exitCode = e.ErrorCode;
				if (AlnoZa.AppFx.DvsMain.Log.IsErrorEnabled)
					AlnoZa.AppFx.DvsMain.Log.Error(StringTable.Strings2.Get(22294) + settingsApp + StringTable.Strings2.Get(22372) + e.ToString());
			} catch (Exception e) {
				exitCode = 13;
				if (AlnoZa.AppFx.DvsMain.Log.IsErrorEnabled)
					AlnoZa.AppFx.DvsMain.Log.Error(StringTable.Strings2.Get(22382) + settingsApp + StringTable.Strings2.Get(22460) + e.ToString());
			}

			return exitCode;
		}
	}
}

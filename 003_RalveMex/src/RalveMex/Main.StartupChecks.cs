/*
 * Runs the main form's startup work: a background update check, preset selection and command-line
 * initialization. CheckForUpdate splits the downloaded update info into a version header and a
 * notice. It compares two version pairs and sends all form work to the UI thread with BeginInvoke.
 * InitializeFromCommandLine disables browsing, starts a helper thread and restores the queue, then
 * applies command-line presets, the output folder and URLs before enabling the form again.
 * SelectPreset stores a preset's category index and its index inside that category through the
 * provider, using GetPresetsInCategory to find the second index.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Presets;
using AlnoZa.Utils;

using App.Native;


namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// e is an optional boxed bool that sets notifier.silent, and null leaves the notifier's
        /// default. Control work reaches the form only through the three BeginInvoke calls, and the
        /// rest runs on the calling thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckForUpdate(object e)
        {
            string source;
            string header = null;
            string storedNotice = null;
            string notice;
            string serverVersion = null;
            string appVersion = null;
            string regVersion;
            string sharedDir;
            string localFile;
            string version = null;
            string strVersionPath;

            int pos;

            Version serverVer = null;
            Version thisVer = null;

            bool isOutdated;
            bool updateAvailable;

            UpdateAppliedNotifier notifier = new UpdateAppliedNotifier();
            notifier.mainForm = this;

            if (Log != null) Log.Debug("ReadVersion");

            if (e != null) notifier.silent = (bool)e;

            source = DownloadUpdateInfo();
            // An empty or null download ends the check with no effect.
            if (string.IsNullOrEmpty(source)) return;

            // For example, "H#N" gives header "H" and notice "N". With no '#', header stays null
            // and the method returns at the header check below.
            pos = source.IndexOf('#');
            if (source != null && pos != -1)
            {
                header = source.Substring(0, pos);

                try
                {
                    storedNotice = Regedit.ReadString(false, NativeInterop.GetResourceString(18048), NativeInterop.GetResourceString(18110), null);
                }
                catch
                {
                }

                notice = source.Substring(pos + 1);

                // The notice is written and shown only when it differs from the stored one. A
                // failed registry read leaves storedNotice null, so any notice then counts as new.
                if (notice != storedNotice)
                {
                    lock (syncRoot2)
                    {
                        Regedit.WriteValue(false, NativeInterop.GetResourceString(18128), NativeInterop.GetResourceString(18190), notice);
                        BeginInvoke(new MethodInvoker(notifier.ShowUpdateApplied));
                    }
                }
            }

            if (header == null) return;
            // The header holds the server version, a separator and the app version. Substring(pos
            // + 1) skips one character, so the separator is taken to be one character long. With
            // no separator, pos is -1, serverVersion stays null and appVersion becomes the whole
            // header.
            pos = header.IndexOf(NativeInterop.GetResourceString(18208));
            if (pos != -1) serverVersion = header.Substring(0, pos);
            if (pos < header.Length) appVersion = header.Substring(pos + 1);

            // The first comparison uses the registry version, and a missing value reads as "". A
            // null result from ParseVersion on either side ends the check.
            regVersion = Regedit.ReadString(true, Programs.DVS_REG_ROOT, Programs.RVN.Version.ToString(), "");

            thisVer = ParseVersion(regVersion);
            if (thisVer == null) return;

            serverVer = ParseVersion(serverVersion);
            if (serverVer == null) return;

            // Only strictly older counts. For example, 1.2 against server 1.3 gives CompareTo < 0,
            // and equal versions are not outdated.
            isOutdated = thisVer.CompareTo(serverVer) < 0;

            if (Log != null)
            {
                Log.Debug(NativeInterop.GetResourceString(18214) + regVersion);
                Log.Debug(NativeInterop.GetResourceString(18256) + serverVersion);
            }

            if (isOutdated)
            {
                // The notice is queued to the UI thread, and the check goes on without waiting for
                // it.
                BeginInvoke(new MethodInvoker(ShowClosingNotice));
            }

            // waitEvent is reached only after both registry-side versions parsed. The early
            // returns above leave it unset.
            waitEvent.Set();

            // The second comparison uses the product version of a file in the shared folder. If
            // reading it throws, version stays null before the parse below.
            sharedDir = Regedit.ReadString(true, Programs.DVS_REG_ROOT, Programs.RVN.SharedDir.ToString(), "");
            localFile = sharedDir + NativeInterop.GetResourceString(18286);

            try
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(localFile);
                version = fvi.ProductVersion;
            }
            catch (Exception ex)
            {
                Log.Error("Error getting local product version" + ex.ToString());
            }

            thisVer = ParseVersion(version);
            if (thisVer == null) return;

            serverVer = ParseVersion(appVersion);
            if (serverVer == null) return;

            updateAvailable = thisVer.CompareTo(serverVer) < 0;

            if (Log != null)
            {
                Log.Debug(NativeInterop.GetResourceString(18386) + version);
                Log.Debug(NativeInterop.GetResourceString(18434) + appVersion);
            }

            // An empty appVersion or a file that is not older both stop here, before anything is
            // downloaded.
            if (string.IsNullOrEmpty(appVersion)) return;
            if (!updateAvailable) return;

            ExitOnErrorHandler handler = new ExitOnErrorHandler();
            handler.notifier = notifier;

            // The new file goes to the app-data folder first and is then copied over localFile. A
            // download failure is logged and ends the check.
            strVersionPath = FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData) + updateFileName;

            try
            {
                using (WebClient client = new WebClient())
                {
                    var proxy = GetWebProxy();
                    if (proxy != null) client.Proxy = proxy;

                    client.DownloadFile(DvsUrls.UpdateDirectoryUrl + NativeInterop.GetResourceString(18466), strVersionPath);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error downloading version info" + ex.ToString());

                return;
            }

            // A zero result ends the check. Any other code is kept in handler and passed to
            // RunExitFlow on the UI thread.
            handler.retCode = CopyFileWithRetry(strVersionPath, localFile, true);
            if (handler.retCode == 0) return;

            BeginInvoke(new MethodInvoker(handler.RunExitFlow));
        }

        /// <summary>
        /// presetNr indexes pcAll.Presets. With a DummyExtender only the combo box moves, to
        /// presetNr + 1 if that item exists and otherwise to 0; presetNr 2 with 4 items selects
        /// item 3. Otherwise each index is stored only when found, and then appExtender gets
        /// OnPresetChanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectPreset(int presetNr)
        {
            Preset p = null;
            int catIdx = -1, prsIdx = -1;

            p = pcAll.Presets[presetNr];

            if (appExtender is DummyExtender)
            {
                presetComboBox.SelectedIndex = presetComboBox.Items.Count > presetNr + 1 ? presetNr + 1 : 0;
                return;
            }

            catIdx = pcAll.Categories.IndexOf(p.Category);

            if (catIdx >= 0)
            {
                GetProvider().@set(AlnoZa.AppFxApi.Defs.PN.LastCategoryIndex.ToString(), catIdx);
            }

            prsIdx = GetPresetsInCategory(catIdx).IndexOf(p);

            if (prsIdx >= 0)
            {
                GetProvider().@set(AlnoZa.AppFxApi.Defs.PN.LastPresetIndex.ToString(), prsIdx);
            }

            appExtender.DoAction(AlnoZa.AppFxApi.Defs.ACT.OnPresetChanged, this, pcAll, null, null);
        }

        /// <summary>
        /// Returns a new list of one category's presets in pcAll order. catIdx must be a valid
        /// category index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IList<Preset> GetPresetsInCategory(int catIdx)
        {
            if (Log.IsTraceEnabled) Log.Trace("getPresetsForCategory");

            IList<Preset> ret = new List<Preset>();
            string cat = pcAll.Categories[catIdx];
            foreach (Preset p in pcAll.Presets)
            {
                if (p.Category == cat)
                {
                    ret.Add(p);
                }
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeFromCommandLine()
        {
            Thread adsThread;

            // The browse button stays disabled until the queue, presets and URLs are loaded below.
            browseButton.Enabled = false;
            btnClearUrls.Enabled = false;
            SysUtils.DisableClickSounds();

            UpdateProxySettings();

            // The helper thread takes this thread's UI culture and runs alongside the rest of the
            // method, which never waits for it.
            adsThread = new Thread(new ThreadStart(AdsHelper.getAdsParams));
            adsThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            adsThread.Start();

            RunPendingTask(downloadQueue);

            // The popular list is rebuilt only when the queue's target state is not ready.
            if (!IsStateReady(ReadTargetState(downloadQueue)))
            {
                downloadQueue.PopularItems = BuildPopularList();
            }

            PopulatePopularMenu(downloadQueue.PopularItems);

            downloadView.Refresh();

            if (CommandLineHelper.ReadCmdArgs())
            {
                // Command-line preset indexes are 1-based, so index 3 stores 2. An index of 0 or
                // one out of range falls back to the default preset, and only when no quality is
                // stored yet.
                if (CommandLineHelper.PresetDIndex > 0 && presetCollection.Presets.Count > CommandLineHelper.PresetDIndex)
                {
                    GetProvider().@set(AlnoZa.AppFxApi.Defs.PN.DesiredVideoQuality.ToString(),
                        CommandLineHelper.PresetDIndex - 1);
                }
                else if (!GetProvider().containsKey(AlnoZa.AppFxApi.Defs.PN.DesiredVideoQuality.ToString()))
                {
                    GetProvider().@set(AlnoZa.AppFxApi.Defs.PN.DesiredVideoQuality.ToString(), presetCollection.DefaultPreset);
                }

                // The C index follows the same 1-based rule through SelectPreset. With an index of
                // 0 and a DummyExtender, the first combo item is selected.
                if (CommandLineHelper.PresetCIndex > 0 && pcAll.Presets.Count > CommandLineHelper.PresetCIndex)
                {
                    SelectPreset(CommandLineHelper.PresetCIndex - 1);
                }
                else if (CommandLineHelper.PresetCIndex == 0 && appExtender is DummyExtender)
                {
                    presetComboBox.SelectedIndex = 0;
                }

                if (!string.IsNullOrEmpty(CommandLineHelper.OutputDir))
                {
                    GetProvider().@set(AlnoZa.AppFxApi.Defs.PN.OutputFolder.ToString(), CommandLineHelper.OutputDir);
                    Log.Debug(NativeInterop.GetResourceString(18604) + CommandLineHelper.OutputDir);
                }
            }

            // AskToPastePlaylist is switched off while command-line URLs are queued and restored
            // to its earlier value afterwards.
            bool askIt = GetProvider().getBool(PreferenceKeys.AskToPastePlaylist.ToString());

            GetProvider().@set(PreferenceKeys.AskToPastePlaylist.ToString(), false);

            if (!string.IsNullOrEmpty(CommandLineHelper.Urls))
            {
                QueueUrls(CommandLineHelper.Urls, true, false, true, false, false);
            }

            if (!string.IsNullOrEmpty(CommandLineHelper.UrlsFilePath))
            {
                ProcessInputPath(CommandLineHelper.UrlsFilePath, true, false);
            }

            GetProvider().@set(PreferenceKeys.AskToPastePlaylist.ToString(), askIt);

            // When history is saved, the refresh flag is true only if no URLs or URL file came
            // from the command line.
            if (GetProvider().getBool(PreferenceKeys.SaveHistory.ToString()))
                RefreshItemList(string.IsNullOrEmpty(CommandLineHelper.Urls) &&
                    string.IsNullOrEmpty(CommandLineHelper.UrlsFilePath));

            browseButton.Enabled = true;
            browseButton.Focus();

            UpdateDownloadButtons();
            UpdateFormState();

            bool autoPaste = GetProvider().getBool(AlnoZa.AppFxApi.Defs.PN.AutoPasteUrl.ToString());

            // Clipboard text is queued with the same flags as command-line URLs, after the form is
            // enabled again.
            if (autoPaste && Clipboard.ContainsText())
            {
                QueueUrls(Clipboard.GetText(), true, false, true, false, false);
            }

            // When the notify preference is on and the check returns true, the notice toggles. If
            // the limit preference is also set, the connection count is set to the constant for
            // that case.
            if (GetProvider().getBool(PreferenceKeys.NotifyAboutRunningAvg.ToString()) && Functions.checkForAVG())
            {
                ToggleRunningAvgNotice();

                if (GetProvider().getBool(PreferenceKeys.LimitDownloadTo3threads.ToString()))
                {
                    GetProvider().@set(PreferenceKeys.NumberOfConnections.ToString(), NR_OF_CONNECTIONS_IF_AVG_RUNNING);
                }
            }
        }
    }
}

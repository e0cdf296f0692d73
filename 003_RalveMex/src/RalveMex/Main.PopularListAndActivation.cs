/*
 * Builds the popular-sites drop-down menu of the main form and runs subscription activation
 * against a server. BuildPopularList turns parallel resource-string lists into items, filtered by
 * program id. PopulatePopularMenu turns those items into menu entries, and a click queues the
 * item's URL. ActivateOnServer moves itself onto the UI thread, reads the proxy settings and calls
 * the subscription manager. On success it writes a RecentlyActivated registry value that
 * HandleActivationResult then reads and deletes, so that value carries the result from one method
 * to the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using App.Native;
using DownloadHelpers;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using AlnoZa.YouTubeResources;

// ReSharper disable once CheckNamespace

namespace RalveMex
{
    public partial class Main : AlnoZa.AppFx.DvsMain
    {
        /// <summary>
        /// Three string lists and two numeric lists are read by the same index i, so every list
        /// must keep six entries in the same order.
        /// </summary>
        private List<MediaFormatHelper.PopularListItem> BuildPopularList()
        {
            var popularNames = new List<string>
            {
                NativeInterop.GetResourceString(18630),
                NativeInterop.GetResourceString(18648),
                NativeInterop.GetResourceString(18678),
                NativeInterop.GetResourceString(18690),
                NativeInterop.GetResourceString(18706),
                NativeInterop.GetResourceString(18722),
            };

            var linksTitle = new List<string>
            {
                NativeInterop.GetResourceString(19278),
                NativeInterop.GetResourceString(19302),
                NativeInterop.GetResourceString(19332),
                NativeInterop.GetResourceString(19360),
                NativeInterop.GetResourceString(19392),
                NativeInterop.GetResourceString(19424),
            };

            var linkImage = new List<string>
            {
                NativeInterop.GetResourceString(18926),
                NativeInterop.GetResourceString(18974),
                NativeInterop.GetResourceString(19034),
                NativeInterop.GetResourceString(19092),
                NativeInterop.GetResourceString(19154),
                NativeInterop.GetResourceString(19216),
            };

            // Every id and group is zero, so each item gets id 0 and a category cast from 0.
            var linksIds = new List<uint> {0, 0, 0, 0, 0, 0};
            var linksGroupId = new List<int> {0, 0, 0, 0, 0, 0};

            var popularLinks = new List<MediaFormatHelper.PopularListItem>();
            // This chooses which of the two exclusion sets below applies to the names.
            bool isYtForMp3 = Programs.GetProgramID(Id) == Programs.ID.FreeYouTubeToMP3ConverterClassic;

            for (var i = 0; i < popularNames.Count; i++)
            {
                // Names equal to either of these two strings are dropped for every program.
                if (popularNames[i] == NativeInterop.GetResourceString(19456) || popularNames[i] == NativeInterop.GetResourceString(19484)) continue;

                // When isYtForMp3 is true, names equal to any of these strings are dropped; == and
                // Equals both compare the text here.
                if (isYtForMp3 && (popularNames[i] == NativeInterop.GetResourceString(19522)
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19540))
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19552))
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19568))
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19584))
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19618))
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19648))
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19690))
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19710))
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19738))
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19758))
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19790))
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19818))
                                   || popularNames[i].Equals(NativeInterop.GetResourceString(19856))))
                {
                    continue;
                }
                else
                {
                    // Other programs drop a different set of four names instead; for isYtForMp3
                    // this test is always false, so survivors go straight to the item.
                    if (!isYtForMp3 && (popularNames[i].Equals(NativeInterop.GetResourceString(19884))
                                        || popularNames[i].Equals(NativeInterop.GetResourceString(19914))
                                        || popularNames[i].Equals(NativeInterop.GetResourceString(19942))
                                        || popularNames[i].Equals(NativeInterop.GetResourceString(19974))))
                        continue;

                    // A kept item still uses its original index i, so its image and title stay
                    // paired with its name even after earlier items were skipped.
                    var item = new MediaFormatHelper.PopularListItem(linkImage[i], popularNames[i],
                        linksIds[i], (MediaFormatHelper.PopularListCategory) linksGroupId[i],
                        linksTitle[i]);
                    popularLinks.Add(item);

                }
            }
            // This can be empty if every name was filtered out; PopulatePopularMenu then shows
            // only the fallback entry.
            return popularLinks;
        }

        private void PopulatePopularMenu(IList<MediaFormatHelper.PopularListItem> items)
        {
            // Clearing first keeps repeated calls from stacking duplicate entries.
            popularMenuItem.DropDownItems.Clear();

            // With no items the menu holds only the fallback entry, without the trailing
            // separator.
            if (items == null || items.Count == 0)
            {
                popularMenuItem.DropDownItems.Add(fallbackMenuItem);
                return;
            }

            // Starting from the first item's group puts no separator before the first entry. A
            // separator goes in only when the group id rises. For groups 0,0,1,2 that gives
            // separators before the 1 and the 2. A drop in group id adds none and keeps the higher
            // id.
            uint currentGroupId = items[0].GroupId;
            // If anything in the loop throws, the remaining items are skipped. Entries already
            // added stay, and the separator and fallback below are still appended.
            try
            {
                foreach (MediaFormatHelper.PopularListItem item in items)
                {
                    var menuItem = new ToolStripMenuItem();
                    // Latest and LatestFunny items show their title inside a format string; any
                    // other category shows the bare title.
                    menuItem.Text = item.Category == MediaFormatHelper.PopularListCategory.Latest
                        ? string.Format(Strings.LatestFrom, item.Title)
                        : item.Category == MediaFormatHelper.PopularListCategory.LatestFunny
                            ? string.Format(Strings.LatestFunnyFrom, item.Title)
                            : item.Title;

                    // The click handler reads the item back from Tag.
                    menuItem.Tag = item;

                    // An image is loaded only when a resource name is set; otherwise the entry has
                    // no icon.
                    if (!string.IsNullOrEmpty(item.ImageResourceName))
                    {
                        menuItem.Image = DownloadUtilities.LoadResourceImage(item.ImageResourceName);
                    }

                    menuItem.Click += OnPopularItemClick;

                    if (currentGroupId < item.GroupId)
                    {
                        popularMenuItem.DropDownItems.Add(new ToolStripSeparator());
                        currentGroupId = item.GroupId;
                    }

                    popularMenuItem.DropDownItems.Add(menuItem);
                }
            }
            catch (Exception)
            {
            }

            // A non-empty menu always ends with a separator followed by the fallback entry.
            popularMenuItem.DropDownItems.Add(menuSeparator);
            popularMenuItem.DropDownItems.Add(fallbackMenuItem);
        }

        private void OnPopularItemClick(object sender, EventArgs e)
        {
            // The as cast makes a Tag that is not a PopularListItem a silent no-op.
            var item = ((ToolStripMenuItem) sender).Tag as MediaFormatHelper.PopularListItem;
            if (item != null)
                QueueUrls(item.Url, false, false, false, false, false);
        }

        /// <summary>
        /// The stored preference is the inverse of the dialog value. If NotifyAboutRunningAvg is
        /// true, the dialog gets false. Whatever the dialog leaves in showIdleMessage is negated
        /// and stored back, so an unchanged dialog keeps the preference as it was.
        /// </summary>
        private void ToggleRunningAvgNotice()
        {
            var fm = GetDialogForm();
            bool showIdleMessage = !GetProvider().getBool(PreferenceKeys.NotifyAboutRunningAvg.ToString());

            fm.ShowModal(ref showIdleMessage);
            GetProvider().set(PreferenceKeys.NotifyAboutRunningAvg.ToString(), !showIdleMessage);
        }

        private void HandleActivationResult(ActivationResult ar)
        {
            // Once activated, later calls do nothing.
            if (m_bActivated)
                return;

            if (Log.IsDebugEnabled)
                Log.Debug((object) NativeInterop.GetResourceString(20000));

            try
            {
                // The key is opened under HKEY_CURRENT_USER to look for the RecentlyActivated
                // value that ActivateOnServer writes.
                var rg = new Regedit(Regedit.HKEY.HKEY_CURRENT_USER, Programs.DVS_REG_KEY, true);
                rg.Open(true);

                // Everything below runs only while that value is present.
                if (rg.IsValueExists(Defs.PN.RecentlyActivated.ToString()))
                {
                    ReadSubscriptionInfo();

                    // Activation turns accelerated download on and resets the proxy connection
                    // count to its default.
                    GetProvider().set(PreferenceKeys.EnableAcceleratedDownload.ToString(), true);
                    GetProvider().set(PreferenceKeys.NumberOfConnectionsThroughProxy.ToString(), DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY);

                    // Deleting the value means these steps run once per written value.
                    rg.DeleteValue(Defs.PN.RecentlyActivated.ToString(), false);

                    // CloseStartupUi returns at once unless m_bActivated is true. Because this
                    // method exits when the flag is already set, the call only has effect if the
                    // flag turned true after the entry check.
                    CloseStartupUi();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Remove banner window
        /// </summary>
        private void CloseStartupUi()
        {
            // Nothing is closed before activation. After it, the banner and startup control are
            // closed only if they exist and are visible.
            if (!m_bActivated)
                return;

            if (webBanner != null && webBanner.Visible)
            {
                webBanner.CloseBanner();
            }

            if (startupControl != null && startupControl.Visible)
            {
                OnStartupClosed();
            }
        }

        private ActivationResult ActivateOnServer(ActivationData data)
        {
            // Off the UI thread, the method calls itself again through Invoke, which blocks until
            // done, and returns that call's result.
            if (InvokeRequired)
            {
                var handler = new ActivationHandler(ActivateOnServer);
                return (ActivationResult) Invoke(handler, new object[] { data });
            }

            // Any UseProxy value other than the enum default means a proxy is used. SystemProxy
            // reads the System* preference keys; any other non-default value reads the manual
            // proxy keys.
            var proxyConfig = (NetUtils.ProxyConfiguration) GetProvider().getInt(Defs.CommonPN.UseProxy.ToString());
            bool useProxy = proxyConfig != default(NetUtils.ProxyConfiguration);
            bool systemProxy = proxyConfig == NetUtils.ProxyConfiguration.SystemProxy;

            // The manager gets this file path in the app-data folder; the same path is deleted
            // below on HidLimit.
            string subscriptionFile = Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData),
                SubscriptionHelper.NewSubscriptionFileName);

            // With no proxy, all four proxy values stay empty strings.
            string proxyUser = useProxy
                ? GetProvider().getString(systemProxy ? Defs.PN.SystemProxyUserName.ToString() : Defs.PN.ProxyUserName.ToString())
                : "";
            string proxyPassword = useProxy
                ? GetProvider().getString(systemProxy ? Defs.PN.SystemProxyPassword.ToString() : Defs.PN.ProxyPassword.ToString())
                : "";
            string proxyAddress = useProxy
                ? GetProvider().getString(systemProxy ? Defs.PN.SystemProxyAddress.ToString() : Defs.PN.ProxyAddress.ToString())
                : "";
            string proxyPortText = useProxy
                ? GetProvider().getString(systemProxy ? Defs.PN.SystemProxyPort.ToString() : Defs.PN.ProxyPort.ToString())
                : "";

            int proxyPort;
            // Port text that is not an integer falls back to 80; this includes the empty text used
            // when no proxy is set.
            if (!int.TryParse(proxyPortText, out proxyPort))
                proxyPort = 80;

            ActivationResult result = getSSManager().activateSubscriptionOnServer(SubscriptionHelper.ActivationAddress,
                data.sActivationKey, "", data.sHardwareId, data.sProductId, "", subscriptionFile,
                proxyAddress, proxyPort, proxyUser, proxyPassword);

            // ErrorCode wins whenever it is nonzero, and ExtendedErrorCode counts only when
            // ErrorCode is 0. ErrorCode 3 with Extended 5 gives 3; ErrorCode 0 with Extended 5
            // gives 5.
            int errorCode = result.ErrorCode == 0 ? result.ExtendedErrorCode : result.ErrorCode;

            if (errorCode == 0)
            {
                // State 1 counts as success.
                if (result.WebServerActivationState == 1)
                {
                    try
                    {
                        // The registry value must be written before HandleActivationResult runs,
                        // because that method does nothing without it and deletes it in the same
                        // call.
                        Regedit.WriteValue(false, Programs.DVS_REG_KEY, Defs.PN.RecentlyActivated.ToString(), 1);
                        HandleActivationResult(result);
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (result.WebServerActivationState == 0
                         && (SubscriptionMgrDefs.SActivationInfo) result.WebServerActivationInfo == SubscriptionMgrDefs.SActivationInfo.HidLimit)
                {
                    try
                    {
                        string fileToDelete = Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData),
                            SubscriptionHelper.NewSubscriptionFileName);
                        File.Delete(fileToDelete);
                    }
                    catch
                    {
                    }
                }
            }

            // The result is forwarded only while the options form is hidden.
            if (!GetOptionsForm().Visible)
            {
                ForwardToRelay(result, this);
            }

            // All five result codes are logged for every attempt, whatever the outcome.
            Log.Info(string.Format(NativeInterop.GetResourceString(20046), new object[]
            {
                result.ErrorCode, result.ExtendedErrorCode, result.WebServerActivationState,
                result.WebServerActivationInfo, result.WebServerErrorCode
            }));

            // Any nonzero error code or state other than 1 adds a second log line.
            if (errorCode != 0 || result.WebServerActivationState != 1)
            {
                Log.Info(NativeInterop.GetResourceString(20344));
            }

            // Callers get the raw result on every outcome and must check its codes themselves.
            return result;
        }

        public string GetDefaultOutputFolder()
        {
            return defaultOutputFolder;
        }
    }
}

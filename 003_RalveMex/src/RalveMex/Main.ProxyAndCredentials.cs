/*
 * Adds several helpers to the main form: culture-specific prompt texts for a two-step dialog that
 * opens a download page, progress and debug-log writing, artwork and tag handling for conversion
 * items, a slot count, and pushing stored site credentials and proxy settings into dlhpr and the
 * process-wide WebRequest.DefaultWebProxy. ProcessConversionArtwork prepares the item with
 * InitConversionInfo, may call DownloadThumbnail, and then hands the item to SaveConversionInfo,
 * unless the selected format is JPEG. UpdateProxySettings reads the proxy mode first, and that
 * mode decides which preference keys supply all four proxy fields. AskAboutProxyLogin moves itself
 * onto the UI thread when needed and copies the by-ref results back to the caller.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using App.Native;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.Presets;
using System.Net;
namespace RalveMex
{
    public
        partial class
        Main

        :
        DvsMain

        {
        /// <summary>
        /// Chooses the first dialog's text by comparing locMgr.CurrentCulture with two resource
        /// strings, each of which maps to its own text; a null culture and any other culture both
        /// fall back to the same default resource string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]string
            GetPromptText()
            {string m_Lang;
                m_Lang=""; string culture=locMgr.CurrentCulture;
                 if(culture==null){m_Lang=NativeInterop.GetResourceString(7044);}
                 else
                    if(culture==NativeInterop.GetResourceString(6764)){
                         m_Lang=NativeInterop.GetResourceString(6792);}else
                if(culture==NativeInterop.GetResourceString(6778)
                ){
                     m_Lang=NativeInterop.GetResourceString(6904);}else{m_Lang=NativeInterop.GetResourceString(7044);}
             return m_Lang;}
        /// <summary>
        /// Uses the same culture-selection scheme as GetPromptText, with its own set of resource
        /// strings; the result is the second question shown by PromptOpenDownloadPage.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]string GetFollowUpText()
            {string m_L="";
                string culture=locMgr.CurrentCulture;
                if(culture==null){m_L=NativeInterop.GetResourceString(7904);}
                 else
                    if(culture==NativeInterop.GetResourceString(7180)
                    ){m_L
                    =NativeInterop.GetResourceString(7208);}else
                if (culture==NativeInterop.GetResourceString(7194))
                {m_L=NativeInterop.GetResourceString(7506);}else{m_L=NativeInterop.GetResourceString(7904);}
             return m_L;}
        /// <summary>
        /// Returns true only when the user answers Yes to the first box and OK to the second; No or
        /// Cancel on the first box returns false before the browser is opened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]bool PromptOpenDownloadPage()
            {
            string m_WhatsNewThis=GetPromptText();
            string m_WhatsNewTpm=GetFollowUpText();
                             if(ShowMessageBoxWithOwner(this,m_WhatsNewThis,GetInformationText(),
                                MessageBoxButtons.YesNoCancel,
                                MessageBoxIcon.Asterisk)
                                !=DialogResult.Yes)
                            {
                                return false;
                            }
                                // A nonzero result from OpenUrlInBrowser counts as failure and is
                                // only logged, so the follow-up question is still shown and the
                                // return value depends only on the user's answers.
                                if(NetUtils.OpenUrlInBrowser(NativeInterop.GetResourceString(8214))!=0)     
                                    {
                                    Log.Error(NativeInterop.GetResourceString(8300));
                                    }

                               if (ShowMessageBoxWithOwner(this,m_WhatsNewTpm,GetInformationText(),
                                  MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Asterisk)
                                !=DialogResult.OK)
                                    {
                                        return false;
                                    }
             return true;
            }
        /// <summary>
        /// Keeps a reference second per key in itemProgress; the key is type + index, and both are
        /// zero here, so every call uses key 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]void ReportProgress(double seconds)
        {
                    ulong type = 0;
                    ulong index = 0;
                    ulong value = type + index;
                    // The fractional part is dropped by truncation, e.g. 12.9 seconds becomes 12.
                    int posSeconds = (int)seconds;

                    if (!itemProgress.ContainsKey(value))
                    {
                        itemProgress.Add(value, 0);
                    }

                    // A stored value larger than the current position, e.g. when progress goes
                    // backwards, is reset to 0 before the comparison.
                    if (itemProgress[value] > posSeconds)
                        itemProgress[value] = 0;

                    // Writes a log entry only when more than 10 whole seconds have passed since
                    // the stored value; with a stored 0, 11.2 seconds logs (11 > 10) and 10.9 does
                    // not (10).
                    if ((posSeconds - itemProgress[value]) > 10)
                    {
                        var msg = string.Concat(new object[] { NativeInterop.GetResourceString(8376), index, NativeInterop.GetResourceString(8456), type.ToString(), NativeInterop.GetResourceString(8462) });
                        WriteDownloadLog(msg, NativeInterop.GetResourceString(8470), "", (float)seconds);
                    }

                    // After the check the entry is set to 0 on every call, so each comparison
                    // measures from 0.
                    itemProgress[value] = 0;
        }
        /// <summary>
        /// Writes the item's in-memory Thumbnail to disk and returns the path, or null when saving
        /// throws; item.UserData must be a DliItemInfo, or the cast yields null and the next access
        /// throws outside the try.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]string DownloadThumbnail(DliItem item)
        {
            string lastOutputFolder;
            string thumbnailFilePath;
                Log.Debug(NativeInterop.GetResourceString(8486));

                lastOutputFolder = (item.UserData as DliItemInfo).OutputFolder;
                // An empty output folder falls back to the temp folder.
                if (string.IsNullOrEmpty(lastOutputFolder))
                    lastOutputFolder = (string)GetTempFolderPath();

                // The file name comes from FileUtils.GetTempFileName, using the title, the folder
                // and a resource prefix joined with the title; a resource suffix is then appended.
                thumbnailFilePath = FileUtils.GetTempFileName(item.Title, lastOutputFolder, NativeInterop.GetResourceString(8520) + item.Title) + NativeInterop.GetResourceString(8544);

                try
                {
                    item.Thumbnail.Save(thumbnailFilePath);
                }
                catch
                {
                    Log.Debug(NativeInterop.GetResourceString(8556));
                    return null;
                }
            return thumbnailFilePath;
        }
        /// <summary>
        /// Skips items whose selected format is JPEG; otherwise it fills in the conversion info and
        /// artwork. Exceptions inside the try are swallowed, and SaveConversionInfo still runs
        /// afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]void ProcessConversionArtwork(DliItem item)
        {
            var format = (item.UserData as DliItemInfo).GetSelectedFormat();
            if (format != null && format.VideoFormat == AlnoZa.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_JPEG)
                return;

                try
                {
                    // Runs before ConvItem.Info is read on the next line, because conversionInfo
                    // is taken from that value.
                    InitConversionInfo(item);
                        var conversionInfo = (item.UserData as DliItemInfo).ConvItem.Info as ConversionInfo;

                        // Keeps an existing OutFilePath; if none is set, it uses the
                        // after-conversion name when present and the after-download name
                        // otherwise.
                        if (string.IsNullOrEmpty((item.UserData as DliItemInfo).ConvItem.OutFilePath))
                            (item.UserData as DliItemInfo).ConvItem.OutFilePath =
                                string.IsNullOrEmpty((item.UserData as DliItemInfo).OutputFileNameAfterConversion)
                                    ? (item.UserData as DliItemInfo).OutputFileNameAfterDownloading
                                    : (item.UserData as DliItemInfo).OutputFileNameAfterConversion;

                    // An existing YTArtworkPath is preferred; otherwise the thumbnail is saved,
                    // and a null result from that leads to FrameAsArtwork below.
                    string src = !string.IsNullOrEmpty(item.YTArtworkPath)
                        ? item.YTArtworkPath
                        : DownloadThumbnail(item);
                    if (!string.IsNullOrEmpty(src))
                    {
                        ((item.UserData as DliItemInfo).ConvItem.Info as ConversionInfo).Artworks.Add(ArtworkType.FromYoutube,
                                                                                            src);
                            conversionInfo.Artworks.UsableArtwork = ArtworkType.FromYoutube;
                    }
                    else
                    {
                            conversionInfo.Artworks.UsableArtwork = ArtworkType.FrameAsArtwork;
                    }
                }
                catch
                {
                }

                SaveConversionInfo((item.UserData as DliItemInfo).ConvItem);
        }
        /// <summary>
        /// Behaviour depends on the AutoCompleteTags preference: when it is off, the usable artwork
        /// file is copied into ArtworkFileName; when it is on, AnalyzeConversionItem runs under
        /// lockObject, so concurrent calls take turns for that step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]void SaveConversionInfo(ConversionItem item)
        {
            Log.Debug(NativeInterop.GetResourceString(8618));
            var ci=(item.Info as ConversionInfo);
            if(!GetProvider().getBool(Defs.PN.AutoCompleteTags.ToString()))
            {               
                    ci.ArtworkFileName=ci.Artworks.GetUsableArtworkFile();
            }
            else
            {
                lock(lockObject)
                {
                    AnalyzeConversionItem(item);
                }
            }
                    try
                    {
                        // Tags are written only for a non-empty output path; a write error is
                        // logged at debug level and swallowed, so callers never see it.
                        if( !String.IsNullOrEmpty( item.OutFilePath ) )
                        {
                            GetTagsWriter().Write( item.OutFilePath,ci);
                        }
                    }
                    catch(Exception ex)
                    {
                        Log.Debug(NativeInterop.GetResourceString(8648) + ex);
                    }
        }
        /// <summary>
        /// Builds the message only when debug logging is enabled. It appends op, then either the
        /// file path or a fixed resource text when the path is empty (ReportProgress always passes
        /// an empty path), and the duration only when it is greater than 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]void WriteDownloadLog(string msg,string op, string filePath,float Duration)
        {
            if (!Log.IsDebugEnabled)
            {
                return;
            }
            var logMessage = new StringBuilder(msg);
            logMessage.AppendFormat(NativeInterop.GetResourceString(8694), op);
            if(!String.IsNullOrEmpty(filePath))
            {
                logMessage.AppendFormat(NativeInterop.GetResourceString(8708), filePath);
            }
            else
            {
                logMessage.Append(NativeInterop.GetResourceString(8722));
            }
            if(Duration>0)
            {
                logMessage.AppendFormat(NativeInterop.GetResourceString(8728), Duration);
            }
                Log.Debug(logMessage.ToString());
            // Clears the builder's contents and capacity once the text has been logged.
            logMessage.Length = 0;
            logMessage.Capacity = 0;
        }
        /// <summary>
        /// Uses the stored slot count, falling back to defaultSlotCount, only when m_bActivated is
        /// set; otherwise exactly 1 slot is allowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]int GetContentDownloadSlots()
        {
            if (m_bActivated)
                return GetProvider().get<int>(PreferenceKeys.SlotsForContentDownload.ToString(), defaultSlotCount);
            return 1;
        }
        /// <summary>
        /// Copies the stored login into dlhpr as-is and passes the stored password through
        /// ecdc.make together with its key name; a null from either source becomes an empty string,
        /// so dlhpr never receives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]void ApplyNicoVideoCredentials()
        {
            Log.Debug(NativeInterop.GetResourceString(8742));
            dlhpr.setProperty(NativeInterop.GetResourceString(8796), this.GetProvider().getString(PreferenceKeys.NicoVideoLogin.ToString()) ?? "");
            dlhpr.setProperty(NativeInterop.GetResourceString(8812),
                                ecdc.make(this.GetProvider().getString(PreferenceKeys.NicoVideoPasswd.ToString()),
                                            PreferenceKeys.NicoVideoPasswd.ToString(), false) ?? "");
        }
        /// <summary>
        /// Converts the UseProxy integer to a ProxyConfiguration. NoProxy leaves all four fields
        /// empty, SystemProxy reads the SystemProxy* keys, and any other value reads the manual
        /// Proxy* keys. Any exception is logged, and DefaultWebProxy may then keep its old value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
            protected override void UpdateProxySettings()
        {
            Log.Debug(NativeInterop.GetResourceString(8828));
            try
            {
                NetUtils.ProxyConfiguration proxyConfiguration =
                    (NetUtils.ProxyConfiguration)
                    GetProvider().getInt(AlnoZa.AppFxApi.Defs.CommonPN.UseProxy.ToString());

                string userName = proxyConfiguration !=
                                  NetUtils.ProxyConfiguration.NoProxy
                                      ? GetProvider().getString(
                                          (proxyConfiguration ==
                                          NetUtils.
                                              ProxyConfiguration.
                                              SystemProxy
                                              ? AlnoZa.
                                                AppFxApi.
                                                Defs.PN.
                                                SystemProxyUserName
                                              : AlnoZa
                                                    .AppFxApi.
                                                    Defs.PN.
                                                    ProxyUserName).ToString())
                                      : "";

                string passwd = proxyConfiguration !=
                                  NetUtils.ProxyConfiguration.NoProxy
                                      ? GetProvider().getString(
                                          (proxyConfiguration ==
                                          NetUtils.
                                              ProxyConfiguration.
                                              SystemProxy
                                              ? AlnoZa.
                                                AppFxApi.
                                                Defs.PN.
                                                SystemProxyPassword
                                              : AlnoZa
                                                    .AppFxApi.
                                                    Defs.PN.
                                                    ProxyPassword).ToString())
                                      : "";

                string address = proxyConfiguration !=
                                        NetUtils.ProxyConfiguration.NoProxy
                                             ? GetProvider().getString(
                                                 (proxyConfiguration ==
                                                 NetUtils.ProxyConfiguration.SystemProxy
                                                     ? AlnoZa.AppFxApi.Defs.PN.
                                                       SystemProxyAddress
                                                     : AlnoZa.AppFxApi.Defs
                                                                        .PN.ProxyAddress).ToString())
                                             : "";

                string port = proxyConfiguration !=
                                        NetUtils.ProxyConfiguration.NoProxy
                                             ? GetProvider().getString(
                                                 (proxyConfiguration ==
                                                 NetUtils.ProxyConfiguration.SystemProxy
                                                     ? AlnoZa.AppFxApi.Defs.PN.
                                                       SystemProxyPort
                                                     : AlnoZa.AppFxApi.Defs.PN
                                                                        .ProxyPort).ToString())
                                             : "";

                // dlhpr receives the values before DefaultWebProxy is changed, including the empty
                // values for NoProxy.
                dlhpr.init(address, port, userName, passwd);

                // An empty address, which always happens for NoProxy, clears the process-wide
                // default proxy.
                if (!String.IsNullOrEmpty(address))
                {
                    // The URL joins a resource prefix, the trimmed address, a resource separator
                    // and the untrimmed port.
                    string url =
                        String.Concat(
                            NativeInterop.GetResourceString(8878),
                            address.Trim(),
                            NativeInterop.GetResourceString(8896), port);
                    // If the URL fails to parse, the error is logged and proxyUri stays null, and
                    // that null is still passed to the WebProxy constructor below.
                    Uri proxyUri = null;
                    try
                    {
                        proxyUri = new Uri(url);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(NativeInterop.GetResourceString(8902) + ex.ToString());
                    }

                    // Credentials are attached only when a user name is set; this branch uses
                    // bypassOnLocal false and no bypass list.
                    if (!String.IsNullOrEmpty(userName))
                    {
                        WebRequest.DefaultWebProxy =
                                    new WebProxy(proxyUri, false, null,
                                                    new NetworkCredential(userName,
                                                                            passwd));
                    }
                    else
                    {
                        WebRequest.DefaultWebProxy = new WebProxy(proxyUri);
                    }
                }
                else
                {
                    WebRequest.DefaultWebProxy = null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(NativeInterop.GetResourceString(8962) + ex.ToString());
            }
            Log.Debug(NativeInterop.GetResourceString(9030));
        }
        /// <summary>
        /// When called from a thread other than the UI thread, it calls itself again through
        /// Invoke. The by-ref values are packed into args and read back afterwards, because Invoke
        /// writes the ref parameters of the delegate call back into that array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
            protected override bool AskAboutProxyLogin(ref bool bRememberPasswd,
                   ref string userName,
                   ref string passwd,
                   string proxyServer)
        {
            Log.Debug(NativeInterop.GetResourceString(9080));
            bool res;
            if (this.InvokeRequired)
            {
                object[] args = new object[4];
                args[0] = bRememberPasswd;
                args[1] = userName;
                args[2] = passwd;
                args[3] = proxyServer;
                res =
                    (bool)
                    Invoke(new AskAboutProxyLoginDelegate(AskAboutProxyLogin),
                           args);
                bRememberPasswd = (bool)args[0];
                userName = (string)args[1];
                passwd = (string)args[2];
            }
            else
            {
                // On the UI thread it shows AuthenticationForm; any result other than Cancel
                // counts as true, and the form's ref values go straight to the caller.
                AuthenticationForm f = new AuthenticationForm(this);
                res = f.ShowAuthenticationForm(ref userName,
                    ref passwd, proxyServer,
                    ref bRememberPasswd) !=
                    DialogResult.Cancel;
            }
            Log.Debug(NativeInterop.GetResourceString(9128));

            return res;
        }
    }
}

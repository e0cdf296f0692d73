using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.Resources;
using AlnoZa.Updaters;
using AlnoZa.Utils;
using AlnoZa.Utils.AdsHelper;
using Microsoft.Win32;

namespace AlnoZa.AppFx
{
    /// <summary>
    /// The base of the programs' main windows: their localization manager, fixed properties and settings, proxy, update
    /// check, splash and the helper programs of the suite they start.
    /// </summary>
    public class DvsMain : LocalizableForm
    {
        /// <summary>The name of the program-title property.</summary>
        public const string App_Title_PN = "AppTitle";
        /// <summary>The price the buy links name.</summary>
        protected const string SUBSCRIPTION_PRICE = "$9.95";

        /// <summary>The main window of the program.</summary>
        public static DvsMain this_;

        /// <summary>Re-applies the resources of this window (and the windows added to it) in a culture.</summary>
        protected readonly LocalizationManager locMgr;
        protected readonly AppProperties propman = new AppProperties();
        protected readonly AppController controller;
        protected UpdateChecker updateChecker;
        /// <summary>The window's resources; a string they don't hold is the plain text of its name.</summary>
        protected readonly ResourceManager ResourceManager;
        /// <summary>The "more programs" menu at the top right of the window.</summary>
        protected readonly ContextMenuStrip TopRightMenuCtms = new ContextMenuStrip();

        /// <summary>The program's name in the suite (a Programs.ID name); its settings live under that program's key.</summary>
        protected string Id;
        protected readonly string appAsmName;
        /// <summary>True when a subscription is active; nothing here sets it (the licence service refuses every key).</summary>
        protected bool m_bActivated;
        protected bool m_bIsActivated;
        /// <summary>Set when CheckProxy finds another proxy than the one in use.</summary>
        protected bool m_bProxyIsChanged;
        /// <summary>When set, minimising hides the window; the program's tray icon brings it back.</summary>
        protected bool minimizeToTray;

        private PropsProvider provider;
        private Splash splash;
        private string proxyInUse;
        private bool? firstRun;
        private bool showing;

        public DvsMain()
        {
            this_ = this;
            locMgr = new LocalizationManager(this);
            Assembly program = Assembly.GetEntryAssembly() ?? typeof(DvsMain).Assembly;
            appAsmName = program.GetName().Name;
            Id = appAsmName;
            propman[App_Title_PN] = Application.ProductName;
            controller = new AppController(propman);
            ResourceManager = new TextResourceManager(GetType());
            updateChecker = new UpdateChecker(DvsUrls.UpdateDirectoryUrl + "update.txt", GetType().Assembly.GetName().Version);
            updateChecker.Completed += OnUpdateChecked;
        }

        protected Programs.ID legacyDvsProgId { get { return Programs.GetProgramID(Id); } }
        protected Programs.ID legacyBrareniaProgId { get { return legacyDvsProgId; } }
        /// <summary>The HKCU key of the program's settings.</summary>
        protected string appRegKey { get { return Programs.GetRegKey(legacyDvsProgId); } }

        /// <summary>True when the program had no settings stored when this was first asked.</summary>
        protected bool m_bRunningFirstTimeAfterInstallation
        {
            get
            {
                if (firstRun == null)
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(appRegKey))
                        firstRun = key == null;
                return firstRun.Value;
            }
        }

        /// <summary>The program's settings; the storable ones are read from and saved under appRegKey.</summary>
        public PropsProvider GetProvider()
        {
            if (provider == null)
                provider = new PropsProvider(new Regedit(appRegKey, Regedit.HKEY.HKCU, true));
            return provider;
        }

        protected IPropsSaveToHelper GetPropsSaver()
        {
            return GetProvider();
        }

        /// <summary>Saves the settings.</summary>
        protected virtual void WriteProviderValues()
        {
            GetProvider().Save();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            WriteProviderValues();
            base.OnFormClosed(e);
        }

        /// <summary>Minimised with minimizeToTray set, the window is hidden (to the tray icon); not while it is being shown
        /// again, when it may still be minimised.</summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (minimizeToTray && !showing && WindowState == FormWindowState.Minimized)
                Hide();
        }

        protected override void SetVisibleCore(bool value)
        {
            showing = value;
            base.SetVisibleCore(value);
            showing = false;
        }

        public void SetSplash(Splash splash)
        {
            this.splash = splash;
        }

        protected void CloseSplash()
        {
            if (splash != null && !splash.IsDisposed)
                splash.Close();
            splash = null;
        }

        /// <summary>The splash closes when the window is up, before the window's Shown handlers run.</summary>
        protected override void OnShown(EventArgs e)
        {
            CloseSplash();
            base.OnShown(e);
        }

        protected string getAppTitleWithVersion()
        {
            return propman[App_Title_PN] + " " + Application.ProductVersion;
        }

        protected string GetProductNameWithEdition()
        {
            return propman[App_Title_PN] + (m_bActivated || m_bIsActivated ? " Premium" : "");
        }

        /// <summary>True when the window should show that the program is the free edition.</summary>
        protected static bool IsFreeAppIndication(Form form)
        {
            DvsMain main = form as DvsMain;
            return main == null || !(main.m_bActivated || main.m_bIsActivated);
        }

        /// <summary>The language part of a culture name ("de" for "de-DE"); "en" for a name that is no culture.</summary>
        protected static string GetInternalLanguageCode(string culture)
        {
            try
            {
                return new CultureInfo(culture).TwoLetterISOLanguageName;
            }
            catch (ArgumentException)
            {
                return "en";
            }
        }

        /// <summary>Creates the folder when it is missing and tells whether files can be written in it.</summary>
        public static bool ValidateOrCorrectDirectoryAccess(string folder)
        {
            try
            {
                Directory.CreateDirectory(folder);
                string probe = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllText(probe, "");
                File.Delete(probe);
                return true;
            }
            catch (Exception e)
            {
                Log.Error("Directory " + folder + " is not writable: " + e.Message);
                return false;
            }
        }

        /// <summary>Puts the form's centre on the point, kept inside the screen's working area.</summary>
        protected static void CenterFormAtPoint(Form form, Point center)
        {
            Rectangle area = Screen.GetWorkingArea(center);
            int left = Math.Max(area.Left, Math.Min(center.X - form.Width / 2, area.Right - form.Width));
            int top = Math.Max(area.Top, Math.Min(center.Y - form.Height / 2, area.Bottom - form.Height));
            form.Location = new Point(left, top);
        }

        protected int GetUnMaximizedHeight()
        {
            return WindowState == FormWindowState.Normal ? Height : RestoreBounds.Height;
        }

        /// <summary>Plays the finish sound unless sounds are switched off in the settings.</summary>
        protected void PlayFinishSound(Functions.FinishSound sound)
        {
            if (GetProvider().Get(Defs.PN.EnableSounds.ToString(), true))
                Functions.PlayFinishSound(sound);
        }

        /// <summary>Opens the support pages in the browser (the F1 help).</summary>
        protected void OnHelpRequested()
        {
            NetUtils.OpenUrlInBrowser(DvsUrls.SupportUrl);
        }

        /// <summary>Records a usage event (category, action, label) in the log; no statistics server is called.</summary>
        protected void sendDvsAnalyticsEvent(List<string> eventParts)
        {
            Log.Info("analytics event: " + string.Join("/", eventParts));
        }

        #region Proxy

        /// <summary>The proxy of the settings; null when none is set.</summary>
        protected virtual WebProxy GetWebProxy()
        {
            PropsProvider props = GetProvider();
            string address = props.Get(Defs.PN.ProxyAddress.ToString(), "");
            if (props.Get(Defs.CommonPN.UseProxy.ToString(), 0) == 0 || address.Length == 0)
                return null;
            WebProxy proxy = new WebProxy(address, props.Get(Defs.PN.ProxyPort.ToString(), 80));
            string user = props.Get(Defs.PN.ProxyUserName.ToString(), "");
            if (user.Length > 0)
                proxy.Credentials = new NetworkCredential(user, props.Get(Defs.PN.ProxyPassword.ToString(), ""));
            return proxy;
        }

        /// <summary>Makes the proxy of the settings the one web requests go through.</summary>
        protected virtual void UpdateProxySettings()
        {
            WebProxy proxy = GetWebProxy();
            if (proxy != null)
                WebRequest.DefaultWebProxy = proxy;
        }

        /// <summary>Asks the user for the proxy's login; false when the user declines. This base has no login dialog.</summary>
        protected virtual bool AskAboutProxyLogin(ref bool bRememberPasswd, ref string userName, ref string passwd, string proxyServer)
        {
            return false;
        }

        /// <summary>Runs while CheckProxy works.</summary>
        protected virtual void StartWaitForSomeActions()
        {
        }

        /// <summary>Runs when CheckProxy has ended; m_bProxyIsChanged tells whether the proxy changed.</summary>
        protected virtual void FinishWaitForSomeActions()
        {
        }

        /// <summary>
        /// Readies the proxy of the settings. settingsChanged false: the proxy asked for a login, so the user is asked for
        /// one (false when the user declines). Whether the proxy changed since the last check ends in m_bProxyIsChanged.
        /// </summary>
        protected bool CheckProxy(bool settingsChanged)
        {
            bool ready = true, done = false;
            // The check runs while the wait window is up (a posted call, as a modal wait blocks here) and ends it; a wait
            // that does not block leaves it to the call after it.
            MethodInvoker check = delegate
            {
                if (done)
                    return;
                done = true;
                ready = CheckProxyNow(settingsChanged);
            };
            BeginInvoke(check);
            StartWaitForSomeActions();
            check();
            return ready;
        }

        private bool CheckProxyNow(bool settingsChanged)
        {
            bool ready = true;
            WebProxy proxy = GetWebProxy();
            if (!settingsChanged && proxy != null)
            {
                NetworkCredential login = proxy.Credentials as NetworkCredential;
                string user = login == null ? "" : login.UserName, password = login == null ? "" : login.Password;
                bool remember = true;
                ready = AskAboutProxyLogin(ref remember, ref user, ref password, proxy.Address.Authority);
                if (ready)
                {
                    GetProvider().Set(Defs.PN.ProxyUserName.ToString(), user);
                    GetProvider().Set(Defs.PN.ProxyPassword.ToString(), password);
                    if (remember)
                        WriteProxySettingsToRegistry();
                }
            }
            string address = proxy == null ? "" : proxy.Address.ToString();
            m_bProxyIsChanged = proxyInUse != null && proxyInUse != address;
            proxyInUse = address;
            FinishWaitForSomeActions();
            return ready;
        }

        private static readonly string[] proxyNames =
        {
            Defs.CommonPN.UseProxy.ToString(), Defs.PN.ProxyAddress.ToString(), Defs.PN.ProxyPort.ToString(),
            Defs.PN.ProxyUserName.ToString(), Defs.PN.ProxyPassword.ToString(),
        };

        /// <summary>Takes the proxy settings the suite's programs share (under the Free Studio key) into the settings.</summary>
        protected void ReadProxySettingsFromRegistry()
        {
            foreach (string name in proxyNames)
            {
                string value = Regedit.ReadString(false, Programs.GetRegKey(Programs.ID.FreeStudio), name, null);
                if (value != null)
                    GetProvider().Set(name, value);
            }
        }

        protected void WriteProxySettingsToRegistry()
        {
            foreach (string name in proxyNames)
            {
                string value = GetProvider().getAsString(name);
                if (value != null)
                    Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.FreeStudio), name, value);
            }
        }

        #endregion

        #region Update check and banner

        private void OnUpdateChecked(UpdateCheckResult result, string newVersion)
        {
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(new UpdateChecker.CompletedHandler(OnUpdateCheckerComplete), result, newVersion);
            else
                OnUpdateCheckerComplete(result, newVersion);
        }

        /// <summary>Shows the result of an update check; this base hands it to OnUpdateCheckerComplete(result).</summary>
        protected virtual void OnUpdateCheckerComplete(UpdateCheckResult result, string sNewVersion)
        {
            OnUpdateCheckerComplete(result);
        }

        protected virtual void OnUpdateCheckerComplete(UpdateCheckResult result)
        {
        }

        /// <summary>Shows the ad banner page; this base has no banner.</summary>
        protected virtual void ShowBanner(string url, int view, int delayInMs = 100)
        {
        }

        protected virtual void showBanner(CommonAdsUrl lnk, int delayInMs = 100)
        {
        }

        #endregion

        #region Helper programs

        /// <summary>Starts 006's prerequisite check, unless the user ticked its "don't show again" box.</summary>
        protected void ShowPrerequisiteForm()
        {
            if (Regedit.ReadString(false, Programs.GetRegKey(Programs.ID.Manager), Defs.PN.ShowPrerequisiteForm.ToString(), "0") != "1")
                StartProgram("PrerequisiteCheck.exe", "");
        }

        /// <summary>Starts 005's premium membership offer in the current culture.</summary>
        protected void LaunchPremiumMembershipOffer()
        {
            StartProgram("PremiumMembershipOffer.exe", locMgr.CurrentCulture);
        }

        /// <summary>
        /// Starts a program of the suite found beside this one, or elsewhere under the folder two levels up (an artifacts
        /// build keeps each program in bin/&lt;project&gt;/&lt;config&gt;), or in the same build folder of a sibling part (the
        /// default build: &lt;part&gt;/bin/&lt;Config&gt;/&lt;framework&gt;); under Mono it is run by mono. Null when it isn't found.
        /// </summary>
        protected static Process StartProgram(string exeName, string arguments)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string path = Path.Combine(folder, exeName);
            if (!File.Exists(path))
            {
                DirectoryInfo root = new DirectoryInfo(folder).Parent;
                root = root == null ? null : root.Parent;
                string[] found = root == null ? new string[0] : Directory.GetFiles(root.FullName, exeName, SearchOption.AllDirectories);
                if (found.Length == 0 && root != null && root.Name == "bin" && root.Parent.Parent != null)
                {
                    string build = Path.Combine("bin", folder.Substring(root.FullName.Length + 1), exeName);
                    found = Array.FindAll(Array.ConvertAll(Directory.GetDirectories(root.Parent.Parent.FullName), part => Path.Combine(part, build)), File.Exists);
                }
                if (found.Length == 0)
                {
                    Log.Error(exeName + " not found near " + folder);
                    return null;
                }
                path = found[0];
            }
            if (Type.GetType("Mono.Runtime") != null)
                return Process.Start("mono", "\"" + path + "\" " + arguments);
            return Process.Start(path, arguments);
        }

        #endregion
    }
}

/*
 * Gives the partial Main form a set of static one-line wrappers and two nested helpers. Each
 * wrapper casts an object argument to a WinForms type and then sets a property, attaches a handler
 * or returns a localized string. DpiLayoutAdjuster records a baseline font and control positions
 * in Init. On Adjust it shrinks that font on high-DPI screens and recentres four controls across
 * contentPanel. VersionComparer parses a major/minor version once in its constructor, and
 * IsNewerThan compares later version strings against it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;

using AlnoZa.YouTubeResources;
using AlnoZa.VideoUtils.ConvertedFile.YouTube;
using AlnoZa.VideoUtils.Downloaders;
using AlnoZa.VideoUtils.Downloaders.YouTube;


using AlnoZa.AppFx;
using AlnoZa.PreferencesMgr;
using AlnoZa.AppFxApi;
using AlnoZa.PresetsMgr;
using AlnoZa.VideoUtils.Settings.YouTube;
using AlnoZa.VideoUtils.Mediainfo;
using AlnoZa.VideoUtils.ConvertedFile;
using AlnoZa.VideoUtils.ConvertedFile.Settings;

using AlnoZa.VideoUtils.Settings.YouTube.FacebookData;
using AlnoZa.VideoUtils.Settings.YouTube.Facebook;
using AlnoZa.RockIdHelper;

using AlnoZa.SubscriptionMgr2;

using System.Drawing.Drawing2D;
using AlnoZa.Controls;

using Newtonsoft.Json;
using AlnoZa.VideoUtils.Downloaders.Rtmp;

using AlnoZa.Utils;

using RtmpDownloader;
using AlnoZa.DialogForms;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        [MethodImpl(MethodImplOptions.NoInlining)] internal static Color GetWhiteColor() { return Color.White; }
        /// <summary>
        /// Every wrapper uses a direct cast, so an argument of the wrong type throws
        /// InvalidCastException. A null argument throws NullReferenceException when the member is
        /// accessed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetToolStripBackColor(object e, Color m) { ((ToolStrip)e).BackColor = m; }
        /// <summary>
        /// Binders use +=, so binding the same handler twice makes it fire twice. The handler must
        /// be of the exact delegate type named in the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindToolStripDropDownOpened(object e, object m) { ((ToolStripDropDownItem)e).DropDownOpened += (EventHandler)m; }
        /// <summary>
        /// With CheckOnClick true, a click toggles Checked by itself, which raises the
        /// CheckedChanged event attached by the next wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetToolStripMenuItemCheckOnClick(object e, bool m) { ((ToolStripMenuItem)e).CheckOnClick = m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindToolStripMenuItemCheckedChanged(object e, object m) { ((ToolStripMenuItem)e).CheckedChanged += (EventHandler)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetToolStripItemForeColor(object e, Color m) { ((ToolStripItem)e).ForeColor = m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetComboBoxDropDownStyle(object e, ComboBoxStyle m) { ((ComboBox)e).DropDownStyle = m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetListControlFormattingEnabled(object e, bool m) { ((ListControl)e).FormattingEnabled = m; }
        /// <summary>
        /// DrawItem is raised only when the ComboBox DrawMode is an owner-draw mode. MeasureItem is
        /// raised only under OwnerDrawVariable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindComboBoxDrawItem(object e, object m) { ((ComboBox)e).DrawItem += (DrawItemEventHandler)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindComboBoxMeasureItem(object e, object m) { ((ComboBox)e).MeasureItem += (MeasureItemEventHandler)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindComboBoxSelectedIndexChanged(object e, object m) { ((ComboBox)e).SelectedIndexChanged += (EventHandler)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static Color GetSystemWindowColor() { return SystemColors.Window; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetControlContextMenuStrip(object e, object m) { ((Control)e).ContextMenuStrip = (ContextMenuStrip)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetControlTabStop(object e, bool m) { ((Control)e).TabStop = m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindControlMouseMove(object e, object m) { ((Control)e).MouseMove += (MouseEventHandler)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetNotifyIconContextMenuStrip(object e, object m) { ((NotifyIcon)e).ContextMenuStrip = (ContextMenuStrip)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindNotifyIconMouseClick(object e, object m) { ((NotifyIcon)e).MouseClick += (MouseEventHandler)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetPictureBoxTabStop(object e, bool m) { ((PictureBox)e).TabStop = m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetContainerControlAutoScaleMode(object e, AutoScaleMode m) { ((ContainerControl)e).AutoScaleMode = m; }
        /// <summary>
        /// Returns the live ControlCollection typed as object, so callers cast it back before
        /// adding or removing children.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static object GetControlControls(object e) { return ((Control)e).Controls; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetControlName(object e, object m) { ((Control)e).Name = (string)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindFormActivated(object e, object m) { ((Form)e).Activated += (EventHandler)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindFormLoad(object e, object m) { ((Form)e).Load += (EventHandler)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindFormShown(object e, object m) { ((Form)e).Shown += (EventHandler)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindControlLocationChanged(object e, object m) { ((Control)e).LocationChanged += (EventHandler)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindControlHelpRequested(object e, object m) { ((Control)e).HelpRequested += (HelpEventHandler)m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void BindControlResize(object e, object m) { ((Control)e).Resize += (EventHandler)m; }
        /// <summary>
        /// ResumeLayout(true) runs any pending layout at once, while false leaves it for the next
        /// layout pass. The body is identical to ResumeControlLayoutOnce.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void ResumeControlLayout(object e, bool m) { ((Control)e).ResumeLayout(m); }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void PerformControlLayout(object e) { ((Control)e).PerformLayout(); }
        /// <summary>
        /// Ends a batch initialization started by BeginInit. The argument must implement
        /// ISupportInitialize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void EndInitialize(object e) { ((System.ComponentModel.ISupportInitialize)e).EndInit(); }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void ResumeControlLayoutOnce(object e, bool m) { ((Control)e).ResumeLayout(m); }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void PerformControlLayoutOnce(object e) { ((Control)e).PerformLayout(); }
        /// <summary>
        /// These getters read the Strings property each time they are called and cache nothing.
        /// Some return object and some return string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static object GetInternetConnectionErrorText() { return Strings.InternetConnectionError; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static object GetNetworkConnectionRefusedText() { return Strings.NetworkConnectionRefused; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetControlTabIndex(object e, int m) { ((Control)e).TabIndex = m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static object GetDescriptionText() { return Strings.Description; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static string GetResolutionText() { return Strings.Resolution; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static string GetTryYtDownloaderLiteText() { return Strings.TryYTDownloaderLite; }
        /// <summary>
        /// LinkArea sets the label's single default link range, and Links.Add appends further
        /// ranges.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetLinkLabelLinkArea(object e, LinkArea m) { ((LinkLabel)e).LinkArea = m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static object GetToDownloadSingleLinkText() { return Strings.ToDownloadSingleLink; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetLinkLabelUseCompatibleTextRendering(object e, bool m) { ((LinkLabel)e).UseCompatibleTextRendering = m; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static string GetMakeSureYouCanSuccessfullyText() { return Strings.MakeSureYouCanSuccessfully; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static string GetAccessVideoWithBrowserText() { return Strings.AccessVideoWithBrowser; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static object GetLinkLabelLinks(object e) { return ((LinkLabel)e).Links; }
        /// <summary>
        /// Adds a link covering o characters starting at index m, with x stored as its link data.
        /// For example, Add(4, 6, data) makes characters 4 to 9 clickable. It returns the new Link.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static object AddLinkLabelLink(object e, int m, int o, object x) { return ((LinkLabel.LinkCollection)e).Add(m, o, x); }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static object GetTemporarilyDisableSoftwareText() { return Strings.TemporarilyDisableSoftware; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static string GetIfNetworkBehindProxyText() { return Strings.IfNetworkBehindProxy; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static string GetConfigureOurSoftwareText() { return Strings.ConfigureOurSoftware; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static string GetToUseProxyText() { return Strings.ToUseProxy; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static string GetContactSupportTeamText() { return Strings.ContactSupportTeam; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static object GetDescribeProblemText() { return Strings.DescribeProblem; }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static string GetContactInternetProviderText() { return Strings.ContactInternetProvider; }
        private partial class DpiLayoutAdjuster : LayoutAdjusterBase
        {
            /// <summary>
            /// Cast to Main or LocalizableForm at every use, so it must refer to the Main form
            /// before Init or Adjust runs.
            /// </summary>
            private object host;
            /// <summary>
            /// The contentPanel font snapshot taken in Init. Scaling always starts from it, so
            /// repeated DPI adjustments do not compound: 10pt gives 9pt on every call.
            /// </summary>
            private object labelFont;
            /// <summary>
            /// presetComboBox location at Init. The one-pixel lift is measured from this point, so
            /// calling Adjust again does not keep moving the box upward.
            /// </summary>
            private Point originalPosition;
            /// <summary>
            /// browseButton location recorded at Init.
            /// </summary>
            private Point alternatePosition;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Init(Form e = null)
            {
                // The snapshots come after base initialization and before any Adjust call, so they
                // hold unscaled values.
                base.Init(e);
                labelFont = GetControlFont(((Main)host).contentPanel);
                originalPosition = GetControlLocation(((Main)host).presetComboBox);
                alternatePosition = GetControlLocation(((Main)host).browseButton);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Adjust(bool e, bool m)
            {
                // DPI scaling runs first, so the centring step measures control widths after any
                // font change that may affect them.
                AdjustOnDpiChange();
                AdjustOnCultureChange(e);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void AdjustOnCultureChange(bool e)
            {
                // Centres a control by setting left = (panelWidth - controlWidth) / 2 with integer
                // division. For a 400px panel and a 150px link, left is 125. For 401px the result
                // is still 125, so an odd difference leaves the control one pixel nearer the left
                // edge.
                SetControlLeft(((Main)host).helpLink, (GetControlWidth(((Main)host).contentPanel) - GetControlWidth(((Main)host).helpLink)) / 2);
                SetControlLeft(((Main)host).primaryLinkLabel, (GetControlWidth(((Main)host).contentPanel) - GetControlWidth(((Main)host).primaryLinkLabel)) / 2);
                SetControlLeft(((Main)host).titleLabel, (GetControlWidth(((Main)host).contentPanel) - GetControlWidth(((Main)host).titleLabel)) / 2);
                SetControlLeft(((Main)host).actionButton2, (GetControlWidth(((Main)host).contentPanel) - GetControlWidth(((Main)host).actionButton2)) / 2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void AdjustOnDpiChange()
            {
                // 96 is the 100% baseline DPI. At 120 (125%) the branch runs, and at exactly 96 or
                // below it is skipped.
                if (((LocalizableForm)host).dpiX > 96f)
                {
                    // Builds a new font with the same family and style at 90% of the recorded
                    // size, so 10pt becomes 9pt.
                    SetControlFont(((Main)host).contentPanel, new System.Drawing.Font((FontFamily)GetFontFamily(labelFont), 0.9f * GetFontSize(labelFont), GetFontStyle(labelFont)));
                    // Moves the combo box up one pixel from its recorded position and keeps its X
                    // coordinate unchanged.
                    SetControlLocation(((Main)host).presetComboBox, new System.Drawing.Point(originalPosition.X, originalPosition.Y - 1));
                }
                // This runs at every DPI and assigns the panel its own current text.
                SetControlText(((Main)host).contentPanel, GetControlText(((Main)host).contentPanel));
            }
        }
        /// <summary>
        /// Holds a major/minor pair taken from a version string, and answers whether other version
        /// strings are newer.
        /// </summary>
        internal class VersionComparer
        {
            /// <summary>
            /// Both fields stay 0 when the constructor returns early or a part fails to parse.
            /// </summary>
            private int majorVersion;
            private int minorVersion;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public VersionComparer(string e)
            {
                // Splits at the last dot, so only the text after the final '.' becomes the minor
                // part. A string with no dot leaves both fields 0.
                int m = LastIndexOfChar(e, '.');
                if (m == -1)
                {
                    return;
                }
                // Takes the text before the dot and removes every occurrence of a
                // resource-supplied string from it. If what remains is "5", the major version
                // becomes 5.
                string o = (string)ReplaceText(SubstringRange(e, 0, m), App.Native.NativeInterop.GetResourceString(44040), "");
                // An empty prefix, as with input ".7", returns before the minor part is read, so
                // both fields stay 0.
                if (IsEmptyString(o))
                {
                    return;
                }
                // A non-numeric prefix gives a major version of 0, but parsing still continues on
                // to the minor part.
                if (!int.TryParse(o, out majorVersion))
                {
                    majorVersion = 0;
                }
                // Takes everything after the last dot. For "5." the suffix is empty and the minor
                // version becomes 0.
                o = (string)SubstringFrom(e, m + 1);
                if (!int.TryParse(o, out minorVersion))
                {
                    minorVersion = 0;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool IsNewerThan(string e)
            {
                // Looks for a resource-supplied separator. The method returns false if the
                // separator is missing, if a second separator text appears after it, or if it sits
                // at the last index.
                int m = IndexOfText(e, App.Native.NativeInterop.GetResourceString(44046));
                if (m == -1)
                {
                    return false;
                }
                if (IndexOfTextFrom(e, App.Native.NativeInterop.GetResourceString(44052), m + 1) != -1)
                {
                    return false;
                }
                if (m == GetLength(e) - 1)
                {
                    return false;
                }
                // The major part is the text before the separator and the minor part is the text
                // after it. Both go through ParseInt, so a non-numeric or empty major part throws
                // FormatException instead of returning false.
                string o = (string)SubstringRange(e, 0, m);
                string x = (string)SubstringFrom(e, m + 1);
                return IsNewer(ParseInt(o), ParseInt(x));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool IsNewer(int e, int m)
            {
                // A greater major number wins whatever the minor numbers are. With 5.17 stored,
                // (6,0) returns true, (5,18) returns true, (5,17) returns false and (4,99) returns
                // false.
                if (e > majorVersion)
                {
                    return true;
                }
                return e == majorVersion && m > minorVersion;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int LastIndexOfChar(object e, char m)
            {
                // Uses ordinal char search, and returns -1 when the char is absent.
                return ((string)e).LastIndexOf(m);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object SubstringRange(object e, int m, int o)
            {
                // The second argument is a length, not an end index, so SubstringRange(s, 0, m)
                // returns the first m characters. It throws ArgumentOutOfRangeException if the
                // range exceeds the string.
                return ((string)e).Substring(m, o);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReplaceText(object e, object m, object o)
            {
                return ((string)e).Replace((string)m, (string)o);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEmptyString(object e)
            {
                // Null and "" both count as empty.
                return string.IsNullOrEmpty((string)e);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object SubstringFrom(object e, int m)
            {
                // With an index equal to the string length it returns ""; with a larger index it
                // throws ArgumentOutOfRangeException.
                return ((string)e).Substring(m);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int IndexOfText(object e, object m)
            {
                // String.IndexOf(string) compares using the current culture, unlike the ordinal
                // char search above.
                return ((string)e).IndexOf((string)m);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int IndexOfTextFrom(object e, object m, int o)
            {
                // The search starts at index o. An o greater than the length throws
                // ArgumentOutOfRangeException.
                return ((string)e).IndexOf((string)m, o);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetLength(object e)
            {
                return ((string)e).Length;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int ParseInt(object e)
            {
                // Throws FormatException on empty or non-digit text and OverflowException outside
                // the Int32 range.
                return int.Parse((string)e);
            }
        }
    }
}

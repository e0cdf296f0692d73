/*
 * Declares the main window's shared state: limits and names as constants, references to helpers,
 * dialogs and converters, the item lists, the lock objects, and the flags and counters. The code
 * in the other partial files reads and writes these fields; only initializers run here.
 * Collections, lock objects, wait handles and the comparison delegate are readonly. Their contents
 * can change, but no code can swap out an instance that another thread may be locking or waiting
 * on. The static fields are shared by every Main instance; the rest belong to one window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.SlibPinv;
using AlnoZa.TagAdapter;
using AlnoZa.Updates;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using DownloadListStorage;

namespace RalveMex
{
    public partial class Main
    {
        #region Constants
        /// <summary>
        /// Pattern for DateTime.ToString: a four-digit year, then a two-digit month and day, joined
        /// by dashes.
        /// </summary>
        public const string DEFAULT_DATE_FORMAT = "yyyy-MM-dd";
        /// <summary>
        /// Connection counts per file: 4 by default, 8 with acceleration up to a ceiling of 16, 2
        /// through a proxy, and 3 in the case NR_OF_CONNECTIONS_IF_AVG_RUNNING names. They are
        /// public so other classes can read them.
        /// </summary>
        public const int DEFAULT_NR_OF_CONNECTIONS = 4;
        public const int DEFAULT_NR_OF_CONNECTIONS_WITH_ACCELERATION = 8;
        public const int DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY = 2;
        public const int MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION = 16;
        public const int NR_OF_CONNECTIONS_IF_AVG_RUNNING = 3;
        public const int DEFAULT_MAX_VIDEO_COUNT_FOR_PLAYLIST = 100;
        public const int DEFAULT_MAX_TITLE_SIZE = 100;
        /// <summary>
        /// Format for menu item names: string.Format(ItemNameFormat, 3) gives "presetMenuItem3".
        /// </summary>
        public const string ItemNameFormat = "presetMenuItem{0}";

        private const int maxConnectionsPerFile = 4;
        private const int LongDurationThreshold = 600;
        /// <summary>
        /// 24 × 60 × 60 × 1000 = 86,400,000 milliseconds, which is one day.
        /// </summary>
        private const long oneDayMilliseconds = 86400000L;
        private const string DownloadListFileName = "DownloadList.txt";
        private const string updateFileName = "\\update.txt";
        private const string updateSubPath = "ftupdate.xml";
        private const string TagWriterKey = "RalveMex";
        private const string mediaTagsInitKey = "RalveMex";
        private const string _logPrefix = "Main.";
        private const string ExpectedUrl = "about:blank";
        private const string MessageText = "About";
        private const string SaveButtonText = "Save";
        private const string SkipAskRelatedSetting = "Don't ask again";
        private const string VideoFormatMenuText = "Video format";
        private const string AudioFormatMenuText = "Audio format";
        private const string defaultTitle = "YouTube";
        private const string dailymotionTitle = "Dailymotion";
        private const string nicoVideoTitle = "NicoVideo";
        private const string instagramTitle = "Instagram";
        private const string coubTitle = "Coub";
        private const string defaultLabelText = "YouTube";
        private const string dailymotionLabelText = "Dailymotion";
        private const string nicoLabelText = "NicoVideo";
        private const string instagramLabelText = "Instagram";

        /// <summary>
        /// Computed once, when the type is first used: the folder from Path.GetTempPath with the
        /// file name appended.
        /// </summary>
        private static readonly string s_sExtraDebugFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "RalveMex.extra.log");
        private static readonly string s_sTestLogFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "RalveMex.test.log");
        private static readonly string LogFilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "RalveMex.download.log");
        #endregion

        /// <summary>
        /// Through the ref parameters the callee may change the remember flag, the user name and
        /// the password. The proxy server is input only.
        /// </summary>
        delegate bool AskAboutProxyLoginDelegate(ref bool bRememberPasswd, ref string userName, ref string passwd, string proxyServer);
        enum SettingsMode { Default }
        enum ProcessingMode { Default }
        /// <summary>
        /// NoProgress hides the progress controls in changeProgressState and ChangeProgressState in
        /// Main.Helpers.cs; Normal and Paused both show them.
        /// </summary>
        enum UIProgressState { NoProgress, Normal, Paused }

        /// <summary>
        /// The first command-line argument, handed over by the launcher before the window shows.
        /// </summary>
        internal string m_sUrlFromTheCommandLine;

        #region Window geometry (read by the maximize handling of this and the other windows)
        /// <summary>
        /// Static, so every Main instance shares them. They stay 0 until code sets them.
        /// </summary>
        public static int MaximizedModeLeft;
        public static int MaximizedModeMaxWidth;
        private int DefaultHeight;
        #endregion

        #region Download list, helpers and dialogs
        /// <summary>
        /// Created in the constructor, after InitializeComponent.
        /// </summary>
        private DownloadListStore downloadQueue;
        private PresetCollection presetCollection;
        /// <summary>
        /// Binds the Compare method of a single comparer instance into a Comparison delegate, the
        /// form that List&lt;T&gt;.Sort accepts.
        /// </summary>
        private readonly Comparison<VssHelpers.StreamDef> streamDefComparer = new StreamSorting.StreamDefComparer().Compare;
        private VideoDownloadHelper PrimaryHelper;
        private VideoDownloadHelper SecondaryHelper;
        private PlaylistDownloadHelper playlistDetectHelper;
        private PlaylistDownloadHelper playlistDownloadHelper;
        private PlaylistParser playlistParser;
        private MediaConverter converter;
        private MediaConverter conversionHelper;
        private IAppExtender appExtender;
        private StatMgr statManager;
        private WebBanner webBanner;
        private StartupControl startupControl;
        private PremiumSubscription premiumSubscription;
        private DownloadInstallHelper installHelper;
        private IMediaTagsWriter tagsWriter;
        private IMediaTagsWriter mediaTagsWriter;
        private PlaylistForm playlistForm;
        private OptionsForm optionsForm;
        private HistoryForm historyForm;
        private TagsFormAdvanced advancedTagsForm;
        private AVGDialogForm avgDialog;
        private GettingTagsForm tagsForm;
        private GettingTagsForm gettingTagsForm;
        private PleaseWaitForm pleaseWaitForm;
        private PleaseWaitForm m_pleaseWaitDlg;
        private PleaseWaitForm _pleaseWaitForm;
        private ConfigurePopularListForm popularListForm;
        private ConfigurePopularListForm configurePopularListForm;
        private ToolStripMenuItem bestAudioMenuItem;
        private ToolStripMenuItem bestVideoMenuItem;
        private M3U m3uPlaylist;
        private M3U Playlist;
        private WebProxy webProxy;
        private static PerformanceCounter usageCounter;
        private Thread workerThread;
        private Thread backgroundThread;
        /// <summary>
        /// Created unsignalled. Once set, this manual-reset event stays set until Reset, so every
        /// thread waiting on it is released. The two auto-reset events below release one waiter per
        /// Set and then reset themselves.
        /// </summary>
        private readonly ManualResetEvent appExitRequestedEvent = new ManualResetEvent(false);
        private readonly AutoResetEvent waitEvent = new AutoResetEvent(false);
        private readonly AutoResetEvent stopEvent = new AutoResetEvent(false);
        private IntPtr peerWindowHandle;
        private IntPtr nextClipboardViewer;
        private YouTubeHelper yt = new YouTubeHelper();
        #endregion

        #region Item lists
        /// <summary>
        /// Readonly lists: the reference is fixed, but items may be added and the lists cleared.
        /// </summary>
        private readonly List<DliItem> pendingItems = new List<DliItem>();
        private readonly List<DliItem> pendingItems2 = new List<DliItem>();
        private readonly List<DliItem> queuedItems = new List<DliItem>();
        private readonly List<DliItem> failedItems = new List<DliItem>();
        private readonly List<DliItem> downloadItems = new List<DliItem>();
        private readonly List<DliItem> addedItems = new List<DliItem>();
        private readonly List<DliItem> ProcessedItems = new List<DliItem>();
        /// <summary>
        /// Both map a ulong id to an int.
        /// </summary>
        private readonly Dictionary<ulong, int> itemProgress = new Dictionary<ulong, int>();
        private readonly Dictionary<ulong, int> speedSamples = new Dictionary<ulong, int>();
        #endregion

        #region Locks
        /// <summary>
        /// Plain objects for lock statements. Separate instances let unrelated sections be locked
        /// without blocking each other.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly object syncRoot2 = new object();
        private readonly object syncLock = new object();
        private readonly object syncLock2 = new object();
        private readonly object lockObject = new object();
        private readonly object fileIndexLock = new object();
        private readonly object setSystemProxyLocker = new object();
        private readonly object pendingPlaylistData = new object();
        private readonly object pendingClipboardData = new object();
        private readonly object savedState = new object();
        private readonly object savedState2 = new object();
        private readonly object artworkSource = new object();
        private readonly object PlaylistLock = new object();
        private readonly object subItemViewLock = new object();
        #endregion

        #region State
        private bool isPaused;
        private bool isClosing;
        private bool isBusy;
        private bool isInitialized;
        private bool isPresetLoaded;
        private bool statsReady;
        private bool adsReady;
        private bool buttonWasVisible;
        private bool autoDownloadRequested;
        private bool cookiesUpdated;
        private bool cookiePromptPending;
        private bool notifyPending;
        private bool stopRequested;
        private bool bAuthRequired;
        private bool audioOnlyOptimizedDetection;
        private bool m_bShowOfferScreen;
        private int InfoDownloadSlots;
        private int ConversionSlots;
        private int ConnectionCount;
        private int infoDownloadSlots;
        private int conversionSlots;
        private int contentDownloadSlots;
        private int connectionCount;
        /// <summary>
        /// These start values differ from the default: one slot, a retry countdown of 3, and file
        /// indices starting at 1. The other counters start at 0.
        /// </summary>
        private int defaultSlotCount = 1;
        private int processedItemCount;
        private int finishedCount;
        private int retryCount;
        private int retryCountdown = 3;
        private int nextOutputFileIndex = 1;
        private int fileNameIndex = 1;
        /// <summary>
        /// Static, so the sequence is shared by every Main instance.
        /// </summary>
        private static int logSequence;
        private int extraLogRecordNumber;
        private SettingsMode StoredSettings;
        private ProcessingMode processingMode;
        private BrowserType currentBrowserType;
        private string lastUrl;
        /// <summary>
        /// Starts as an empty string, while lastUrl starts null. UpdateLastDetectedUrl in
        /// Main.Helpers.cs overwrites it with each link.
        /// </summary>
        private string lastUrl2 = "";
        private DateTime lastPasteTime;
        /// <summary>
        /// Read once per window, when the instance is created.
        /// </summary>
        private string defaultOutputFolder = FileUtils.GetMyVideoFolderPath();
        #endregion
    }
}

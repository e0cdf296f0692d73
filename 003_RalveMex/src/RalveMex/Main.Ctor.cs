/*
 * Builds the main window and decides whether it may close. The constructor's order matters.
 * InitializeComponent creates the list view whose item collection the download list store wraps,
 * so the store comes after it. The layout adjuster reads the width the designer set, so it also
 * comes after it. The extender, window and interface setup run last, once the presets, store and
 * adjuster exist. Read-only properties let both window versions use their own names for the same
 * preset collection, adjuster and banner timer. Field initializers create extra menu items,
 * buttons and the idle timer before the constructor body runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.Controls;
using AlnoZa.Presets;
using AlnoZa.Utils;
using DownloadListStorage;

namespace RalveMex
{
    public partial class Main
    {
        /// <summary>
        /// Builds the window (Main.Designer.cs), the preset list and the download list store, then the
        /// settings, the extender and the window setup that read them, then the preset combo and
        /// the bottom row (InitializeInterface).
        /// </summary>
        public Main()
        {
            Id = Programs.ID.FreeYouTubeToiPodConverter.ToString();
            // Must come first, because the store below takes downloadView.Items, which this call
            // creates.
            InitializeComponent();
            presetCollection = new PresetCollection();
            // The store works on the view's own item collection, so items it loads or clears
            // appear in the list. Its folder is ProductName inside the app-data folder, joined by
            // Path.Combine.
            downloadQueue = new DownloadListStore(downloadView.Items, Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData), ProductName));
            // Keeps a reference to this window and the width it has at this point, as
            // InitializeComponent left it.
            preferences = new DpiLayoutAdjuster(this);
            idleTimer.Tick += OnIdleTimerTick;
            FormClosing += OnMainFormClosing;
            InitializeAppExtender();
            InitializeWindow();
            InitializeInterface();
        }

        /// <summary>
        /// Closing asks first while downloads run, then stops the helpers and removes temp files.
        /// </summary>
        private void OnMainFormClosing(object sender, FormClosingEventArgs e)
        {
            // False keeps the window open: setting Cancel stops the close, and the helpers are
            // left running.
            if (!ConfirmSelectedItems())
            {
                e.Cancel = true;
                return;
            }
            // Reached only when the close goes ahead.
            StopDownloading();
        }

        #region Other names the two window versions use for the same objects
        private DpiLayoutAdjuster preferences;
        /// <summary>
        /// These aliases only have getters, and each reads its field when called, so every name
        /// sees the same object.
        /// </summary>
        private DpiLayoutAdjuster valueStore { get { return preferences; } }
        private PresetCollection presets { get { return presetCollection; } }
        private PresetCollection pcAll { get { return presetCollection; } }
        private PresetCollection categoryPresets { get { return presetCollection; } }
        private Timer BannerTimer { get { return bannerTimer; } }
        #endregion

        #region Controls the code uses that neither designer adds to the window
        /// <summary>
        /// Field initializers run before the constructor body, so these items exist before
        /// InitializeComponent and before any setup method touches them.
        /// </summary>
        private readonly ToolStripMenuItem servicesMenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem sitesMenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem openMenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem resumeMenuItem = new ToolStripMenuItem();
        private readonly IconButton pasteButton = new IconButton();
        private readonly Button btnClearUrls = new Button();
        private readonly Timer idleTimer = new Timer();
        private readonly ToolStripMenuItem localizedItem1 = new ToolStripMenuItem(), localizedItem2 = new ToolStripMenuItem(),
            localizedItem3 = new ToolStripMenuItem(), localizedItem4 = new ToolStripMenuItem(), localizedItem5 = new ToolStripMenuItem(),
            localizedItem6 = new ToolStripMenuItem(), localizedItem7 = new ToolStripMenuItem(), localizedItem8 = new ToolStripMenuItem(),
            localizedItem9 = new ToolStripMenuItem(), localizedItem10 = new ToolStripMenuItem(), localizedItem11 = new ToolStripMenuItem(),
            localizedItem12 = new ToolStripMenuItem(), localizedItem13 = new ToolStripMenuItem(), localizedItem14 = new ToolStripMenuItem(),
            localizedItem15 = new ToolStripMenuItem(), localizedItem16 = new ToolStripMenuItem(), localizedItem17 = new ToolStripMenuItem(),
            localizedItem18 = new ToolStripMenuItem(), localizedItem19 = new ToolStripMenuItem(), localizedItem20 = new ToolStripMenuItem(),
            localizedItem21 = new ToolStripMenuItem(), localizedItem22 = new ToolStripMenuItem(), localizedItem23 = new ToolStripMenuItem(),
            localizedItem24 = new ToolStripMenuItem(), localizedItem25 = new ToolStripMenuItem(), localizedItem26 = new ToolStripMenuItem(),
            localizedItem27 = new ToolStripMenuItem(), localizedItem28 = new ToolStripMenuItem();
        #endregion

        private partial class DpiLayoutAdjuster
        {
            /// <summary>Flags: [0] layout flag, [1] the width the window keeps when maximized.</summary>
            public DpiLayoutAdjuster(Main host)
            {
                this.host = host;
                // Both values are boxed into an object array. The width is read once, when the
                // adjuster is created.
                specificFlags = new object[] { false, host.Width };
            }

            /// <summary>
            /// Each cast throws InvalidCastException when the argument is not a Font.
            /// </summary>
            private static object GetFontFamily(object font) { return ((Font)font).FontFamily; }
            private static float GetFontSize(object font) { return ((Font)font).Size; }
            private static FontStyle GetFontStyle(object font) { return ((Font)font).Style; }

            /// <summary>
            /// Takes its answer from the WinForms property Application.RenderWithVisualStyles
            /// instead of asking the system, and gives exactly 1 or 0.
            /// </summary>
            private static class NativeMethods
            {
                /// <summary>Nonzero while visual styles are drawn.</summary>
                public static int IsThemeActive() { return Application.RenderWithVisualStyles ? 1 : 0; }
            }
        }
    }
}

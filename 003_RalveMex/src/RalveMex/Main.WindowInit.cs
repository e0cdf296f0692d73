/*
 * Sets up the main window once at startup: it sizes and centres it, creates a hidden startup
 * control, hides some header links, registers the clipboard viewer, loads button images and builds
 * the menus. OnStartupClosed brings the content panel back when that control closes.
 * BuildMoreProgramsMenu adds a launcher item for each listed program whose executable exists, and
 * OnProgramMenuItemClick starts it from the path stored in the item's Tag. LoadPresetList refills
 * the preset combo and restores the selection, falling back to a saved index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using App.Native;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.Utils;

namespace RalveMex {
public partial class Main : DvsMain {
	private void InitializeWindow () {
		// The debug message is fetched only when debug logging is on, so normal runs skip the
		// resource lookup.
		if (Log.IsDebugEnabled) Log.Debug (NativeInterop.GetResourceString (1984));
		// The preference value is unboxed straight to int, so a stored value of another type
		// throws here.
		MaximizedModeMaxWidth = (int)preferences.Get (1);

		System.Drawing.Rectangle r_ScreenArea = Screen.PrimaryScreen.WorkingArea;
		// Centres the window horizontally in the primary work area with integer division: a
		// 1920-pixel width and an 800-pixel window give 960 - 400 = 560.
		MaximizedModeLeft = r_ScreenArea.Width / 2 - Width / 2;
		// Records the designer height before LayoutControls can change it.
		DefaultHeight = Height;

		// The startup control starts hidden; closing it runs OnStartupClosed, which restores the
		// content panel.
		startupControl = new StartupControl (StartupControl.ViewMode.OnlyPremium);
		startupControl.Parent = downloadView;
		startupControl.onClose += OnStartupClosed;
		startupControl.Visible = false;
		InitializeBanner ();

		LayoutControls ();

		Text = controller.PropMan [App_Title_PN];
		helpLink.Visible = false;
		rightLink.Visible = false;
		titleLabel.Visible = false;

		downloadView.SetLogger (Logger.GetLogger (typeof (Dl2View).FullName));
		// Reading Handle forces the native window to exist before it is registered, and the
		// returned handle is kept in peerWindowHandle.
		peerWindowHandle = (IntPtr)WinApi.SetClipboardViewer ((int)Handle);

		// Images are looked up by resource name; a name with no resource yields null, so the
		// button gets no image rather than an error.
		openFolderButton.ImageNorm = (System.Drawing.Image)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2010));
		settingsButton.ImageNorm = (System.Drawing.Image)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2030));
		browseButton2.ImageNorm = (System.Drawing.Image)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2046));
		actionButton2.ImageNorm = (System.Drawing.Image)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2064));
		iconPicture.Image = (System.Drawing.Image)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2086));

		// This window keeps the Popular menu in the main menu, not under servicesMenuItem. Mono's Remove
		// would still detach the item from the main menu (it is then not painted), so it runs only when
		// the item is there to remove.
		if (servicesMenuItem.DropDownItems.Contains (popularMenuItem)) {
		if (legacyDvsProgId == Programs.ID.FreeDailymotionDownload
			|| legacyDvsProgId == Programs.ID.FreeNicoVideoDownload
			|| legacyDvsProgId == Programs.ID.FreeInstagramDownload)
			servicesMenuItem.DropDownItems.Remove (popularMenuItem);
		servicesMenuItem.DropDownItems.Remove (popularMenuItem);
		}

		// Menus are built before ApplyLocalizedTexts and RefreshControls, and the preset combo is
		// enabled only as the last step.
		RebuildPresetMenu ();
		BuildLanguageMenu ();
		BuildPresetsMenu ();
		CreateExtraMenuItem ();
		BuildMoreProgramsMenu ();
		ApplyLocalizedTexts ();
		RefreshControls ();
		SetPresetComboEnabled (true);

		if (Log.IsDebugEnabled) Log.Debug (NativeInterop.GetResourceString (2100));
	} // InitializeWindow

	private void OnStartupClosed () {
		// Hiding the startup control and showing contentPanel changes which controls are visible,
		// so the layout is redone after the UI refresh.
		startupControl.Visible = false;
		contentPanel.Visible = true;
		RefreshProgramUi ();
		LayoutControls ();
	} // OnStartupClosed

	private void ApplyLocalizedTexts () {
		// Each caption is cast directly to string, so a resource that exists but is not a string
		// throws InvalidCastException.
		localizedItem1.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2126));
		localizedItem2.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2150));
		localizedItem3.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2180));
		localizedItem4.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2212));
		localizedItem5.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2244));
		localizedItem6.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2272));
		localizedItem7.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2304));
		localizedItem8.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2342));
		localizedItem9.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2382));
		localizedItem10.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2406));
		localizedItem11.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2450));
		localizedItem12.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2476));
		localizedItem13.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2504));
		localizedItem14.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2546));
		localizedItem15.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2586));
		localizedItem16.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2630));
		localizedItem17.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2672));
		localizedItem18.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2706));
		localizedItem19.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2730));
		localizedItem20.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2772));
		localizedItem21.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2812));
		localizedItem22.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2848));
		localizedItem23.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2872));
		localizedItem24.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2898));
		localizedItem25.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2934));
		localizedItem26.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (2974));
		localizedItem27.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (3010));
		localizedItem28.Text = (string)Resources.ResourceManager.GetObject (NativeInterop.GetResourceString (3050));
	} // ApplyLocalizedTexts

	private void BuildMoreProgramsMenu () {
		string URIs_s = "";
		string n;
		// The preference key is a resource prefix plus the enum member's name; if the key is
		// absent, no menu items are added.
		n = NativeInterop.GetResourceString (3100) + PreferenceKeys.MoreYTPrograms.ToString ();
		if (propman.ContainsKey (n)) {
			URIs_s = propman[n];
			// Every character of the separator string splits the list, and empty entries are
			// dropped, so "a;;b" gives two entries.
			IList<string> URIs = URIs_s.Split (NativeInterop.GetResourceString (3110).ToCharArray (), StringSplitOptions.RemoveEmptyEntries);
			bool separatorAdded = false;

			foreach (string s in URIs) {
				ToolStripMenuItem tsmi = null;
				// Entries with an unknown program ID, or whose executable file is missing, are
				// skipped silently.
				var p = AlnoZa.Utils.Programs.GetProgramID (s);
				if (p == AlnoZa.Utils.Programs.ID.Unknown)
					continue;
				if (!File.Exists (AlnoZa.Utils.Programs.GetAppPath (s)))
					continue;
				// Only one separator is added, just before the first program that qualifies, so no
				// separator appears when none qualify. Items are appended without clearing
				// TopRightMenuCtms.
				if (!separatorAdded) {
					TopRightMenuCtms.Items.Add (new ToolStripSeparator ());
					separatorAdded = true;
				}
				tsmi = new ToolStripMenuItem (AlnoZa.Utils.Programs.GetHumanName (s));
				// The Tag holds the executable path that OnProgramMenuItemClick reads back.
				tsmi.Tag = AlnoZa.Utils.Programs.GetAppPath (s);
				tsmi.Click += OnProgramMenuItemClick;
				TopRightMenuCtms.Items.Add (tsmi);
			}
		}
	} // BuildMoreProgramsMenu

	private void OnProgramMenuItemClick (object sender, EventArgs e) {
		string path = null;

		ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
		if (tsmi == null)
			return;
		path = tsmi.Tag as string;
		// The file is checked again at click time because it may have been removed after the menu
		// was built.
		if (File.Exists (path))
			Process.Start (path);
	} // OnProgramMenuItemClick

	private void LoadPresetList () {
		// The selection is captured before Clear so that a refill keeps the user's choice.
		int idx = presetComboBox.SelectedIndex;
		presetComboBox.Items.Clear ();
		// The first three fixed entries carry no preset, so preset indexes start after them.
		presetComboBox.Items.Add (new ComboBoxItem<AlnoZa.Presets.Preset>(null, Resources.AllProfilesItemText));
		presetComboBox.Items.Add (new ComboBoxItem<AlnoZa.Presets.Preset>(null, Resources.ManageProfilesItemText));
		presetComboBox.Items.Add (new ComboBoxItem<AlnoZa.Presets.Preset>(null, Resources.AllCategoriesItemText));
		if (idx == -1)
			idx = (int)GetProvider ().get<int>(Defs.PN.LastPresetIndex.ToString (), presetComboBox.SelectedIndex);
		if (presetComboBox.Items.Count <= 0)
			idx = -1;
		else
			if (idx == -1 || idx > presetComboBox.Items.Count - 1)
				idx = 0;
		presetComboBox.SelectedIndex = idx;
	} // LoadPresetList
}
} // namespace RalveMex

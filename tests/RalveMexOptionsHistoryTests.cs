using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoZa.Controls;
using AlnoZa.Utils;
using Xunit;
using static Tests.RalveMexWindow;

namespace Tests
{
    /// <summary>The Options and History dialogs, opened through their menu items of the real window.</summary>
    public class RalveMexOptionsHistoryTests
    {
        /// <summary>Clicks the menu item that opens the modal Options dialog and runs act on the dialog once it is up.</summary>
        static void InOptions(RalveMexWindow window, Action<RalveMex.OptionsForm> act)
        {
            RalveMexWindow.OnDialog(() => window.Get<ToolStripMenuItem>("applySettingsMenuItem").PerformClick(), act);
        }

        /// <summary>Changes one value on each tab the program reads (General, Output, Filename, Tags, Advanced, Proxy, Accounts).</summary>
        static void ChangeEachTab(RalveMex.OptionsForm form)
        {
            Field<CheckBox>(form, "checkBox28").Checked = true;                  // General: auto-paste
            Field<CheckBox>(form, "checkBox20").Checked = true;                  // Output: overwrite
            Field<TextBox>(form, "textBox6").Text = "pre";                       // Filename: prefix
            Field<CheckBox>(form, "checkBox12").Checked = true;                  // Tags: current year
            Field<ComboBox>(form, "clearHistoryCombo").SelectedIndex = 2;        // Advanced: clear history
            Field<ComboBox>(form, "logLevelComboBox").SelectedIndex = 1;         // Advanced: warnings
            Field<ComboBox>(form, "proxyCombo").SelectedIndex = 2;               // Proxy: manual
            Field<TextBox>(form, "textBox1").Text = "127.0.0.1";
            Field<TextBox>(form, "textBox2").Text = "8650";
            Field<TextBox>(form, "textBox8").Text = "nico";                      // Accounts: login
            Field<TextBox>(form, "textBox9").Text = "secret";
            Field<ComboBox>(form, "cookiePolicyCombo").SelectedIndex = 3;
        }

        static readonly string[] changedNames =
            { "AutoPasteUrl", "OverrideExistingFiles", "NamePrefix", "WriteCurrentYearToTags", "ClearHistoryIndex", "LogLevel", "UseProxy", "ProxyAddress", "ProxyPort", "NicoVideoLogin", "CookiePolicy" };

        static string[] Stored(PropsProvider settings)
        {
            return changedNames.Select(name => settings.getAsString(name)).ToArray();
        }

        /// <summary>
        /// Options opens from its menu item; Cancel keeps the settings and the next opening shows them; OK stores a changed
        /// value of each tab under the name its reader uses (the proxy is in use, the logger writes warnings), and after a
        /// restart the settings and the dialog still hold them.
        /// </summary>
        [Fact]
        public void OptionsCancelStoresNothingAndOkStoresEachTabForTheProgramAndTheNextStart()
        {
            RalveMexWindow.ClearSettings();
            ClearProxyAndLogLevel();
            Regedit.WriteValue(false, Programs.DVS_REG_ROOT + "Logger", "LogLevel", 3);
            AlnoZa.AppFx.Logger.LogLevel level = AlnoZa.AppFx.Logger.Level;
            try
            {
                using (var window = new RalveMexWindow())
                {
                    PropsProvider settings = window.Main.GetProvider();
                    string[] before = null;
                    InOptions(window, form =>
                    {
                        before = Stored(settings);
                        Assert.Equal(6, Field<ListView>(form, "itemsListView").Items.Count);
                        ChangeEachTab(form);
                        Field<Button>(form, "cancelButton").PerformClick();
                    });
                    Assert.Equal(before, Stored(settings));
                    InOptions(window, form =>
                    {
                        Assert.False(Field<CheckBox>(form, "checkBox28").Checked);
                        Assert.Equal(1, Field<ComboBox>(form, "clearHistoryCombo").SelectedIndex);
                        Assert.Equal(0, Field<ComboBox>(form, "proxyCombo").SelectedIndex);
                        Assert.Equal("", Field<TextBox>(form, "textBox1").Text);
                        ChangeEachTab(form);
                        Field<Button>(form, "okButton").PerformClick();
                    });
                    Assert.Equal(new[] { "True", "True", "pre", "True", "2", "2", "2", "127.0.0.1", "8650", "nico", "2" }, Stored(settings));
                    Assert.Equal(AlnoZa.AppFx.Logger.LogLevel.Warning, AlnoZa.AppFx.Logger.Level);
                    Assert.Equal("http://127.0.0.1:8650/", window.Main.GetType().GetMethod("GetWebProxy", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(window.Main, null) is System.Net.WebProxy proxy ? proxy.Address.ToString() : null);
                }
                // The next start pastes what the clipboard holds (auto-paste is on now): an earlier test's link would be added.
                Clipboard.Clear();
                Assert.False(Clipboard.ContainsText());
                using (var window = new RalveMexWindow())
                {
                    // The log level lives in the suite's Logger key, which the logger and the dialog read.
                    Assert.Equal(new[] { "True", "True", "pre", "True", "2", null, "2", "127.0.0.1", "8650", "nico", "2" }, Stored(window.Main.GetProvider()));
                    Assert.Equal(2, Regedit.ReadInt(false, Programs.DVS_REG_ROOT + "Logger", "LogLevel", 0));
                    // The kept clear-history choice (20 days) counts from the start.
                    Assert.True(window.Get<Timer>("clearHistoryTimer").Enabled);
                    Assert.Equal(1728000000, window.Get<Timer>("clearHistoryTimer").Interval);
                    InOptions(window, form =>
                    {
                        Assert.True(Field<CheckBox>(form, "checkBox12").Checked);
                        Assert.Equal("pre", Field<TextBox>(form, "textBox6").Text);
                        Assert.Equal("secret", Field<TextBox>(form, "textBox9").Text);
                        Assert.Equal(3, Field<ComboBox>(form, "cookiePolicyCombo").SelectedIndex);
                        Assert.Equal(1, Field<ComboBox>(form, "logLevelComboBox").SelectedIndex);
                        Field<Button>(form, "cancelButton").PerformClick();
                    });
                }
            }
            finally
            {
                AlnoZa.AppFx.Logger.Level = level;
                RalveMexWindow.ClearSettings();
                ClearProxyAndLogLevel();
            }
        }

        /// <summary>The proxy and log level this test stores in the suite's shared keys go, also those of a run that was cut off.</summary>
        static void ClearProxyAndLogLevel()
        {
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(Programs.DVS_REG_ROOT + "Logger", false);
            foreach (string name in new[] { "UseProxy", "ProxyAddress", "ProxyPort", "ProxyUserName", "ProxyPassword" })
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Programs.GetRegKey(Programs.ID.FreeStudio), true))
                    if (key != null)
                        key.DeleteValue(name, false);
        }
            /// <summary>Pastes the served clip's address with the Paste button, downloads it with Download and waits for it to complete.</summary>
        static DliItem Download(RalveMexWindow window, string url)
        {
            Dl2View list = window.Get<Dl2View>("downloadView");
            window.Paste(url);
            DliItem item = null;
            RalveMexWindow.Pump(() => (item = list.Items.Cast<DliItem>().FirstOrDefault(row => row.Url == url)) != null && item.State == DliItem.ItemState.Ready && window.Get<Button>("sessionButton").Enabled, 20);
            window.Get<Button>("sessionButton").PerformClick();
            RalveMexWindow.Pump(() => item.State == DliItem.ItemState.Completed, 30);
            return item;
        }

        /// <summary>
        /// The file name parts moved and ticked in the Options list are stored as the NamePart order and the include settings
        /// DownloadUtilities.BuildFileName reads (its result is the hidden format string's key, so the order shows only
        /// there), and the next opening lists them in that order.
        /// </summary>
        [Fact]
        public void FileNameOrderChosenInOptionsIsTheOrderBuildFileNameReads()
        {
            RalveMexWindow.ClearSettings();
            try
            {
                using (var window = new RalveMexWindow())
                {
                    InOptions(window, form =>
                    {
                        Field<TabControl>(form, "tabControl").SelectedIndex = (int)RalveMex.OptionsForm.TabType.Filename;
                        ListView parts = Field<ListView>(form, "itemsListView");
                        parts.Items.Cast<ListViewItem>().First(part => (int)part.Tag == (int)RalveMex.OptionsForm.NamePart.DownloadDate).Checked = true;
                        parts.Items[1].Selected = true;                          // Title, moved below the download date
                        Field<IconButton>(form, "moveButton").PerformClick();
                        Field<Button>(form, "okButton").PerformClick();
                    });
                    PropsProvider settings = window.Main.GetProvider();
                    Assert.Equal("0,2,1,3,4,5", settings.getString("NameFormatOrder"));
                    Assert.True(settings.getBool("IncludeDownloadDate"));
                    Assert.True(settings.getBool("IncludeOriginalFileName"));
                    InOptions(window, form =>
                    {
                        Assert.Equal(new[] { 0, 2, 1, 3, 4, 5 }, Field<ListView>(form, "itemsListView").Items.Cast<ListViewItem>().Select(part => (int)part.Tag));
                        Field<Button>(form, "cancelButton").PerformClick();
                    });
                }
            }
            finally
            {
                RalveMexWindow.ClearSettings();
            }
        }

        /// <summary>
        /// History (Downloads menu) lists the completed downloads newest first; its search narrows the list as the text is
        /// typed; clearing it by hand empties it and the program's list, so History after a restart shows nothing.
        /// </summary>
        [Fact]
        public void HistoryListsCompletedDownloadsNewestFirstSearchNarrowsAndClearEmptiesIt()
        {
            RalveMexWindow.ClearSettings();
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                Download(window, server.Ffmpeg(clip, "first.mp4"));
                Download(window, server.Ffmpeg(clip, "second.mp4"));
                window.Get<ToolStripMenuItem>("historyMenuItem").PerformClick();
                RalveMex.HistoryForm history = Application.OpenForms.OfType<RalveMex.HistoryForm>().Single();
                RalveMexWindow.Pump(() => history.Visible, 5);
                Dl2View view = Field<Dl2View>(history, "dl2View");
                Assert.Equal(new[] { "second", "first" }, view.Items.Cast<DliItem>().Select(item => item.Title));
                Assert.True(view.Height > 0 && view.Bottom <= history.ClientSize.Height);

                // Each close only hides the window, so it opens again every time.
                for (int i = 0; i < 2; i++)
                {
                    history.Close();
                    RalveMexWindow.Pump(() => !history.Visible, 5);
                    window.Get<ToolStripMenuItem>("historyMenuItem").PerformClick();
                    RalveMexWindow.Pump(() => history.Visible, 5);
                }

                Field<SearchTextBox>(history, "textBoxSearch").Text = "FIR";
                Assert.Equal(new[] { "first" }, view.Items.Cast<DliItem>().Select(item => item.Title));

                Field<ToolStripMenuItem>(history, "clearHistoryToolStripMenuItem").PerformClick();
                Assert.Empty(view.Items);
                history.Close();
                RalveMexWindow.Pump(() => !history.Visible, 5);
                Assert.Empty(window.Get<Dl2View>("downloadView").Items);
            }
            using (var window = new RalveMexWindow())
            {
                window.Get<ToolStripMenuItem>("historyMenuItem").PerformClick();
                RalveMexWindow.Pump(() => true, 1);
                Assert.DoesNotContain(Application.OpenForms.OfType<RalveMex.HistoryForm>(), form => form.Visible);
            }
            RalveMexWindow.ClearSettings();
        }

        const string clip = "-f lavfi -i testsrc=duration=1:size=160x120:rate=10 -f lavfi -i sine=duration=1 -shortest";
    }
}

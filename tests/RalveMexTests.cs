using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.Resources;
using AlnoZa.Utils;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class RalveMexTests
    {
        /// <summary>
        /// The window as Startup.Bootstrapper builds it (splash, new Main, SetSplash), on a machine with no settings yet: the
        /// splash closes when it is up, it shows its menus, the empty list and the bottom row, and closing it saves the
        /// defaults (an unactivated copy: one download slot, the default connection count).
        /// </summary>
        [Fact]
        public void FirstStartShowsMenusEmptyListAndDownloadButtonAndClosingSavesTheDefaults()
        {
            string settings = RalveMexWindow.SettingsKey;
            RalveMexWindow.ClearSettings();
            using (var window = new RalveMexWindow())
            {
                RalveMex.Main main = window.Main;
                MenuStrip menu = window.Get<MenuStrip>("mainMenu");
                Assert.Equal(5, menu.Items.Cast<ToolStripItem>().Count(item => item.Visible && item.Owner == menu && item.Text.Length > 0));
                Dl2View list = window.Get<Dl2View>("downloadView");
                Assert.Empty(list.Items);
                window.Get<ToolStripMenuItem>("downloadNowMenuItem").PerformClick();
                Assert.Empty(list.Items);
                Assert.True(list.Visible && window.Get<Panel>("contentPanel").Visible);
                Assert.True(list.Top >= menu.Bottom && list.Bottom <= window.Get<Label>("bottomLabel").Top);
                Button download = window.Get<Button>("sessionButton");
                Assert.True(download.Visible && !download.Enabled && download.Top > list.Bottom);
                Assert.False(window.Get<IconButton>("actionButton").Visible);
                Assert.NotEmpty(window.Get<ComboBox>("presetComboBox").Items);
                Assert.Equal(new Size(800, 560), main.ClientSize);

                main.Close();
                Assert.True(main.IsDisposed);
                Assert.Equal("1", Regedit.ReadString(false, settings, "SlotsForContentDownload", null));
                Assert.Equal(RalveMex.Main.DEFAULT_NR_OF_CONNECTIONS.ToString(), Regedit.ReadString(false, settings, "NumberOfConnections", null));
            }
        }
    }
}

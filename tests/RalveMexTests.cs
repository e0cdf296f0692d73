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
        private static T Get<T>(RalveMex.Main form, string field)
        {
            return (T)typeof(RalveMex.Main).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// The window as Startup.Bootstrapper builds it (splash, new Main, SetSplash), on a machine with no settings yet: the
        /// splash closes when it is up, it shows its menus, the empty list and the bottom row, and closing it saves the
        /// defaults (an unactivated copy: one download slot, the default connection count).
        /// </summary>
        [Fact]
        public void FirstStartShowsMenusEmptyListAndDownloadButtonAndClosingSavesTheDefaults()
        {
            string settings = Programs.GetRegKey(Programs.ID.FreeYTVDownloader);
            string manager = Programs.GetRegKey(Programs.ID.Manager), check = Defs.PN.ShowPrerequisiteForm.ToString();
            string dontShowCheck = Regedit.ReadString(false, manager, check, null);
            Registry.CurrentUser.DeleteSubKeyTree(settings, false);
            // "Don't show again" of the GPU check: the start reads it and leaves 006's program unstarted.
            Regedit.WriteValue(false, manager, check, 1);
            try
            {
                Splash splash = Splash.ShowSplash("RalveMex", new Bitmap((Stream)global::Startup.Bootstrapper.OpenManifestResource(
                    typeof(CommonData).Assembly, StringLiterals.LiteralTable.jU3GbpYnRM(67574))));
                RalveMex.Main main = new RalveMex.Main();
                main.SetSplash(splash);
                main.Show();
                DateTime deadline = DateTime.Now.AddSeconds(20);
                while (!splash.IsDisposed)
                {
                    Assert.True(DateTime.Now < deadline);
                    Application.DoEvents();
                }

                MenuStrip menu = Get<MenuStrip>(main, "mainMenu");
                Assert.Equal(5, menu.Items.Cast<ToolStripItem>().Count(item => item.Visible && item.Owner == menu && item.Text.Length > 0));
                Dl2View list = Get<Dl2View>(main, "downloadView");
                Assert.Empty(list.Items);
                Assert.True(list.Visible && Get<Panel>(main, "contentPanel").Visible);
                Assert.True(list.Top >= menu.Bottom && list.Bottom <= Get<Label>(main, "bottomLabel").Top);
                Button download = Get<Button>(main, "sessionButton");
                Assert.True(download.Visible && !download.Enabled && download.Top > list.Bottom);
                Assert.False(Get<IconButton>(main, "actionButton").Visible);
                Assert.NotEmpty(Get<ComboBox>(main, "presetComboBox").Items);
                Assert.Equal(new Size(800, 560), main.ClientSize);

                main.Close();
                Assert.True(main.IsDisposed);
                Assert.Equal("1", Regedit.ReadString(false, settings, "SlotsForContentDownload", null));
                Assert.Equal(RalveMex.Main.DEFAULT_NR_OF_CONNECTIONS.ToString(), Regedit.ReadString(false, settings, "NumberOfConnections", null));
            }
            finally
            {
                if (dontShowCheck == null)
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(manager, true))
                        key.DeleteValue(check, false);
                else
                    Regedit.WriteValue(false, manager, check, int.Parse(dontShowCheck));
            }
        }
    }
}

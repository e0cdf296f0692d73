/*
 * Tests the prerequisite-check window by swapping SystemHelper.Probe for a delegate that answers
 * each transcoder with a chosen availability. Each test then shows the window and pumps events
 * until its start-up timer stops. The assertions read the form's private fields by reflection:
 * which status rows are visible and where the last one ends, label texts, link targets, the chosen
 * transcoder and the stored status. Probe is static, so Dispose clears it after every test. Other
 * tests call the recheck timer handler by hand and toggle the don't-show-again box to see what
 * lands in the registry.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using AlnoZa.VideoFileToIPOD_EXTERN;
using Xunit;
using Availability = AlnoZa.Utils.SystemHelper.ETranscoderAvailability;

namespace Tests
{
    public class PrerequisiteCheckTests : IDisposable
    {
        /// <summary>
        /// Gives the order in which VisibleRows joins the visible names, and each expected string
        /// lists them in this order, space separated. prerequisiteStatusLabel is not here, so the
        /// three statuses that show only that label expect an empty string.
        /// </summary>
        private static readonly string[] Rows = { "driversStatusLabel", "installDriverLink", "codecPackStatusLabel", "fixPackLink",
            "kLiteStatusLabel", "prerequisiteWebsiteLink", "kLite64NoteLabel" };

        public void Dispose()
        {
            SystemHelper.Probe = null;
        }

        private static T Get<T>(object form, string field)
        {
            return (T)typeof(PrerequisiteCheck.Main).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>Shows the window with the probe's answers and waits for its first check, as the program runs it.</summary>
        private static PrerequisiteCheck.Main Open(Func<EGpuTranscoder, Availability> probe)
        {
            // Set before the window is built, so its first check already gets these answers.
            SystemHelper.Probe = probe;
            PrerequisiteCheck.Main form = new PrerequisiteCheck.Main();
            form.Show();
            DateTime deadline = DateTime.Now.AddSeconds(10);
            // The first check runs from the private timer, so once that timer is disabled the
            // check has run; the 10 second deadline fails the test rather than hanging it.
            while (Get<Timer>(form, "timer").Enabled)
            {
                Assert.True(DateTime.Now < deadline);
                Application.DoEvents();
            }
            return form;
        }

        private static string VisibleRows(PrerequisiteCheck.Main form)
        {
            return string.Join(" ", Rows.Where(row => Get<Control>(form, row).Visible));
        }

        [Theory]
        [InlineData(Availability.kNoGPUsFound, "", "prerequisiteStatusLabel")]
        [InlineData(Availability.kUnsupported, "", "prerequisiteStatusLabel")]
        [InlineData(Availability.kUnknown, "", "prerequisiteStatusLabel")]
        [InlineData(Availability.kNoDriverFound, "driversStatusLabel installDriverLink", "driversStatusLabel")]
        [InlineData(Availability.kNoAmdCodecs, "driversStatusLabel codecPackStatusLabel fixPackLink", "codecPackStatusLabel")]
        [InlineData(Availability.kNoKLite, "driversStatusLabel codecPackStatusLabel kLiteStatusLabel prerequisiteWebsiteLink", "kLiteStatusLabel")]
        [InlineData(Availability.kNoKLite32, "driversStatusLabel codecPackStatusLabel kLiteStatusLabel prerequisiteWebsiteLink kLite64NoteLabel", "kLiteStatusLabel")]
        [InlineData(Availability.kReady, "driversStatusLabel", "driversStatusLabel")]
        public void EachStatusShowsItsRowsAndSizesTheWindowToTheLastOne(Availability status, string rows, string lastRow)
        {
            using (PrerequisiteCheck.Main form = Open(transcoder => status))
            {
                Assert.Equal(rows, VisibleRows(form));
                // Expected gap below the last visible row is 118 pixels with an empty warning
                // label and 153 with a warning, within 4 either way. For example, a height of 400
                // with the last row ending at 280 and no warning leaves 400 - 280 - 118 = 2, which
                // passes.
                int footer = Get<Label>(form, "prerequisiteWarningLabel").Text == "" ? 118 : 153;
                Assert.InRange(form.Height - Get<Label>(form, lastRow).Bottom - footer, -4, 4);
            }
        }

        [Fact]
        public void WithoutCudaTheAmdGpuIsCheckedAndItsPagesLinked()
        {
            // No GPUs for the CUDA answer and ready for any other makes the window move on to the
            // kGpu_ATI transcoder and show its three ready rows.
            using (PrerequisiteCheck.Main form = Open(transcoder => transcoder == EGpuTranscoder.kGpu_CUDA ? Availability.kNoGPUsFound : Availability.kReady))
            {
                Assert.Equal("driversStatusLabel codecPackStatusLabel kLiteStatusLabel", VisibleRows(form));
                Assert.Equal("AMD drivers up to date", Get<Label>(form, "driversStatusLabel").Text);
                Assert.Equal(EGpuTranscoder.kGpu_ATI, Get<EGpuTranscoder>(form, "curTranscoder"));
                Assert.Contains("ati.com/drivers/auto", (string)Get<LinkLabel>(form, "installDriverLink").Links.Cast<LinkLabel.Link>().Last().LinkData);
                Assert.Contains("xcode", (string)Get<LinkLabel>(form, "fixPackLink").Links[0].LinkData);
                Assert.Contains("k-lite", (string)Get<LinkLabel>(form, "prerequisiteWebsiteLink").Links[0].LinkData);
            }
            // An unsupported CUDA answer falls back too, but an unsupported ATI one chooses no transcoder.
            using (PrerequisiteCheck.Main form = Open(transcoder => Availability.kUnsupported))
                Assert.Equal(EGpuTranscoder.kGpu_None, Get<EGpuTranscoder>(form, "curTranscoder"));
            // A CUDA GPU without its driver is not replaced by ATI.
            using (PrerequisiteCheck.Main form = Open(transcoder => transcoder == EGpuTranscoder.kGpu_CUDA ? Availability.kNoDriverFound : Availability.kReady))
                Assert.Equal("Nvidia drivers not up to date", Get<Label>(form, "driversStatusLabel").Text);
        }

        [Fact]
        public void RecheckShowsTheNewStatusOnlyWhenItChanges()
        {
            // The probe lambda captures this local, so assigning it later changes what the next
            // tick sees.
            Availability answer = Availability.kNoDriverFound;
            using (PrerequisiteCheck.Main form = Open(transcoder => answer))
            {
                MethodInfo tick = typeof(PrerequisiteCheck.Main).GetMethod("OnRecheckTimerTick", BindingFlags.NonPublic | BindingFlags.Instance);
                Timer recheck = Get<Timer>(form, "recheckTimer");
                recheck.Start();
                // An unchanged status leaves the timer running and the rows as they were.
                tick.Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.True(recheck.Enabled);
                Assert.Equal("driversStatusLabel installDriverLink", VisibleRows(form));

                answer = Availability.kReady;
                // Once the answer turns ready, the tick stops the timer, shows only the drivers
                // row and stores the new status.
                tick.Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.False(recheck.Enabled);
                Assert.Equal("driversStatusLabel", VisibleRows(form));
                Assert.Equal(Availability.kReady, Get<Availability>(form, "curStatus"));
            }
        }

        [Fact]
        public void DontShowAgainIsStoredUnderTheManagerKey()
        {
            using (PrerequisiteCheck.Main form = Open(transcoder => Availability.kNoGPUsFound))
            {
                CheckBox box = Get<CheckBox>(form, "dontShowAgainCheckBox");
                string key = Programs.GetRegKey(Programs.ID.Manager), name = Defs.PN.ShowPrerequisiteForm.ToString();
                // Each change of Checked writes the value at once, 1 when checked and 0 when
                // cleared, and it is read back here as a string.
                box.Checked = true;
                Assert.Equal("1", Regedit.ReadString(false, key, name, null));
                box.Checked = false;
                Assert.Equal("0", Regedit.ReadString(false, key, name, null));
            }
        }
    }
}

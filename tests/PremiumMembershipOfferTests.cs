/*
 * Drives the activation window through Windows Forms and reflection. One test types a key and
 * checks that this enables Activate. It then clicks Activate and pumps events while a timer reads
 * and closes the modal result box, and checks the refusal code in that text and that no activation
 * value reached the registry. Another test calls the private background work handler directly and
 * reads the failed status from its event arguments. The third feeds key presses through the text
 * box's protected OnKeyPress and checks how each character comes out.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.SubscriptionMgr;
using AlnoZa.Utils;
using Microsoft.Win32;
using PremiumMembershipOffer;
using Xunit;

namespace Tests
{
    public class PremiumMembershipOfferTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void ActivateWithTypedKeyEndsInRefusalAndWritesNothing()
        {
            // Clears any value left by an earlier run, so the final Assert.Null shows that this
            // click wrote none; passing false means a missing value throws nothing.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Programs.DVS_REG_KEY))
                key.DeleteValue(Defs.PN.RecentlyActivated.ToString(), false);

            using (Main form = new Main())
            {
                form.Show();
                TextBox box = (TextBox)form.Controls["tbActivationCode"];
                Button activate = (Button)form.Controls["btnActivate"];
                Assert.False(activate.Enabled);
                box.Text = "ABC-123";
                Assert.True(activate.Enabled);

                // The result message box is modal: a timer reads its text (Mono keeps it in msgbox_text) and closes it.
                string shown = null;
                Timer timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    Form box2 = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Owner == form);
                    if (box2 == null)
                        return;
                    timer.Stop();
                    shown = (string)box2.GetType().GetField("msgbox_text", Private).GetValue(box2);
                    box2.Close();
                };
                timer.Start();
                activate.PerformClick();
                DateTime deadline = DateTime.Now.AddSeconds(20);
                // Pumps events until the message text is captured and the key box is enabled
                // again, so the asserts see the window after it has finished; the 20 second
                // deadline fails the test instead of hanging it.
                while (shown == null || !box.Enabled)
                {
                    Assert.True(DateTime.Now < deadline);
                    Application.DoEvents();
                }

                Assert.Contains("error " + SubscriptionMgr.ActivationRefused + ")", shown);
                Assert.True(activate.Enabled);
                Assert.False(form.IsDisposed);
            }
            // Read after the form is disposed; the null default comes back when no value exists.
            Assert.Null(Regedit.ReadString(false, Programs.DVS_REG_KEY, Defs.PN.RecentlyActivated.ToString(), null));
        }

        [Fact]
        public void MissingLicencePathReportsCode13()
        {
            using (Main form = new Main())
            {
                DoWorkEventArgs args = new DoWorkEventArgs(new ProductRegistrationData("ABC-123", "", "", "", null, 0, null, null));
                // A null sender and the prepared arguments run the handler on this thread, so
                // args.Result holds its status as soon as Invoke returns.
                typeof(Main).GetMethod("Worker_DoWork", Private).Invoke(form, new object[] { null, args });

                ProductRegistrationStatus status = (ProductRegistrationStatus)args.Result;
                Assert.False(status.IsRegistrationSuccess);
                Assert.Equal(13, status.ErrorCode);
            }
        }

        [Fact]
        public void KeyBoxUpperCasesLettersOnly()
        {
            using (Main form = new Main())
            {
                Control box = form.Controls["tbActivationCode"];
                MethodInfo onKeyPress = typeof(Control).GetMethod("OnKeyPress", Private);
                // Lowercase letters must come out uppercase, while a digit and backspace pass
                // through unchanged.
                foreach (var pair in new[] { Tuple.Create('a', 'A'), Tuple.Create('z', 'Z'), Tuple.Create('7', '7'), Tuple.Create('\b', '\b') })
                {
                    KeyPressEventArgs args = new KeyPressEventArgs(pair.Item1);
                    onKeyPress.Invoke(box, new object[] { args });
                    Assert.Equal(pair.Item2, args.KeyChar);
                }
            }
        }
    }
}

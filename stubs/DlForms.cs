// Stands in for the native (Qt) dialogs of dlforms.dll: the error details, premium offer and update-available windows.
// Each is a small Windows Forms window here with the same buttons, giving the same answer codes.
using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.Utils
{
    public static class dlforms
    {
        /// <summary>Answer codes: closed, install the update now, buy (premium offer), open the proxy options, send the log report.</summary>
        public const int Closed = 0, InstallNow = 3, Buy = 4, SendLogReport = 8, ProxyOptions = 13;

        /// <summary>Shows a download error with its code; the user may open the proxy options or send the log report.</summary>
        public static int showInfoErrorForm(string qtLang, string errorId, string message)
        {
            return Ask("Error " + errorId, message, "Proxy settings", ProxyOptions, "Send log report", SendLogReport, "Close", Closed);
        }

        /// <summary>Offers the premium membership; Buy opens the store.</summary>
        public static int showPremiumOfferForm(uint ownerHandle, string qtLang)
        {
            return Ask("Premium membership", "Get the premium membership: no ads, and every feature of the program.", "Buy", Buy, "Close", Closed);
        }

        /// <summary>Tells that an update of the program is available, with what is new in it.</summary>
        public static int showUpdateAvailable(string whatsNew, string programName)
        {
            return Ask("Update available", "A new version of " + programName + " is available.\n\n" + whatsNew, "Install now", InstallNow, "Later", Closed);
        }

        /// <summary>A window with a text and one button per (text, code) pair; gives the code of the button pressed, or Closed.</summary>
        static int Ask(string caption, string text, params object[] buttons)
        {
            using (var form = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(420, 160) })
            {
                form.Controls.Add(new Label { Text = text, Location = new Point(12, 12), Size = new Size(396, 100) });
                int answer = Closed, left = form.ClientSize.Width - 12;
                for (int i = buttons.Length - 2; i >= 0; i -= 2)
                {
                    int code = (int)buttons[i + 1];
                    var button = new Button { Text = (string)buttons[i], Size = new Size(110, 26) };
                    left -= button.Width + 6;
                    button.Location = new Point(left, 122);
                    button.Click += delegate { answer = code; form.Close(); };
                    form.Controls.Add(button);
                }
                form.ShowDialog();
                return answer;
            }
        }
    }
}

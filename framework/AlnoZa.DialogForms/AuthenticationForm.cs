/*
 * Collects proxy credentials in a fixed-size modal dialog. The constructor builds the layout once.
 * ShowAuthenticationForm fills the fields from its ref arguments and shows the dialog over the
 * owner given to the constructor. It writes the edited values back only when the user did not
 * cancel, so on Cancel the caller's variables are left unchanged.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.DialogForms
{
    /// <summary>Asks for the user name and password a proxy server wants, and whether to remember the password.</summary>
    public class AuthenticationForm : Form
    {
        /// <summary>
        /// Kept so that each ShowDialog call centres over the same window, since StartPosition is
        /// CenterParent.
        /// </summary>
        private readonly IWin32Window owner;
        private readonly Label serverLabel = new Label();
        private readonly TextBox userBox = new TextBox();
        private readonly TextBox passwordBox = new TextBox();
        private readonly CheckBox rememberBox = new CheckBox();

        public AuthenticationForm(IWin32Window owner)
        {
            this.owner = owner;
            Text = "Proxy authentication";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 160);
            serverLabel.SetBounds(12, 10, 296, 20);
            Label userLabel = new Label();
            userLabel.Text = "User name:";
            userLabel.SetBounds(12, 38, 90, 20);
            userBox.SetBounds(105, 35, 203, 20);
            Label passwordLabel = new Label();
            passwordLabel.Text = "Password:";
            passwordLabel.SetBounds(12, 66, 90, 20);
            passwordBox.SetBounds(105, 63, 203, 20);
            // Masks the typed characters.
            passwordBox.UseSystemPasswordChar = true;
            rememberBox.Text = "Remember the password";
            rememberBox.SetBounds(105, 90, 203, 20);
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(146, 125, 75, 23);
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(233, 125, 75, 23);
            Controls.AddRange(new Control[] { serverLabel, userLabel, userBox, passwordLabel, passwordBox, rememberBox, okButton, cancelButton });
            // Enter presses OK and Esc presses Cancel; the buttons' DialogResult values close the
            // modal dialog without any click handlers.
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>Shows the given values; unless cancelled, hands back what the user typed.</summary>
        public DialogResult ShowAuthenticationForm(ref string userName, ref string password, string proxyServer, ref bool rememberPassword)
        {
            // Every field is set on each call, so values from an earlier showing of the same form
            // don't carry over.
            serverLabel.Text = "The proxy " + proxyServer + " asks for a user name and password.";
            userBox.Text = userName;
            passwordBox.Text = password;
            rememberBox.Checked = rememberPassword;
            DialogResult result = ShowDialog(owner);
            // Closing the window with its title-bar X also yields Cancel, so that too leaves the
            // ref arguments as they came in.
            if (result != DialogResult.Cancel)
            {
                userName = userBox.Text;
                password = passwordBox.Text;
                rememberPassword = rememberBox.Checked;
            }
            return result;
        }
    }
}

/*
 * Displays a fixed-size modal message with OK and Cancel and an optional link. Both public Show
 * overloads set up the optional parts and then go through the private Show, which sets the caption
 * and text and blocks in ShowDialog over the owner. The link's target is kept in its Tag and read
 * only when the link is clicked.
 */
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.Utils;

namespace AlnoZa.DialogForms
{
    /// <summary>A message box with OK and Cancel and, below the text, a link that opens a web page (e.g. the FAQ of an error).</summary>
    public class LinkedMessageBox : Form
    {
        private readonly IWin32Window owner;
        private readonly Label textLabel = new Label();
        private readonly LinkLabel link = new LinkLabel();
        private readonly Button cancelButton = new Button();

        public LinkedMessageBox(IWin32Window owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 150);
            textLabel.SetBounds(12, 12, 376, 80);
            link.SetBounds(12, 95, 376, 20);
            // The Tag is cast to string, so the link opens whatever url the last link overload
            // stored.
            link.LinkClicked += delegate { NetUtils.OpenUrlInBrowser((string)link.Tag); };
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(226, 118, 75, 23);
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(313, 118, 75, 23);
            Controls.AddRange(new Control[] { textLabel, link, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>The message alone; okOnly leaves out Cancel.</summary>
        public DialogResult Show(string caption, string text, bool okOnly)
        {
            // Only this overload sets Cancel's visibility; the link overload leaves it as an
            // earlier call on the same form left it.
            cancelButton.Visible = !okOnly;
            link.Visible = false;
            return Show(caption, text);
        }

        /// <summary>The message with a link to url.</summary>
        public DialogResult Show(string caption, string text, string linkText, string url)
        {
            link.Text = linkText;
            // Stored in Tag for the LinkLabel handler in the constructor.
            link.Tag = url;
            link.Visible = true;
            return Show(caption, text);
        }

        private DialogResult Show(string caption, string text)
        {
            Text = caption;
            textLabel.Text = text;
            return ShowDialog(owner);
        }
    }
}

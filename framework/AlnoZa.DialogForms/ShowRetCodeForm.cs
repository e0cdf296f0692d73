using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.DialogForms
{
    /// <summary>
    /// Tells that a program could not start: a system error (the computer lacks something) or an internal error (the
    /// program itself failed, reinstalling from its page may help).
    /// </summary>
    public class ShowRetCodeForm : Form
    {
        public enum Mode
        {
            SystemError,
            InternalError,
        }

        private readonly Label messageLabel = new Label();
        private readonly string programName;
        private readonly string message;
        private readonly Mode mode;

        public ShowRetCodeForm(string programName, string message)
            : this(programName, message, Mode.InternalError)
        {
        }

        public ShowRetCodeForm(string programName, string message, Mode mode)
        {
            this.programName = programName;
            this.message = message;
            this.mode = mode;
            Text = programName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 160);
            messageLabel.SetBounds(12, 12, 396, 104);
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(333, 125, 75, 23);
            Controls.AddRange(new Control[] { messageLabel, okButton });
            AcceptButton = okButton;
        }

        /// <summary>The program's page on the maker's site, named in the text of an internal error.</summary>
        public string ProgramPageUrlSubstring { get; set; }

        public DialogResult ShowModal(IWin32Window owner)
        {
            string heading = mode == Mode.SystemError
                ? programName + " cannot start because of a system error:"
                : programName + " has stopped because of an internal error:";
            string text = heading + Environment.NewLine + message;
            if (mode == Mode.InternalError && !string.IsNullOrEmpty(ProgramPageUrlSubstring))
                text += Environment.NewLine + Environment.NewLine + "Please reinstall the program from its page (" + ProgramPageUrlSubstring + ").";
            messageLabel.Text = text;
            return ShowDialog(owner);
        }
    }
}

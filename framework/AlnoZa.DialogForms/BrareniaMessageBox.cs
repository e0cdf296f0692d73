using System.Windows.Forms;

namespace AlnoZa.DialogForms
{
    /// <summary>The message box of the programs, with or without an owner window.</summary>
    public static class BrareniaMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }

    public static class MsgBoxHelpers
    {
        /// <summary>Tells of an error (error icon).</summary>
        public static DialogResult ShowError(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons, MessageBoxIcon.Error);
        }
    }
}

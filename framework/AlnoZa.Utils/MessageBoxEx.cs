/*
 * Shows a standard Windows Forms message box owned by the given window, with OK, no icon and the
 * first button as default unless the caller picks others.
 */
using System.Windows.Forms;

namespace AlnoZa.Utils
{
    /// <summary>The message box of the programs, over its owner window.</summary>
    public static class MessageBoxEx
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons = MessageBoxButtons.OK,
            MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }
    }
}

using System.Windows.Forms;

namespace AlnoZa.Forms
{
    /// <summary>The programs' message box, shown over its owner window.</summary>
    public static class DvsMessageBox
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}

using System.Windows.Forms;

namespace AlnoZa.MessageDialog
{
    /// <summary>Short questions put to the user.</summary>
    public static class MessageDialogHelper
    {
        /// <summary>Asks a yes/no question under the program's name; true for Yes.</summary>
        public static bool AskYesNo(IWin32Window owner, string message)
        {
            return MessageBox.Show(owner, message, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}

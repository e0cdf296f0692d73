using System.Windows.Forms;
using AlnoZa.Resources;
using AlnoZa.SubscriptionMgr;

namespace AlnoZa.DialogForms
{
    /// <summary>
    /// The message boxes the programs share.
    /// </summary>
    public static class MessageBoxes
    {
        /// <summary>Tells how an activation ended; true when it succeeded and the asking form should close.</summary>
        public static bool ShowRegistrationResultMessage(IWin32Window owner, ProductRegistrationStatus status)
        {
            if (status.IsRegistrationSuccess)
            {
                MessageBox.Show(owner, "Activation successful", CommonData.Activate, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            MessageBox.Show(owner, string.Format("Activation failed (error {0}). {1}", status.ErrorCode, status.Message), CommonData.Activate,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
    }
}

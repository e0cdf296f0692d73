using System.Drawing;
using System.Windows.Forms;
using AlnoZa.AppFxApi;

namespace AlnoZa.Controls
{
    /// <summary>The panel shown over the empty download list at start: in OnlyPremium mode the premium offer alone; its close mark raises onClose.</summary>
    public class StartupControl : UserControl
    {
        public enum ViewMode
        {
            OnlyPremium,
        }

        private readonly PremiumSubscription premium = new PremiumSubscription();

        public event VoidDelegate onClose;

        public StartupControl(ViewMode mode)
        {
            Size = new Size(540, 270);
            premium.Dock = DockStyle.Fill;
            premium.CloseSubscription += delegate
            {
                if (onClose != null)
                    onClose();
            };
            Controls.Add(premium);
        }

        /// <summary>Where the host's list sits on the screen; the panel works out its own place from it.</summary>
        public void UpdateGlobalControlsLocation(int x, int y)
        {
            premium.GlobalLocation = new Point(x + Left, y + Top);
        }

        public void OnMouseMove()
        {
            premium.OnMouseMove();
        }
    }
}

using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.AppFx
{
    /// <summary>
    /// The base of the programs' main windows: their localization manager and the screen's DPI.
    /// </summary>
    public class DvsMain : Form
    {
        /// <summary>Re-applies the resources of this window (and the windows added to it) in a culture.</summary>
        protected readonly LocalizationManager locMgr;
        /// <summary>Horizontal DPI of the screen (96 at 100%).</summary>
        public readonly float dpiX;

        public DvsMain()
        {
            locMgr = new LocalizationManager(this);
            using (Graphics graphics = Graphics.FromHwnd(System.IntPtr.Zero))
                dpiX = graphics.DpiX;
        }
    }
}

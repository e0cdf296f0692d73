using System.Drawing;
using System.Windows.Forms;
using AlnoZa.Utils;

namespace AlnoZa.AppFx
{
    /// <summary>
    /// The base of the programs' windows that follow the user-interface culture: the screen's DPI and the shared log.
    /// </summary>
    public class LocalizableForm : Form
    {
        /// <summary>The log of the program's windows.</summary>
        public static ILogWriter Log { get; set; } = Logger.GetLogger(Application.ProductName);

        /// <summary>Horizontal DPI of the screen (96 at 100%).</summary>
        public readonly float dpiX;

        public LocalizableForm()
        {
            using (Graphics graphics = Graphics.FromHwnd(System.IntPtr.Zero))
                dpiX = graphics.DpiX;
        }

        /// <summary>Runs after the window's resources have been applied in a culture, for what the resources don't set.</summary>
        public virtual void SetCulture(string culture)
        {
        }
    }
}

using System.Drawing;
using System.Windows.Forms;

namespace AlnoZa.Utils
{
    /// <summary>
    /// The picture shown while a program starts; the program closes it when its main window is up.
    /// </summary>
    public class Splash : Form
    {
        public Splash(string title, Image image)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackgroundImage = image;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = image != null ? image.Size : new Size(400, 250);
        }

        /// <summary>Shows the picture at once (painted before the caller goes on) and returns its window.</summary>
        public static Splash ShowSplash(string title, Image image)
        {
            Splash splash = new Splash(title, image);
            splash.Show();
            splash.Refresh();
            return splash;
        }
    }
}

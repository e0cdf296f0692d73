using System.Windows.Forms;

namespace AlnoZa.Controls
{
    /// <summary>A list view that can show its BackgroundImage tiled behind the rows.</summary>
    public class SkinListView : ListView
    {
        public bool DrawBackgroundImage
        {
            get { return BackgroundImageTiled; }
            set { BackgroundImageTiled = value; }
        }
    }
}

/*
 * Exposes the program's two icons through a ResourceManager over the RalveMex.Properties.Resources
 * set of this assembly, created on first use and reused afterwards. The message texts are plain
 * static strings that need no lookup.
 */
using System.Drawing;
using System.Resources;

namespace RalveMex.Properties
{
    /// <summary>
    /// The program's own resources: the icons come from Resources.resx, the texts are plain.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("RalveMex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Icon FormIcon
        {
            // GetObject returns null for a name not in the resources, and the cast then yields a
            // null icon rather than throwing.
            get { return (Icon)ResourceManager.GetObject("FormIcon"); }
        }

        internal static Icon main_icon
        {
            get { return (Icon)ResourceManager.GetObject("main_icon"); }
        }

        /// <summary>
        /// ConvertTo and LabelYouTubePopular carry a {0} placeholder to be filled with
        /// string.Format.
        /// </summary>
        internal static string ConvertTo = "Convert to {0}";
        internal static string DontShowThisMessageAgain = "Don't show this message again";
        internal static string LabelYouTubePopular = "{0} popular";
        internal static string MsgNeedAccount = "An account is needed";
        internal static string MsgVideo3rdPartyWarning = "Another video downloader is running";
        internal static string UpdateWarning = "Update warning";
        internal static string Warning = "Warning";
    }
}

using System.Windows.Forms;
using AlnoZa.Utils;

namespace Sorting
{
    /// <summary>
    /// The playlist window sets the sort kind and direction under these names.
    /// </summary>
    internal partial class DliItemComparer
    {
        internal MediaFormatHelper.SortType SortType
        {
            get { return SortKind; }
            set { SortKind = value; }
        }

        internal SortOrder SortOrder
        {
            get { return Direction; }
            set { Direction = value; }
        }
    }
}

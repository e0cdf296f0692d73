using System.Collections.Generic;
using System.Windows.Forms;
using AlnoZa.Presets;
using AlnoZa.Utils;

namespace RalveMex
{
    /// <summary>
    /// A row action of the playlist window on one of the playlist's videos.
    /// </summary>
    public delegate void TaskActionClickDelegate(DliItem item, ulong id);

    /// <summary>
    /// An action of the playlist window on some of the playlist's videos.
    /// </summary>
    public delegate void ItemsActionDelegate(IList<DliItem> items);

    /// <summary>
    /// The playlist window as the main window opens it.
    /// </summary>
    public interface IPlaylist
    {
        event TaskActionClickDelegate showAllFormatsClick;

        DialogResult ShowDialog(DliItem item, string outputFolder, IList<Preset> presets, Preset selectedPreset);
    }
}

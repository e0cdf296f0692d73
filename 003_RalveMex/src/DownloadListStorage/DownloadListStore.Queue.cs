using System.Collections.Generic;
using AlnoZa.Utils;

namespace DownloadListStorage
{
    /// <summary>
    /// The names under which the window calls the store's loading and saving.
    /// </summary>
    internal partial class DownloadListStore
    {
        /// <summary>Reads the popular list; called once at start.</summary>
        public void Load()
        {
            LoadPopularList();
        }

        /// <summary>Reads the history (completed items kept in the backup file) into ItemsSnapshot.</summary>
        public void Stop()
        {
            LoadItemsFromBackup();
        }

        /// <summary>Drops the queue (clearing the history empties it) and the history read into ItemsSnapshot.</summary>
        public void Cancel()
        {
            Items.Clear();
            ItemsSnapshot.Clear();
        }

        public List<DliItem> FlatItems
        {
            get { return ItemsSnapshot; }
        }

        public void Flatten()
        {
            LoadItemsFromBackup();
        }

        public IList<string> GetUrls()
        {
            return itemNames ?? new List<string>();
        }

        public void WriteItems(bool toBackup = false)
        {
            SaveItems(toBackup);
        }

        public bool HasQueuedItems
        {
            get { return Items.Count > 0; }
        }

        public bool HasHistory
        {
            get { return ItemsSnapshot.Count > 0; }
        }

        public bool IsEnabled
        {
            get { return !NeedsSave; }
        }

        public void ApplyIgnoredPopularList()
        {
            SavePopularList();
        }
    }
}

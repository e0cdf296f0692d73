/*
 * Saves a download queue and a list of popular videos as XML files in a storage subfolder of a
 * given folder, and reads them back into in-memory lists. Reading uses one shared XmlTextReader
 * field that a chain of private Read helpers advance in a fixed order: declaration, root start
 * element, then item elements, with playlist elements reading their nested video elements. Writing
 * goes through WriteItems, which serializes completed entries plus entries from the supplied
 * collection, and through WriteItem, which opens one element per item and leaves closing it to the
 * caller. A private lock object serializes queue loads and saves, while the popular-list load and
 * save pair runs without it.
 */
namespace YoutubeDownloader.Persistence
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;

    using AlnoZa.AppFx;
    using static AlnoZa.Controls.Dl2View;
    using AlnoZa.Utils;

    using YoutubeResources = AlnoZa.YouTubeResources;
    using YoutubeRelatedTypes = AlnoZa.Utils.YoutubeRelatedTypes;

    /// <summary>
    /// Stores the main download queue and the popular video list in xml files.
    /// </summary>
    internal class DownloadQueueStore
    {
        #region formats of strings in xml
        /// <summary>
        /// Element and attribute names used by both the readers and the writers; each is fetched
        /// from the shared literal table by id when the type is initialized, so both directions use
        /// the same strings.
        /// </summary>
        public static readonly string RootElement = Literal(62430);
        public static readonly string VersionAttribute = Literal(62448);
        public static readonly string ListElement = Literal(62466);
        public static readonly string ItemElement = Literal(62492);
        public static readonly string PlaylistElement = Literal(62506);
        public static readonly string NestedElement = Literal(62526);
        public static readonly string ImageElement = Literal(62552);
        public static readonly string DetailsElement = Literal(62582);
        public static readonly string ThumbnailElement = Literal(62608);
        public static readonly string ContainerElement = Literal(62624);
        public static readonly string AuxiliaryAttribute = Literal(62646);
        public static readonly string VideoCountAttribute = Literal(62662);
        public static readonly string CheckedVideoCountAttribute = Literal(62700);
        public static readonly string EstimatedSizeAttribute = Literal(62740);
        public static readonly string DefaultFormatAttribute = Literal(62770);
        /// <summary>
        /// Written by WriteItem and read through ParseInt in ReadItems; ReadItem treats 0 as a
        /// single video and 1 as a playlist, and on a ready entry any value above 0 makes SkipItem
        /// consume its nested content.
        /// </summary>
        public static readonly string KindAttribute = Literal(62826);
        /// <summary>
        /// Holds an ItemState name as produced by ToString; ParseState matches it exactly and
        /// case-sensitively.
        /// </summary>
        public static readonly string StateAttribute = Literal(62838);
        public static readonly string StatusAttribute = Literal(62852);
        public static readonly string UrlAttribute = Literal(62868);
        public static readonly string TitleAttribute = Literal(62878);
        public static readonly string DurationAttribute = Literal(62892);
        public static readonly string SelectedFormatAttribute = Literal(62912);
        public static readonly string ImagePathAttribute = Literal(62928);
        public static readonly string OutputFileNameAttribute = Literal(62950);
        public static readonly string CheckedAttribute = Literal(62974);
        public static readonly string LastErrorAttribute = Literal(62992);
        public static readonly string LastErrorMessageAttribute = Literal(63014);
        /// <summary>
        /// Written only for completed entries, formatted with DateFormat, and parsed back by
        /// ParseDownloadDate.
        /// </summary>
        public static readonly string DownloadDateAttribute = Literal(63042);
        /// <summary>
        /// Written with the UI culture name next to the date; both attribute readers fetch it but
        /// discard the value.
        /// </summary>
        public static readonly string CultureAttribute = Literal(63070);
        public static readonly string GroupIdAttribute = Literal(63102);
        public static readonly string ImageResourceAttribute = Literal(63120);
        public static readonly string CategoryAttribute = Literal(63152);

        /// <summary>
        /// Represents the name of the storage folder and the prefix of the list files.
        /// </summary>
        private static readonly string StorageName = Literal(63194);

        /// <summary>
        /// Represents the prefix of the popular video list file.
        /// </summary>
        private static readonly string PopularListName = Literal(63212);

        /// <summary>
        /// Represents the version written to the xml files.
        /// </summary>
        private static readonly string FormatVersion = Literal(63230);

        /// <summary>
        /// Represents the format of the download date.
        /// </summary>
        private static readonly string DateFormat = Literal(63240);
        #endregion

        #region private member variables
        /// <summary>
        /// Static and shared by every instance; the first constructor call creates it.
        /// </summary>
        private static ILogWriter Log;

        /// <summary>
        /// Guards the shared reader and FlatItems in LoadItems, SaveItems and WriteItems. Monitor
        /// locks are re-entrant, so SaveItems can call WriteItems while already holding it on the
        /// same thread.
        /// </summary>
        private readonly object syncRoot;

        /// <summary>
        /// Represents the directory where playlist is stored.
        /// </summary>
        private string playlistDirectory;

        /// <summary>
        /// Represents the xml file name of the saved download queue.
        /// </summary>
        private string finishedPlaylistDocFileName;

        /// <summary>
        /// Represents the xml file name of the popular video list.
        /// </summary>
        private string popularPlaylistDocFileName;

        /// <summary>
        /// Represents the xml file name of the temporary download queue.
        /// </summary>
        private string tempPlaylistDocFileName;

        /// <summary>
        /// One reader shared by every Read helper; each helper consumes nodes from the current
        /// position, so they only work in the order the load methods call them, and one instance
        /// reads one file at a time.
        /// </summary>
        private XmlTextReader reader;

        /// <summary>
        /// URLs of entries stored in the ready state; SaveItems creates a fresh list and ReadItem
        /// fills it.
        /// </summary>
        private List<string> playlistNames;

        /// <summary>
        /// Collection supplied by the caller; WriteItems walks it backward to add entries that are
        /// not in DownloadItems.
        /// </summary>
        private DliItemCollection items;

        /// <summary>
        /// Position marker inside items; WriteItems writes only the entries before it.
        /// </summary>
        private DliItem currentItem;

        /// <summary>
        /// Set by callers and by ReadItem when a completed entry is loaded; ClearItems and
        /// EmptyStorageDirectory reset it.
        /// </summary>
        private bool isDirty;
        #endregion

        /// <summary>
        /// Entries supplied by callers; its completed entries are written to the finished file, and
        /// every entry in it is left out of the backward walk over items.
        /// </summary>
        public List<DliItem> DownloadItems;

        /// <summary>
        /// Completed entries read from disk; WriteItems writes them first, and the load and save
        /// methods clear it on parse errors.
        /// </summary>
        public List<DliItem> FlatItems;

        /// <summary>
        /// Filled by LoadPopularItems and written by SavePopularItems.
        /// </summary>
        public List<YoutubeRelatedTypes.PopularListItem> PopularItems;

        /// <summary>
        /// Builds the three file paths under folder and StorageName and, for each of the queue file
        /// and the popular file that is missing, looks for a matching storage directory under the
        /// application-data path and moves it into place. No file is read here; LoadItems,
        /// SaveItems or LoadPopularItems do that later.
        /// </summary>
        public DownloadQueueStore(DliItemCollection items, string folder)
        {
            this.DownloadItems = new List<DliItem>();
            this.FlatItems = new List<DliItem>();
            this.PopularItems = new List<YoutubeRelatedTypes.PopularListItem>();
            this.syncRoot = new object();

            if (Log == null)
            {
                Log = Logger.GetLogger(typeof(DownloadQueueStore).Name);
            }

            this.items = items;
            // All three files live in playlistDirectory; the two queue files share StorageName as
            // prefix, the popular file uses PopularListName.
            this.playlistDirectory = Path.Combine(folder, StorageName);
            this.finishedPlaylistDocFileName = Path.Combine(this.playlistDirectory, StorageName + Literal(59022));
            this.popularPlaylistDocFileName = Path.Combine(this.playlistDirectory, PopularListName + Literal(59034));
            this.tempPlaylistDocFileName = Path.Combine(this.playlistDirectory, StorageName + Literal(59046));

            // This move runs only while the finished queue file is absent. Directory.Move fails
            // when playlistDirectory already exists, and that failure lands in the catch below,
            // where it is only logged.
            if (!File.Exists(this.finishedPlaylistDocFileName))
            {
                try
                {
                    // The source directory is built from an application-data root, the last name
                    // of folder (after trimming a trailing suffix when folder ends with it) and
                    // StorageName.
                    string oldRoot = FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData, Literal(59066)) + Literal(59082);
                    string folderPath = folder.EndsWith(Literal(59088))
                        ? folder.TrimEnd(Literal(59094).ToCharArray())
                        : folder;
                    string oldDirectory = Path.Combine(Path.Combine(oldRoot, Path.GetFileName(folderPath)), StorageName);
                    string oldFile = Path.Combine(oldDirectory, StorageName + Literal(59100));
                    if (File.Exists(oldFile))
                    {
                        // The whole directory moves, so a popular file inside it comes along and
                        // the second block then finds that file present and skips its own move.
                        Directory.Move(oldDirectory, this.playlistDirectory);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and construction goes on; the store then starts without
                    // saved files.
                    Log.Error(Literal(59112) + ex.Message);
                }
            }

            // Same move, triggered by a missing popular file; it checks for the popular file in
            // the source directory but still moves the whole directory.
            if (!File.Exists(this.popularPlaylistDocFileName))
            {
                try
                {
                    string oldRoot = FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData, Literal(59188)) + Literal(59204);
                    string folderPath = folder.EndsWith(Literal(59210))
                        ? folder.TrimEnd(Literal(59216).ToCharArray())
                        : folder;
                    string oldDirectory = Path.Combine(Path.Combine(oldRoot, Path.GetFileName(folderPath)), StorageName);
                    string oldFile = Path.Combine(oldDirectory, PopularListName + Literal(59222));
                    if (File.Exists(oldFile))
                    {
                        Directory.Move(oldDirectory, this.playlistDirectory);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(Literal(59234) + ex.Message);
                }
            }
        }

        /// <summary>
        /// WriteItems uses this to choose where its backward walk over items starts.
        /// </summary>
        public DliItem CurrentItem
        {
            get { return this.currentItem; }
            set { this.currentItem = value; }
        }

        /// <summary>
        /// The getter is true when the flag is set or DownloadItems holds any entry, whatever its
        /// state; the setter only touches the flag, so assigning false leaves the getter true while
        /// DownloadItems is non-empty.
        /// </summary>
        public bool HasChanges
        {
            get { return this.isDirty || (this.DownloadItems != null && this.DownloadItems.Count > 0); }
            set { this.isDirty = value; }
        }

        /// <summary>
        /// Write-only access to the same flag HasChanges reads.
        /// </summary>
        public bool IsDirty
        {
            set { this.isDirty = value; }
        }

        /// <summary>
        /// Returns true at the first Completed entry in DownloadItems; otherwise it falls back to
        /// the dirty flag, which ReadItem sets when a completed entry was loaded from disk.
        /// </summary>
        public bool HasCompletedItems()
        {
            if (this.DownloadItems != null && this.DownloadItems.Count > 0)
            {
                foreach (DliItem item in this.DownloadItems)
                {
                    if (item.State == DliItem.ItemState.Completed)
                    {
                        return true;
                    }
                }
            }

            return this.isDirty;
        }

        public string GetPopularFilePath()
        {
            return this.popularPlaylistDocFileName;
        }

        /// <summary>
        /// playlistNames is created only by SaveItems, so this needs SaveItems to have run first.
        /// </summary>
        public IList<string> GetPlaylistNames()
        {
            return this.playlistNames.AsReadOnly();
        }

        /// <summary>
        /// The separator goes only between names: for "u1" and "u2" the loop builds "u1", then adds
        /// the separator and "u2". An empty list returns null, not an empty string. Same
        /// precondition as GetPlaylistNames.
        /// </summary>
        public string JoinPlaylistNames()
        {
            string result = null;
            foreach (string name in this.playlistNames)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += Literal(59310);
                }

                result += name;
            }

            return result;
        }

        /// <summary>
        /// Resets in-memory state only; the files on disk stay as they are.
        /// </summary>
        public void ClearItems()
        {
            this.DownloadItems.Clear();
            this.FlatItems.Clear();
            this.CurrentItem = null;
            this.isDirty = false;
        }

        /// <summary>
        /// Passes playlistDirectory to FileUtils.EmptyDirectory; that directory holds the queue
        /// files, the popular file and thumbnails saved by WriteItem. The dirty flag is cleared
        /// afterward.
        /// </summary>
        public void EmptyStorageDirectory()
        {
            if (Log.IsInfoEnabled)
            {
                Log.Info(Literal(59316));
            }

            FileUtils.EmptyDirectory(this.playlistDirectory, null);
            this.isDirty = false;
        }

        /// <summary>
        /// Reads completed entries from the temporary file into FlatItems and ready URLs into
        /// playlistNames. A missing file returns with the lists unchanged. Entries are appended
        /// because FlatItems is not cleared first, and any parse error clears FlatItems, so a
        /// partly read file leaves no entries rather than some.
        /// </summary>
        public void LoadItems()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(Literal(59358));
            }

            if (!File.Exists(this.tempPlaylistDocFileName))
            {
                return;
            }

            lock (this.syncRoot)
            {
                try
                {
                    this.reader = CreateReader(this.tempPlaylistDocFileName);
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(string.Format(Literal(59410), ex.Message));
                    }
                }

                try
                {
                    try
                    {
                        // Each helper advances the shared reader, so this order mirrors the layout
                        // WriteItems produces.
                        this.ReadXmlDeclaration();
                        this.ReadStartElement(RootElement);
                        this.ReadItems();
                    }
                    catch (XmlException ex)
                    {
                        if (Log.IsErrorEnabled)
                        {
                            Log.Error(string.Format(Literal(59568), ex.Message));
                        }

                        // Drops whatever was read before the error, so callers never see a partial
                        // list.
                        this.FlatItems.Clear();
                    }
                    catch (Exception ex)
                    {
                        if (Log.IsErrorEnabled)
                        {
                            Log.Error(string.Format(Literal(59726), ex.Message));
                        }

                        this.FlatItems.Clear();
                    }
                }
                finally
                {
                    // Closes the reader on every path, including after a parse error.
                    this.reader.Close();
                }
            }
        }

        /// <summary>
        /// Clears PopularItems, then adds one entry per child element; the root and its children
        /// share the ListElement name, and any other element name raises. Runs without the lock.
        /// </summary>
        public void LoadPopularItems()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(Literal(59848));
            }

            if (!File.Exists(this.popularPlaylistDocFileName))
            {
                return;
            }

            try
            {
                this.reader = CreateReader(this.popularPlaylistDocFileName);
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error(string.Format(Literal(59900), ex.Message));
                }
            }

            try
            {
                try
                {
                    this.PopularItems.Clear();
                    this.ReadXmlDeclaration();
                    this.ReadStartElement(ListElement);
                    // Reads to the end of the file; end elements, text and whitespace are passed
                    // over here.
                    while (this.reader.Read())
                    {
                        if (this.reader.NodeType == XmlNodeType.Element)
                        {
                            if (this.reader.Name.Equals(ListElement))
                            {
                                this.ReadPopularItem();
                            }
                            else
                            {
                                throw new XmlException(Literal(60058) + this.reader.Name);
                            }
                        }
                    }
                }
                catch (XmlException ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(string.Format(Literal(60112), ex.Message));
                    }

                    // On failure PopularItems keeps whatever was added before the error.
                    this.FlatItems.Clear();
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(string.Format(Literal(60270), ex.Message));
                    }

                    this.FlatItems.Clear();
                }
            }
            finally
            {
                this.reader.Close();
            }
        }

        /// <summary>
        /// Reads the finished file, collecting completed entries into FlatItems and ready URLs into
        /// playlistNames, writes those completed entries to the temporary file through
        /// WriteItems(true), then clears FlatItems. LoadItems later reads that temporary file back.
        /// </summary>
        public void SaveItems()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(Literal(60392));
            }

            lock (this.syncRoot)
            {
                try
                {
                    this.reader = CreateReader(this.finishedPlaylistDocFileName);
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(string.Format(Literal(60444), ex.Message));
                    }
                }

                try
                {
                    try
                    {
                        // Recreated on each call so URLs from an earlier read do not pile up.
                        this.playlistNames = new List<string>();
                        this.FlatItems.Clear();
                        this.ReadXmlDeclaration();
                        this.ReadStartElement(RootElement);
                        this.ReadItems();
                        // With toTempFile set, WriteItems writes only the completed FlatItems and
                        // skips DownloadItems and the collection.
                        this.WriteItems(true);
                        this.FlatItems.Clear();
                    }
                    catch (XmlException ex)
                    {
                        if (Log.IsErrorEnabled)
                        {
                            Log.Error(string.Format(Literal(60602), ex.Message));
                        }

                        this.FlatItems.Clear();
                    }
                    catch
                    {
                        if (Log.IsWarningEnabled)
                        {
                            Log.Warning(Literal(60760));
                        }

                        this.FlatItems.Clear();
                    }
                }
                finally
                {
                    this.reader.Close();
                }
            }
        }

        /// <summary>
        /// Writes the full queue (completed loaded entries, completed DownloadItems and the
        /// collection walk) to the finished file.
        /// </summary>
        public void SaveToFile()
        {
            this.WriteItems(false);
        }

        /// <summary>
        /// File.Delete does not throw for a missing file in an existing directory; other failures
        /// are logged and swallowed.
        /// </summary>
        public void DeleteBackup()
        {
            try
            {
                File.Delete(this.tempPlaylistDocFileName);
            }
            catch (Exception)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error(Literal(61850) + this.tempPlaylistDocFileName);
                }
            }
        }

        /// <summary>
        /// Creates the storage directory if needed and gives up, after logging, when that fails. It
        /// writes a root ListElement carrying the version and one ListElement child per entry;
        /// group id and category go out as integer text, matching the uint parsing in
        /// ReadPopularItem.
        /// </summary>
        public void SavePopularItems()
        {
            if (Log.IsInfoEnabled)
            {
                Log.Info(Literal(61902));
            }

            if (!Directory.Exists(this.playlistDirectory))
            {
                try
                {
                    Directory.CreateDirectory(this.playlistDirectory);
                }
                catch (Exception)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(Literal(61944) + this.playlistDirectory);
                    }

                    return;
                }
            }

            try
            {
                // The file is created or overwritten as a whole.
                using (XmlTextWriter writer = new XmlTextWriter(this.popularPlaylistDocFileName, null))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement(ListElement);
                    writer.WriteAttributeString(VersionAttribute, FormatVersion);
                    foreach (YoutubeRelatedTypes.PopularListItem item in this.PopularItems)
                    {
                        writer.WriteStartElement(ListElement);
                        writer.WriteAttributeString(UrlAttribute, item.Url);
                        writer.WriteAttributeString(TitleAttribute, item.Title);
                        // Written as decimal text so uint.TryParse in ReadPopularItem reads it
                        // back.
                        writer.WriteAttributeString(GroupIdAttribute, item.GroupId.ToString());
                        writer.WriteAttributeString(ImageResourceAttribute, item.ImageResourceName);
                        // The enum is stored as its integer value; ReadPopularItem casts it back.
                        writer.WriteAttributeString(CategoryAttribute, ((int)item.Category).ToString());
                        writer.WriteFullEndElement();
                    }

                    writer.WriteFullEndElement();
                    writer.Flush();
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error(Literal(61976) + ex.Message);
                }
            }

            if (Log.IsInfoEnabled)
            {
                Log.Info(Literal(62036));
            }
        }

        /// <summary>
        /// Writes a root element, then completed FlatItems; for the finished file it adds completed
        /// DownloadItems and then entries from the collection walked backward from just before
        /// CurrentItem. Entries WriteItem cannot find info for are left out. Directory creation
        /// failure returns early; write errors are logged.
        /// </summary>
        public void WriteItems(bool toTempFile = false)
        {
            if (Log.IsInfoEnabled)
            {
                Log.Info(Literal(62078));
            }

            if (!Directory.Exists(this.playlistDirectory))
            {
                try
                {
                    Directory.CreateDirectory(this.playlistDirectory);
                }
                catch (Exception)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(Literal(62098) + this.playlistDirectory);
                    }

                    return;
                }
            }

            try
            {
                lock (this.syncRoot)
                {
                    // The chosen file is overwritten as a whole on each call.
                    string fileName = toTempFile ? this.tempPlaylistDocFileName : this.finishedPlaylistDocFileName;
                    using (XmlTextWriter writer = new XmlTextWriter(fileName, null))
                    {
                        writer.WriteStartDocument();
                        writer.WriteStartElement(RootElement);
                        writer.WriteAttributeString(VersionAttribute, FormatVersion);

                        for (int i = 0; i < this.FlatItems.Count; i++)
                        {
                            DliItem item = this.FlatItems[i];
                            // WriteItem returns true only after it has opened an element, so
                            // closing only in that case keeps the output well-formed.
                            if (item.State == DliItem.ItemState.Completed && this.WriteItem(writer, item))
                            {
                                writer.WriteFullEndElement();
                            }
                        }

                        if (!toTempFile)
                        {
                            for (int i = 0; i < this.DownloadItems.Count; i++)
                            {
                                DliItem item = this.DownloadItems[i];
                                if (item.State == DliItem.ItemState.Completed && this.WriteItem(writer, item))
                                {
                                    writer.WriteFullEndElement();
                                }
                            }

                            // With 5 items and CurrentItem at index 3 the walk starts at 2 and
                            // writes 2, 1, 0 in that order; with no CurrentItem it starts at 4. If
                            // CurrentItem is not in items, IndexOf gives -1, the start is -2 and
                            // nothing is written.
                            int index = this.CurrentItem != null
                                ? this.items.IndexOf(this.CurrentItem) - 1
                                : this.items.Count - 1;
                            for (; index >= 0; index--)
                            {
                                DliItem item = this.items[index];
                                // Entries of DownloadItems are skipped here whatever their state,
                                // so a non-completed one is written by neither block.
                                if (this.DownloadItems.Count > 0 && this.DownloadItems.IndexOf(item) >= 0)
                                {
                                    continue;
                                }

                                // Unlike the two blocks above, this walk writes entries in any
                                // state.
                                if (this.WriteItem(writer, item))
                                {
                                    writer.WriteFullEndElement();
                                }
                            }
                        }

                        writer.WriteFullEndElement();
                        writer.Flush();
                        writer.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error(Literal(62130) + ex.Message);
                }
            }

            if (Log.IsInfoEnabled)
            {
                Log.Info(Literal(62190));
            }
        }

        /// <summary>
        /// Fetches a string by id from StringLiterals.LiteralTable; every name and message in this
        /// class comes through here.
        /// </summary>
        private static string Literal(int id)
        {
            return StringLiterals.LiteralTable.Get(id);
        }

        /// <summary>
        /// DTD processing is prohibited, so a document with a DTD raises an XmlException, and with
        /// no resolver no external resource is fetched during reading.
        /// </summary>
        private static XmlTextReader CreateReader(string fileName)
        {
            return new XmlTextReader(fileName) { XmlResolver = null, DtdProcessing = DtdProcessing.Prohibit };
        }

        /// <summary>
        /// The first node must be the declaration; files written here start with
        /// WriteStartDocument, which emits it.
        /// </summary>
        private void ReadXmlDeclaration()
        {
            this.reader.Read();
            if (this.reader.NodeType != XmlNodeType.XmlDeclaration)
            {
                throw new XmlException(Literal(60842));
            }
        }

        /// <summary>
        /// IsStartElement moves past non-content nodes before checking, then requires a start
        /// element with the given name.
        /// </summary>
        private void ReadStartElement(string name)
        {
            this.reader.Read();
            if (!this.reader.IsStartElement(name))
            {
                throw new XmlException(Literal(60904) + name);
            }
        }

        /// <summary>
        /// Walks the rest of the document: known item elements go to ReadItem with their Kind,
        /// ListElement start tags are tolerated, and the root end tag sets rootClosed. Any other
        /// element, end element or node type raises.
        /// </summary>
        private void ReadItems()
        {
            bool rootClosed = false;
            while (this.reader.Read())
            {
                XmlNodeType nodeType = this.reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    if (this.IsKnownElement(this.reader.Name))
                    {
                        int kind;
                        // ParseInt yields 0 for a missing or invalid Kind, so such an entry is
                        // read as a single video.
                        this.ParseInt(this.reader.GetAttribute(KindAttribute), out kind);
                        this.ReadItem(kind);
                    }
                    else if (!this.reader.Name.Equals(ListElement))
                    {
                        throw new XmlException(Literal(60974) + this.reader.Name);
                    }
                }
                else if (nodeType == XmlNodeType.EndElement)
                {
                    // End tags of known names and of ListElement pass through; the root end tag
                    // marks completion and any other name raises.
                    if (!this.IsKnownElement(this.reader.Name) && !this.reader.Name.Equals(ListElement))
                    {
                        if (!this.reader.Name.Equals(RootElement))
                        {
                            throw new XmlException(Literal(61028) + this.reader.Name);
                        }

                        rootClosed = true;
                    }
                }
                else if (nodeType != XmlNodeType.Comment && nodeType != XmlNodeType.Whitespace)
                {
                    throw new XmlException(Literal(61078) + this.reader.NodeType.ToString());
                }

                // Processes pending window messages between nodes so the UI stays responsive
                // during long reads; UI handlers can therefore run in the middle of a read.
                Application.DoEvents();
            }

            // A truncated file without the root end tag raises here, which makes the callers
            // discard FlatItems.
            if (!rootClosed)
            {
                throw new XmlException(Literal(61124));
            }
        }

        /// <summary>
        /// Ready entries only record their URL in playlistNames, skipping nested content when kind
        /// is above 0. Completed entries become a new DliItem added to FlatItems. Failed and
        /// Cancelled entries record nothing.
        /// </summary>
        private void ReadItem(int kind)
        {
            DliItem.ItemState state = this.ParseState(this.reader.GetAttribute(StateAttribute));
            if (state == DliItem.ItemState.Ready)
            {
                this.playlistNames.Add(this.reader.GetAttribute(UrlAttribute));
                if (kind > 0)
                {
                    // Consumes the nested elements so the caller does not read them as separate
                    // entries.
                    this.SkipItem();
                }
            }
            else if (state == DliItem.ItemState.Completed)
            {
                // Marks the store dirty so HasCompletedItems reports true after loading.
                this.HasChanges = true;
                string url = this.reader.GetAttribute(UrlAttribute);
                DliItem item = new DliItem(url);
                item.State = state;
                // A completed entry with a kind other than 0 or 1 is still added, holding only its
                // URL and state.
                if (kind == 0)
                {
                    this.ReadItemAttributes(item, false);
                }
                else if (kind == 1)
                {
                    this.ReadPlaylist(item);
                }

                this.FlatItems.Add(item);
            }
        }

        /// <summary>
        /// Reads one popular entry from the current element; a missing or invalid group id or
        /// category becomes 0 because TryParse sets its output to 0 on failure.
        /// </summary>
        private void ReadPopularItem()
        {
            string url = this.reader.GetAttribute(UrlAttribute);
            string title = this.reader.GetAttribute(TitleAttribute);
            string groupIdText = this.reader.GetAttribute(GroupIdAttribute);
            string imageResourceName = this.reader.GetAttribute(ImageResourceAttribute);
            string categoryText = this.reader.GetAttribute(CategoryAttribute);

            uint groupId = 0u;
            uint.TryParse(groupIdText, out groupId);
            uint category = 0u;
            uint.TryParse(categoryText, out category);

            YoutubeRelatedTypes.PopularListItem item = new YoutubeRelatedTypes.PopularListItem(
                url, title, groupId, (YoutubeRelatedTypes.PopularListCategory)(int)category, imageResourceName);
            this.PopularItems.Add(item);
        }

        /// <summary>
        /// An empty value returns the current time. Otherwise five substitutions run on the text
        /// before an exact parse with DateFormat in the invariant culture; on failure the error is
        /// logged and the time captured before parsing is returned.
        /// </summary>
        private DateTime ParseDownloadDate(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                Log.Debug(Literal(61222));
                return DateTime.Now;
            }

            DateTime result = DateTime.Now;
            CultureInfo culture = CultureInfo.InvariantCulture;
            text = text.Replace(Literal(61326), Literal(61332));
            text = text.Replace(Literal(61338), Literal(61344));
            text = text.Replace(Literal(61350), Literal(61356));
            text = text.Replace(Literal(61362), Literal(61368));
            text = text.Replace(Literal(61374), Literal(61380));
            try
            {
                result = DateTime.ParseExact(text, DateFormat, culture);
            }
            catch (Exception ex)
            {
                Log.Debug(Literal(61386) + text + Literal(61448) + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Fills item from the current element and attaches a new DliItemInfo as UserData.
        /// Convert.ToInt32 turns a missing duration (null) into 0 but throws FormatException on
        /// non-numeric text, which reaches the load method and discards the whole load.
        /// </summary>
        private void ReadItemAttributes(DliItem item, bool belongsToPlaylist)
        {
            string title = this.reader.GetAttribute(TitleAttribute);
            string duration = this.reader.GetAttribute(DurationAttribute);
            string selectedFormat = this.reader.GetAttribute(SelectedFormatAttribute);
            string downloadDate = this.reader.GetAttribute(DownloadDateAttribute);
            // The culture value is fetched but not used.
            this.reader.GetAttribute(CultureAttribute);
            string imagePath = this.reader.GetAttribute(ImagePathAttribute);
            string status = this.reader.GetAttribute(StatusAttribute);
            string outputFileName = this.reader.GetAttribute(OutputFileNameAttribute);
            string lastErrorMessage = this.reader.GetAttribute(LastErrorMessageAttribute);
            string estimatedSize = this.reader.GetAttribute(EstimatedSizeAttribute);
            uint lastError = 0u;

            item.Title = title;
            item.Duration = Convert.ToInt32(duration);
            item.SelectedFormat = selectedFormat;
            item.EstimatedSize = estimatedSize;
            item.ImagePath = imagePath;

            try
            {
                // TryParse leaves lastError at 0 for a missing or invalid value.
                uint.TryParse(this.reader.GetAttribute(LastErrorAttribute), out lastError);
            }
            catch
            {
            }

            DliItemInfo info = new DliItemInfo();
            info.InfoDetectedSuccessfully = true;
            info.BelongsToPlaylist = belongsToPlaylist;
            info.OutputFileNameAfterDownloading = outputFileName;
            info.DownloadDate = this.ParseDownloadDate(downloadDate);

            // For playlist children, state and checked flag come from the element itself; a
            // top-level item keeps the state ReadItem already assigned.
            if (belongsToPlaylist)
            {
                int checkedValue;
                this.ParseInt(this.reader.GetAttribute(CheckedAttribute), out checkedValue);
                // Only the value 1 marks the video checked; ParseInt gives 0 for missing text.
                item.Checked = checkedValue == 1;
                item.State = this.ParseState(this.reader.GetAttribute(StateAttribute));
                item.Status = status;
            }
            else
            {
                item.Status = status;
            }

            // A failed entry without status text gets the standard message, so the fatal check
            // below applies to it.
            if (item.State == DliItem.ItemState.Failed && string.IsNullOrEmpty(item.Status))
            {
                item.Status = YoutubeResources.Strings.NoVideoToDownload;
            }

            // These three resource messages mark an entry as fatally failed; the match is exact,
            // so it relies on the status having been written from the same resource strings.
            if (item.Status.Equals(YoutubeResources.Strings.NoVideoToDownload)
                || item.Status.Equals(YoutubeResources.Strings.DownloadingError)
                || item.Status.Equals(YoutubeResources.Strings.ConversionError))
            {
                item.IsFailedFatally = true;
            }

            info.LastError = lastError;
            info.LastErrorMessage = lastErrorMessage;
            item.UserData = info;
        }

        /// <summary>
        /// Reads the playlist's own attributes through ReadPlaylistInfo, then turns each nested
        /// known element into a sub-item added to the info. A self-closing playlist element has no
        /// children and no end tag, so the method returns at once.
        /// </summary>
        private void ReadPlaylist(DliItem item)
        {
            DliItemInfo info = this.ReadPlaylistInfo(item);
            if (this.reader.IsEmptyElement)
            {
                return;
            }

            while (this.reader.Read())
            {
                XmlNodeType nodeType = this.reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    if (!this.IsKnownElement(this.reader.Name))
                    {
                        throw new XmlException(Literal(61464) + this.reader.Name);
                    }

                    // The sub-item URL comes from the attribute named by this literal, not from
                    // UrlAttribute.
                    DliItem subItem = new DliItem(this.reader.GetAttribute(Literal(61454)));
                    this.ReadItemAttributes(subItem, true);
                    info.AddSubItem(subItem);
                }
                else if (nodeType == XmlNodeType.EndElement)
                {
                    // The playlist's own end tag ends the loop, leaving the reader for ReadItems
                    // to continue with the next sibling.
                    if (this.reader.Name == PlaylistElement)
                    {
                        return;
                    }

                    // Sub-item end tags pass through; any other end tag raises.
                    if (this.reader.Name != ItemElement)
                    {
                        throw new XmlException(Literal(61518) + this.reader.Name);
                    }
                }
                else if (nodeType != XmlNodeType.Comment && nodeType != XmlNodeType.Whitespace)
                {
                    throw new XmlException(Literal(61568) + this.reader.NodeType.ToString());
                }

                // Same message pumping as in ReadItems, once per nested node.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Sets the item up as a playlist with its counts, duration, format and state from the
        /// element, and returns the new info, which also becomes the item's UserData. The
        /// OutputFileNameAttribute value serves as both output folder and output file name.
        /// </summary>
        private DliItemInfo ReadPlaylistInfo(DliItem item)
        {
            string title = this.reader.GetAttribute(TitleAttribute);
            string imagePath = this.reader.GetAttribute(ImagePathAttribute);
            string status = this.reader.GetAttribute(StatusAttribute);
            string downloadDate = this.reader.GetAttribute(DownloadDateAttribute);
            this.reader.GetAttribute(CultureAttribute);
            string estimatedSize = this.reader.GetAttribute(EstimatedSizeAttribute);
            string duration = this.reader.GetAttribute(DurationAttribute);
            int videoCount = 0;
            int checkedVideoCount = 0;
            int defaultFormat = 0;
            string outputFolder = this.reader.GetAttribute(OutputFileNameAttribute);
            string selectedFormat = this.reader.GetAttribute(SelectedFormatAttribute);
            string lastErrorMessage = this.reader.GetAttribute(LastErrorMessageAttribute);
            uint lastError = 0u;

            // TryParse does not throw; each failed parse leaves its value at 0.
            try
            {
                uint.TryParse(this.reader.GetAttribute(LastErrorAttribute), out lastError);
                int.TryParse(this.reader.GetAttribute(VideoCountAttribute), out videoCount);
                int.TryParse(this.reader.GetAttribute(CheckedVideoCountAttribute), out checkedVideoCount);
                int.TryParse(this.reader.GetAttribute(DefaultFormatAttribute), out defaultFormat);
            }
            catch (Exception)
            {
            }

            item.Kind = DliItem.ItemKind.Playlist;
            item.Title = title;
            item.VideoCount = videoCount;
            item.CheckedVideoCount = checkedVideoCount;
            // Same Convert.ToInt32 behavior as for single videos: null gives 0, non-numeric text
            // throws.
            item.Duration = Convert.ToInt32(duration);
            item.EstimatedSize = estimatedSize;
            item.SelectedFormat = selectedFormat;
            item.ImagePath = imagePath;
            item.State = this.ParseState(this.reader.GetAttribute(StateAttribute));
            item.Status = status;

            // Same default status and fatal marking as in ReadItemAttributes.
            if (item.State == DliItem.ItemState.Failed && string.IsNullOrEmpty(item.Status))
            {
                item.Status = YoutubeResources.Strings.NoVideoToDownload;
            }

            if (item.Status.Equals(YoutubeResources.Strings.NoVideoToDownload)
                || item.Status.Equals(YoutubeResources.Strings.DownloadingError)
                || item.Status.Equals(YoutubeResources.Strings.ConversionError))
            {
                item.IsFailedFatally = true;
            }

            DliItemInfo info = new DliItemInfo();
            info.InfoDetectedSuccessfully = true;
            info.BelongsToPlaylist = false;
            info.ItemsReadyToDownload = true;
            info.OutputFolder = outputFolder;
            info.OutputFileNameAfterDownloading = outputFolder;
            info.LastErrorMessage = lastErrorMessage;
            info.LastError = lastError;
            info.DefaultFormatForPlaylist = defaultFormat;
            info.DownloadDate = this.ParseDownloadDate(downloadDate);
            item.UserData = info;
            return info;
        }

        /// <summary>
        /// Consumes nodes until the end tag named by this literal. Nested start elements must be
        /// ItemElement, ItemElement end tags pass through, and any other name or node type raises.
        /// The reader is left on that end tag so ReadItems continues from there.
        /// </summary>
        private void SkipItem()
        {
            while (this.reader.Read())
            {
                XmlNodeType nodeType = this.reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    if (this.reader.Name != ItemElement)
                    {
                        throw new XmlException(Literal(61614) + this.reader.Name);
                    }
                }
                else if (nodeType == XmlNodeType.EndElement)
                {
                    if (this.reader.Name != ItemElement)
                    {
                        if (this.reader.Name == Literal(61680))
                        {
                            return;
                        }

                        throw new XmlException(Literal(61700) + this.reader.Name);
                    }
                }
                else if (nodeType != XmlNodeType.Comment && nodeType != XmlNodeType.Whitespace)
                {
                    throw new XmlException(Literal(61766) + this.reader.NodeType.ToString());
                }
            }
        }

        /// <summary>
        /// Case-sensitive match against four state names; null, unknown text and any other state
        /// name, such as Opening, fall back to Ready.
        /// </summary>
        private DliItem.ItemState ParseState(string text)
        {
            if (DliItem.ItemState.Ready.ToString().Equals(text))
            {
                return DliItem.ItemState.Ready;
            }

            if (DliItem.ItemState.Completed.ToString().Equals(text))
            {
                return DliItem.ItemState.Completed;
            }

            if (DliItem.ItemState.Failed.ToString().Equals(text))
            {
                return DliItem.ItemState.Failed;
            }

            if (DliItem.ItemState.Cancelled.ToString().Equals(text))
            {
                return DliItem.ItemState.Cancelled;
            }

            return DliItem.ItemState.Ready;
        }

        /// <summary>
        /// The seven element names ReadItems and ReadPlaylist accept as entries; the array and list
        /// are rebuilt on each call.
        /// </summary>
        private bool IsKnownElement(string name)
        {
            string[] names = new string[7];
            names[0] = PlaylistElement;
            names[1] = NestedElement;
            names[2] = ImageElement;
            names[3] = DetailsElement;
            names[4] = ThumbnailElement;
            names[5] = ContainerElement;
            names[6] = ItemElement;
            List<string> list = new List<string>(names);
            return list.IndexOf(name) != -1;
        }

        /// <summary>
        /// int.TryParse overwrites value with 0 when parsing fails, so missing or invalid text
        /// yields 0 rather than the -1 set first.
        /// </summary>
        private void ParseInt(string text, out int value)
        {
            value = -1;
            try
            {
                int.TryParse(text, out value);
            }
            catch (Exception)
            {
                throw new XmlException(Literal(61812) + text);
            }
        }

        /// <summary>
        /// Writes a start element and its attributes, leaves the element open and returns true; the
        /// caller must close it. Returns false without writing anything when the lookup has no info
        /// for the item.
        /// </summary>
        private bool WriteItem(XmlTextWriter writer, DliItem item)
        {
            // Opening entries are written as Ready with blank path, status and output name, and
            // need no info lookup; on load they only add their URL to playlistNames.
            if (item.State == DliItem.ItemState.Opening)
            {
                writer.WriteStartElement(ItemElement);
                writer.WriteAttributeString(KindAttribute, Literal(62334));
                writer.WriteAttributeString(StateAttribute, DliItem.ItemState.Ready.ToString());
                writer.WriteAttributeString(UrlAttribute, item.Url);
                writer.WriteAttributeString(TitleAttribute, item.Title);
                writer.WriteAttributeString(DurationAttribute, item.Duration.ToString());
                writer.WriteAttributeString(SelectedFormatAttribute, item.SelectedFormat);
                writer.WriteAttributeString(ImagePathAttribute, string.Empty);
                writer.WriteAttributeString(StatusAttribute, string.Empty);
                writer.WriteAttributeString(OutputFileNameAttribute, string.Empty);
                return true;
            }

            DliItemInfo info;
            if (!QueueItemData.ItemInfoLookup.TryGetItemInfo(item, out info))
            {
                return false;
            }

            // Only playlist-level attributes are written and no nested elements, so a later
            // ReadPlaylist finds no sub-items for it.
            writer.WriteStartElement(item.IsMultiItem ? PlaylistElement : ItemElement);
            writer.WriteAttributeString(KindAttribute, item.IsMultiItem ? Literal(62346) : Literal(62340));
            writer.WriteAttributeString(StateAttribute, item.State.ToString());
            writer.WriteAttributeString(UrlAttribute, item.Url);
            writer.WriteAttributeString(TitleAttribute, item.Title);
            writer.WriteAttributeString(EstimatedSizeAttribute, item.EstimatedSize);

            if (item.IsMultiItem)
            {
                writer.WriteAttributeString(VideoCountAttribute, item.VideoCount.ToString());
                // Prefers the live count of checked sub-items when available, else the stored
                // count.
                writer.WriteAttributeString(
                    CheckedVideoCountAttribute,
                    info.CheckedSubItems != null
                        ? info.CheckedSubItems.Count.ToString()
                        : item.CheckedVideoCount.ToString());
                writer.WriteAttributeString(DurationAttribute, item.Duration.ToString());
                writer.WriteAttributeString(DefaultFormatAttribute, info.DefaultFormatForPlaylist.ToString());
            }
            else
            {
                writer.WriteAttributeString(DurationAttribute, item.Duration.ToString());
                writer.WriteAttributeString(SelectedFormatAttribute, item.SelectedFormat);
            }

            // When the item has an in-memory image but no existing image file, the image is saved
            // into playlistDirectory under a name built from the safe title; an existing file with
            // that name gets an index appended. If saving fails, the error is logged and no
            // ImagePath attribute is written.
            if ((string.IsNullOrEmpty(item.ImagePath) || !File.Exists(item.ImagePath)) && item.Image != null)
            {
                string fileName = string.Format(Literal(62352), FileUtils.MakeSafeName(item.Title), Literal(62368));
                string imageFile = Path.Combine(this.playlistDirectory, fileName);
                if (File.Exists(imageFile))
                {
                    imageFile = FileUtils.AppendIndexToFileName(imageFile);
                }

                try
                {
                    item.Image.Save(imageFile);
                    writer.WriteAttributeString(ImagePathAttribute, imageFile);
                    item.ImagePath = imageFile;
                }
                catch (Exception ex)
                {
                    Log.Error(Literal(62380) + ex.ToString());
                }
            }
            else
            {
                writer.WriteAttributeString(ImagePathAttribute, item.ImagePath);
            }

            writer.WriteAttributeString(StatusAttribute, item.Status);
            writer.WriteAttributeString(OutputFileNameAttribute, info.OutputFileNameAfterDownloading);

            // Error attributes appear only for failed entries, and date and culture only for
            // completed ones, so readers get null for them otherwise.
            if (item.State == DliItem.ItemState.Failed)
            {
                writer.WriteAttributeString(LastErrorAttribute, info.LastError.ToString());
                writer.WriteAttributeString(LastErrorMessageAttribute, info.LastErrorMessage);
            }

            if (item.State == DliItem.ItemState.Completed)
            {
                // The date is formatted with the current culture, while ParseDownloadDate parses
                // with the invariant culture after its substitutions.
                writer.WriteAttributeString(DownloadDateAttribute, info.DownloadDate.ToString(DateFormat));
                writer.WriteAttributeString(CultureAttribute, Thread.CurrentThread.CurrentUICulture.Name);
            }

            return true;
        }
    }
}

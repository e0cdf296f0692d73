/*
 * Saves download-queue state as XML files in a data folder under the given location and reads them
 * back: a temp file, a pending file and a popular-list file. On the write side, WriteItems walks
 * FlatItems, Items and the live download collection. WriteItem and WriteSubItems emit one element
 * per entry, saving thumbnails into the data folder when no image file exists yet. On the read
 * side, each Load method opens the shared reader field, checks the declaration and the root, then
 * ReadItems, ReadItem, ReadPlaylist and SkipItem walk the nodes. Ready entries only add their URL
 * to urls, and Completed ones become FlatItems. LoadTempItems creates urls and copies the
 * completed entries of the temp file into the pending file, so GetUrls and JoinUrls show what the
 * last LoadTempItems collected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using AlnoZa.Utils;
using static AlnoZa.Controls.Dl2View;
using AlnoZa.AppFx;
using Strings = AlnoZa.YouTubeResources.Strings;

namespace DownloadQueueStorage
{
	/// <summary>
	/// Stores the download queue, the completed downloads and the popular list in xml files and reads them back.
	/// </summary>
	internal partial class QueueStore
	{
		/// <summary>
		/// Element and attribute names shared by the writer and reader methods below; a file reads
		/// back only if both sides use the same name for each role.
		/// </summary>
		public static readonly string RootElementName = Res( 69458 );
		public static readonly string VersionAttributeName = Res( 69476 );
		public static readonly string ItemElementName = Res( 69494 );
		public static readonly string SingleItemElementName = Res( 69520 );
		public static readonly string PlaylistElementName = Res( 69534 );
		public static readonly string KnownElementName2 = Res( 69554 );
		public static readonly string KnownElementName3 = Res( 69580 );
		public static readonly string KnownElementName4 = Res( 69610 );
		public static readonly string KnownElementName5 = Res( 69636 );
		public static readonly string KnownElementName6 = Res( 69652 );
		public static readonly string ReservedElementName = Res( 69674 );
		public static readonly string VideoCountAttributeName = Res( 69690 );
		public static readonly string CheckedCountAttributeName = Res( 69728 );
		public static readonly string EstimatedSizeAttributeName = Res( 69768 );
		public static readonly string DefaultFormatAttributeName = Res( 69798 );
		public static readonly string TypeAttributeName = Res( 69854 );
		public static readonly string StateAttributeName = Res( 69866 );
		public static readonly string StatusAttributeName = Res( 69880 );
		public static readonly string UrlAttributeName = Res( 69896 );
		public static readonly string TitleAttributeName = Res( 69906 );
		public static readonly string DurationAttributeName = Res( 69920 );
		public static readonly string SelectedFormatAttributeName = Res( 69940 );
		public static readonly string ImagePathAttributeName = Res( 69956 );
		public static readonly string OutputFileAttributeName = Res( 69978 );
		public static readonly string CheckedAttributeName = Res( 70002 );
		public static readonly string LastErrorAttributeName = Res( 70020 );
		public static readonly string LastErrorMessageAttributeName = Res( 70042 );
		public static readonly string DownloadDateAttributeName = Res( 70070 );
		public static readonly string CultureAttributeName = Res( 70098 );
		public static readonly string GroupIdAttributeName = Res( 70130 );
		public static readonly string ImageResourceAttributeName = Res( 70148 );
		public static readonly string CategoryAttributeName = Res( 70180 );

		/// <summary>
		/// File base names and the version string written on every root element; DateFormat is used
		/// both to format download dates when writing and to parse them in ParseDownloadDate.
		/// </summary>
		private static readonly string DataName = Res( 70222 );
		private static readonly string PopularName = Res( 70240 );
		private static readonly string FormatVersion = Res( 70258 );
		private static string DateFormat = Res( 70268 );

		/// <summary>
		/// Shared by all instances and created by the first constructor call.
		/// </summary>
		private static ILogWriter log;

		/// <summary>
		/// In-memory entries kept apart from the download collection; WriteItems saves their
		/// completed ones to the temp file, and WriteItems skips download entries also found here.
		/// </summary>
		public List<DliItem> Items;
		/// <summary>
		/// Completed entries produced by reading a file; ReadItem appends here and WriteItems saves
		/// only the Completed ones.
		/// </summary>
		public List<DliItem> FlatItems;
		/// <summary>
		/// Filled by LoadPopularList and written out unchanged by SavePopularList.
		/// </summary>
		public List<MediaFormatHelper.PopularListItem> PopularItems;

		/// <summary>
		/// Set when a completed entry is read or by callers; HasPendingChanges and
		/// HasCompletedItems also look at Items.
		/// </summary>
		private bool hasPendingChanges;
		/// <summary>
		/// All three file paths sit inside this folder, and thumbnails saved by WriteItem and
		/// WriteSubItems go here too.
		/// </summary>
		private string dataFolder;
		private string tempFilePath;
		private string popularListPath;
		private string pendingFilePath;
		/// <summary>
		/// One reader shared by every Read helper; each Load method replaces it and closes it in
		/// its finally block, so the helpers work only while a Load call runs.
		/// </summary>
		private XmlTextReader reader;
		/// <summary>
		/// Created by LoadTempItems only; ReadItem appends the URL of each Ready entry.
		/// </summary>
		private List<string> urls;
		/// <summary>
		/// The live download list passed to the constructor; WriteItems walks it backwards when
		/// saving the temp file.
		/// </summary>
		private DliItemCollection downloadItems;
		/// <summary>
		/// Serializes LoadPendingItems, LoadTempItems and WriteItems. LoadTempItems calls
		/// WriteItems while it holds the lock; this works because a C# lock can be re-entered by
		/// the same thread.
		/// </summary>
		private object syncRoot;
		private DliItem currentItem;

		/// <summary>
		/// Looks up a string by id in the string table; every element, attribute and file name in
		/// this class comes from here.
		/// </summary>
		private static string Res( int id )
		{
			return StringTable.Strings2.Get( id );
		}

		/// <summary>
		/// Marks where WriteItems stops walking the download collection: only entries before this
		/// one are saved.
		/// </summary>
		public DliItem CurrentItem
		{
			get { return currentItem; }
			set { currentItem = value; }
		}

		/// <summary>
		/// Returns true if there are changes or items in the list.
		/// </summary>
		public bool HasPendingChanges
		{
			get
			{
				// Any entry in Items counts as pending even if the flag is false, so setting the
				// flag to false does not make this false.
				return hasPendingChanges || Items != null && Items.Count > 0;
			}
			set
			{
				hasPendingChanges = value;
			}
		}

		/// <summary>
		/// Returns true if any item of the list has completed, else the pending changes flag.
		/// </summary>
		public bool HasCompletedItems
		{
			get
			{
				// Only Items is scanned; FlatItems and the download collection are not looked at.
				if ( Items != null && Items.Count > 0 )
				{
					foreach ( DliItem item in Items )
					{
						if ( item.State == DliItem.ItemState.Completed )
							return true;
					}
				}
				// With no completed entry in Items, the answer falls back to the shared flag.
				return hasPendingChanges;
			}
		}

		/// <summary>
		/// Write-only alias for the same flag that HasPendingChanges sets.
		/// </summary>
		public bool IsModified
		{
			set
			{
				hasPendingChanges = value;
			}
		}

		/// <summary>
		/// Init all paths and moves the data of an older folder layout.
		/// </summary>
		public QueueStore( DliItemCollection items, string location )
		{
			// The lists are created here so later calls can clear and fill them without null
			// checks.
			Items = new List<DliItem>();
			FlatItems = new List<DliItem>();
			PopularItems = new List<MediaFormatHelper.PopularListItem>();
			syncRoot = new object();
			if ( log == null )
				log = Logger.GetLogger( typeof( QueueStore ).Name );
			downloadItems = items;
			// The three files share the data folder and differ only by base name and suffix.
			dataFolder = Path.Combine( location, DataName );
			tempFilePath = Path.Combine( dataFolder, DataName + Res( 66050 ) );
			popularListPath = Path.Combine( dataFolder, PopularName + Res( 66062 ) );
			pendingFilePath = Path.Combine( dataFolder, DataName + Res( 66074 ) );

			// Migration runs only when the temp file is missing. It rebuilds the older path from
			// the app data root plus the last folder name of location, after trimming a trailing
			// separator string. If the data file is found there, the whole old folder is moved
			// into place. Directory.Move throws when the target already exists; that and any other
			// error are only logged.
			if ( !File.Exists( tempFilePath ) )
			{
				try
				{
					string oldRoot = FileUtils.GetDvsPath( FileUtils.DvsFolderType.AppData, Res( 66094 ) ) + Res( 66110 );
					string folder = location.EndsWith( Res( 66116 ) ) ? location.TrimEnd( Res( 66122 ).ToCharArray() ) : location;
					string oldFolder = Path.Combine( Path.Combine( oldRoot, Path.GetFileName( folder ) ), DataName );
					if ( File.Exists( Path.Combine( oldFolder, DataName + Res( 66128 ) ) ) )
						Directory.Move( oldFolder, dataFolder );
				}
				catch ( Exception ex )
				{
					log.Error( Res( 66140 ) + ex.Message );
				}
			}

			// Same migration, keyed on the popular-list file instead; it can still run after the
			// first block when the temp file was found but the popular list was not.
			if ( !File.Exists( popularListPath ) )
			{
				try
				{
					string oldRoot = FileUtils.GetDvsPath( FileUtils.DvsFolderType.AppData, Res( 66216 ) ) + Res( 66232 );
					string folder = location.EndsWith( Res( 66238 ) ) ? location.TrimEnd( Res( 66244 ).ToCharArray() ) : location;
					string oldFolder = Path.Combine( Path.Combine( oldRoot, Path.GetFileName( folder ) ), DataName );
					if ( File.Exists( Path.Combine( oldFolder, PopularName + Res( 66250 ) ) ) )
						Directory.Move( oldFolder, dataFolder );
				}
				catch ( Exception ex )
				{
					log.Error( Res( 66262 ) + ex.Message );
				}
			}
		}

		public string PopularListPath
		{
			get { return popularListPath; }
		}

		/// <summary>
		/// Read-only view of the URLs collected by the last LoadTempItems call.
		/// </summary>
		public IList<string> GetUrls()
		{
			return urls.AsReadOnly();
		}

		/// <summary>
		/// Joins all read urls into one string.
		/// </summary>
		public string JoinUrls()
		{
			// Starts as null, so an empty URL list returns null rather than an empty string.
			string result = null;
			foreach ( string url in urls )
			{
				// The separator goes in only once result is non-empty, so ["a", "b"] gives "a",
				// then the separator, then "b"; a leading empty URL gets no separator after it.
				if ( !string.IsNullOrEmpty( result ) )
					result = result + Res( 66338 );
				result = result + url;
			}
			return result;
		}

		/// <summary>
		/// Clears only in-memory state; the files on disk and PopularItems are left as they are.
		/// </summary>
		public void Reset()
		{
			Items.Clear();
			FlatItems.Clear();
			CurrentItem = null;
			hasPendingChanges = false;
		}

		/// <summary>
		/// Wipes out the data folder.
		/// </summary>
		public void ClearDownloadFolder()
		{
			if ( log.IsInfoEnabled )
				log.Info( Res( 66344 ) );
			// This also removes the temp, pending and popular-list files and any thumbnails saved
			// into the folder.
			FileUtils.EmptyDirectory( dataFolder, null );
			hasPendingChanges = false;
		}

		/// <summary>
		/// Appends the completed entries of the pending file to FlatItems without clearing the list
		/// first. Any parse error clears FlatItems, so a partly read file leaves nothing behind.
		/// </summary>
		public void LoadPendingItems()
		{
			if ( log.IsDebugEnabled )
				log.Debug( Res( 66386 ) );
			// A missing pending file is normal and leaves FlatItems untouched.
			if ( !File.Exists( pendingFilePath ) )
				return;

			lock ( syncRoot )
			{
				try
				{
					reader = new XmlTextReader( pendingFilePath );
					reader.DtdProcessing = DtdProcessing.Prohibit;
				}
				catch ( Exception ex )
				{
					if ( log.IsWarningEnabled )
						log.Warning( string.Format( Res( 66438 ), ex.Message ) );
				}
				try
				{
					try
					{
						// Declaration, then root, then items: each helper expects the reader to
						// sit right where the previous one stopped.
						ReadDeclaration();
						ReadRootElement( RootElementName );
						ReadItems();
					}
					catch ( XmlException ex )
					{
						if ( log.IsWarningEnabled )
							log.Warning( string.Format( Res( 66596 ), ex.Message ) );
						FlatItems.Clear();
					}
					catch ( Exception ex )
					{
						if ( log.IsWarningEnabled )
							log.Warning( string.Format( Res( 66754 ), ex.Message ) );
						FlatItems.Clear();
					}
				}
				finally
				{
					// Runs whether reading succeeded or failed, so the file handle is freed before
					// the next Load call reuses the field.
					reader.Close();
				}
			}
		}

		/// <summary>
		/// Reads the file written by SavePopularList, whose root and child elements share one name.
		/// No lock is taken, unlike the queue Load methods.
		/// </summary>
		public void LoadPopularList()
		{
			if ( log.IsDebugEnabled )
				log.Debug( Res( 66876 ) );
			if ( !File.Exists( popularListPath ) )
				return;

			try
			{
				reader = new XmlTextReader( popularListPath );
				reader.DtdProcessing = DtdProcessing.Prohibit;
			}
			catch ( Exception ex )
			{
				if ( log.IsWarningEnabled )
					log.Warning( string.Format( Res( 66928 ), ex.Message ) );
			}
			try
			{
				try
				{
					// Cleared before parsing, so a failure part-way through leaves only the
					// entries read so far.
					PopularItems.Clear();
					ReadDeclaration();
					// The root carries the same element name as each entry, matching
					// SavePopularList.
					ReadRootElement( ItemElementName );
					while ( reader.Read() )
					{
						if ( reader.NodeType == XmlNodeType.Element )
						{
							// End elements and whitespace are not elements and pass through the
							// loop; any child with another name stops the read.
							if ( reader.Name.Equals( ItemElementName ) )
								ReadPopularItem();
							else
								throw new XmlException( Res( 67086 ) + reader.Name );
						}
					}
				}
				catch ( XmlException ex )
				{
					if ( log.IsWarningEnabled )
						log.Warning( string.Format( Res( 67140 ), ex.Message ) );
					FlatItems.Clear();
				}
				catch ( Exception ex )
				{
					if ( log.IsWarningEnabled )
						log.Warning( string.Format( Res( 67298 ), ex.Message ) );
					FlatItems.Clear();
				}
			}
			finally
			{
				reader.Close();
			}
		}

		/// <summary>
		/// Reads the temp file and splits it: Ready entries go into urls, Completed ones are
		/// written to the pending file. FlatItems is then cleared again, so after a successful call
		/// the completed entries exist only on disk.
		/// </summary>
		public void LoadTempItems()
		{
			if ( log.IsDebugEnabled )
				log.Debug( Res( 67420 ) );

			lock ( syncRoot )
			{
				try
				{
					reader = new XmlTextReader( tempFilePath );
					reader.DtdProcessing = DtdProcessing.Prohibit;
				}
				catch ( Exception ex )
				{
					if ( log.IsErrorEnabled )
						log.Error( string.Format( Res( 67472 ), ex.Message ) );
				}
				try
				{
					try
					{
						// A fresh list on each call, so URLs from an earlier load are not kept.
						urls = new List<string>();
						FlatItems.Clear();
						ReadDeclaration();
						ReadRootElement( RootElementName );
						ReadItems();
						// Writes only FlatItems, because the pending branch of WriteItems skips
						// Items and the download collection.
						WriteItems( true );
						FlatItems.Clear();
					}
					catch ( XmlException ex )
					{
						if ( log.IsWarningEnabled )
							log.Warning( string.Format( Res( 67630 ), ex.Message ) );
						FlatItems.Clear();
					}
					catch
					{
						if ( log.IsWarningEnabled )
							log.Warning( Res( 67788 ) );
						FlatItems.Clear();
					}
				}
				finally
				{
					reader.Close();
				}
			}
		}

		/// <summary>
		/// The first node must be the XML declaration; WriteStartDocument in the writers puts it
		/// there.
		/// </summary>
		private void ReadDeclaration()
		{
			reader.Read();
			if ( reader.NodeType != XmlNodeType.XmlDeclaration )
				throw new XmlException( Res( 67870 ) );
		}

		private void ReadRootElement( string name )
		{
			reader.Read();
			// IsStartElement moves past whitespace to the first content node before comparing the
			// name.
			if ( !reader.IsStartElement( name ) )
				throw new XmlException( Res( 67932 ) + name );
		}

		/// <summary>
		/// Walks the children of the root until the input ends. Known elements are handed to
		/// ReadItem. Elements named like ItemElementName are passed over, as are comments and
		/// whitespace. Any other node type, such as text, stops the read with an XmlException.
		/// </summary>
		private void ReadItems()
		{
			bool rootClosed = false;
			while ( reader.Read() )
			{
				XmlNodeType nodeType = reader.NodeType;
				if ( nodeType == XmlNodeType.Element )
				{
					if ( IsKnownElement( reader.Name ) )
					{
						int type;
						// ParseInt gives 0 when the attribute is missing or not a number, so an
						// entry without a type is read as a single item.
						ParseInt( reader.GetAttribute( TypeAttributeName ), out type );
						ReadItem( type );
					}
					else if ( !reader.Name.Equals( ItemElementName ) )
					{
						throw new XmlException( Res( 68002 ) + reader.Name );
					}
				}
				else if ( nodeType != XmlNodeType.Comment )
				{
					// End tags of known elements are accepted here, because ReadItem does not
					// consume the end tag of a single item.
					switch ( nodeType )
					{
						case XmlNodeType.Whitespace:
							break;
						case XmlNodeType.EndElement:
							if ( !IsKnownElement( reader.Name ) && !reader.Name.Equals( ItemElementName ) )
							{
								// Only the root end tag sets rootClosed; any other unexpected end
								// tag throws.
								if ( !reader.Name.Equals( RootElementName ) )
									throw new XmlException( Res( 68056 ) + reader.Name );
								rootClosed = true;
							}
							break;
						default:
							throw new XmlException( Res( 68106 ) + reader.NodeType.ToString() );
					}
				}
				// Lets the window message loop run between nodes so a long file does not freeze
				// the UI.
				Application.DoEvents();
			}
			// A file that ends before the root end tag, for example a truncated one, is rejected
			// here.
			if ( !rootClosed )
				throw new XmlException( Res( 68152 ) );
		}

		private void ReadItem( int type )
		{
			// Ready entries only give back their URL, and for a playlist (type above 0) the nested
			// entries are skipped. Only Completed entries become items. Failed and Cancelled
			// entries are dropped, with their nested entries.
			DliItem.ItemState state = ParseState( reader.GetAttribute( StateAttributeName ) );
			if ( state == DliItem.ItemState.Ready )
			{
				urls.Add( reader.GetAttribute( UrlAttributeName ) );
				if ( type > 0 )
					SkipItem();
				return;
			}
			if ( state != DliItem.ItemState.Completed )
			{
				if ( type > 0 )
					SkipItem();
				return;
			}

			// Reached only for Completed entries, so reading even one completed entry marks the
			// store as changed.
			HasPendingChanges = true;
			DliItem item = new DliItem( reader.GetAttribute( UrlAttributeName ) );
			item.State = state;
			// Type 0 reads single-item attributes and type 1 reads a playlist with its children;
			// any other type value still adds an item holding only its URL and state.
			if ( type == 0 )
				ReadItemAttributes( item, false );
			else if ( type == 1 )
				ReadPlaylist( item );
			FlatItems.Add( item );
		}

		/// <summary>
		/// Missing attributes come back as null. A missing or non-numeric group id or category
		/// becomes 0 through TryParse, and the category is cast through int to the enum.
		/// </summary>
		private void ReadPopularItem()
		{
			string url = reader.GetAttribute( UrlAttributeName );
			string title = reader.GetAttribute( TitleAttributeName );
			string groupId = reader.GetAttribute( GroupIdAttributeName );
			string imageResourceName = reader.GetAttribute( ImageResourceAttributeName );
			string category = reader.GetAttribute( CategoryAttributeName );
			uint groupIdValue = 0u;
			uint.TryParse( groupId, out groupIdValue );
			uint categoryValue = 0u;
			uint.TryParse( category, out categoryValue );
			MediaFormatHelper.PopularListItem popularItem = new MediaFormatHelper.PopularListItem( url, title, groupIdValue, ( MediaFormatHelper.PopularListCategory )( int )categoryValue, imageResourceName );
			PopularItems.Add( popularItem );
		}

		/// <summary>
		/// Returns the current time when the text is empty or does not match DateFormat. Parsing
		/// uses the invariant culture, while WriteItem formats dates with the current thread
		/// culture.
		/// </summary>
		private DateTime ParseDownloadDate( string text )
		{
			if ( string.IsNullOrEmpty( text ) )
			{
				log.Debug( Res( 68250 ) );
				return DateTime.Now;
			}
			DateTime date = DateTime.Now;
			CultureInfo culture = CultureInfo.InvariantCulture;
			// These replacements change the text before ParseExact; the same text is written to
			// the log when parsing fails.
			text = text.Replace( Res( 68354 ), Res( 68360 ) );
			text = text.Replace( Res( 68366 ), Res( 68372 ) );
			text = text.Replace( Res( 68378 ), Res( 68384 ) );
			text = text.Replace( Res( 68390 ), Res( 68396 ) );
			text = text.Replace( Res( 68402 ), Res( 68408 ) );
			try
			{
				date = DateTime.ParseExact( text, DateFormat, culture );
			}
			catch ( Exception ex )
			{
				log.Debug( Res( 68414 ) + text + Res( 68476 ) + ex.ToString() );
			}
			return date;
		}

		/// <summary>
		/// Fills item from the attributes of the current element without moving the reader. Missing
		/// string attributes stay null.
		/// </summary>
		private void ReadItemAttributes( DliItem item, bool belongsToPlaylist )
		{
			string title = reader.GetAttribute( TitleAttributeName );
			string duration = reader.GetAttribute( DurationAttributeName );
			string selectedFormat = reader.GetAttribute( SelectedFormatAttributeName );
			string downloadDate = reader.GetAttribute( DownloadDateAttributeName );
			string imagePath = reader.GetAttribute( ImagePathAttributeName );
			string status = reader.GetAttribute( StatusAttributeName );
			string outputFile = reader.GetAttribute( OutputFileAttributeName );
			string lastErrorMessage = reader.GetAttribute( LastErrorMessageAttributeName );
			string estimatedSize = reader.GetAttribute( EstimatedSizeAttributeName );
			uint lastError = 0u;
			TimeSpan length = TimeSpan.FromSeconds( 0d );
			item.Title = title;
			item.EstimatedSize = estimatedSize;
			item.ImagePath = imagePath;
			try
			{
				// TryParse does not throw; on failure it leaves 0. For example, a duration of
				// "00:03:25" becomes 205 seconds, and an unreadable one becomes 0.
				uint.TryParse( reader.GetAttribute( LastErrorAttributeName ), out lastError );
				TimeSpan.TryParse( duration, out length );
			}
			catch
			{
			}
			item.Duration = ( int )length.TotalSeconds;
			item.SelectedFormat = selectedFormat;

			DliItemInfo info = new DliItemInfo();
			info.InfoDetectedSuccessfully = true;
			info.BelongsToPlaylist = belongsToPlaylist;
			info.OutputFileNameAfterDownloading = outputFile;
			info.DownloadDate = ParseDownloadDate( downloadDate );

			// Only playlist children read their own checked flag and state; a top-level item keeps
			// the state ReadItem already gave it.
			if ( belongsToPlaylist )
			{
				int isChecked;
				ParseInt( reader.GetAttribute( CheckedAttributeName ), out isChecked );
				// Only the value 1 means checked; a missing or unreadable attribute gives 0 and so
				// unchecked.
				item.Checked = isChecked == 1;
				item.State = ParseState( reader.GetAttribute( StateAttributeName ) );
			}
			item.Status = status;
			// A failed entry without a status gets the no-video text, which the next check then
			// treats as a fatal failure.
			if ( item.State == DliItem.ItemState.Failed && string.IsNullOrEmpty( item.Status ) )
				item.Status = Strings.NoVideoToDownload;
			if ( item.Status.Equals( Strings.NoVideoToDownload ) || item.Status.Equals( Strings.DownloadingError ) || item.Status.Equals( Strings.ConversionError ) )
				item.IsFailedFatally = true;
			info.LastError = lastError;
			info.LastErrorMessage = lastErrorMessage;
			// The parsed details ride along in UserData for the rest of the program.
			item.UserData = info;
		}

		/// <summary>
		/// After the playlist attributes, reads each child element as a sub-item, until the
		/// playlist end tag. Unlike top-level entries, children are kept whatever their state.
		/// </summary>
		private void ReadPlaylist( DliItem item )
		{
			DliItemInfo info = ReadPlaylistAttributes( item );
			// A self-closed playlist has no children and no end tag, so the reader is left for
			// ReadItems to continue.
			if ( reader.IsEmptyElement )
				return;

			while ( reader.Read() )
			{
				XmlNodeType nodeType = reader.NodeType;
				if ( nodeType == XmlNodeType.Element )
				{
					// Every child must be a known element name; anything else stops the whole
					// read.
					if ( !IsKnownElement( reader.Name ) )
						throw new XmlException( Res( 68492 ) + reader.Name );
					DliItem subItem = new DliItem( reader.GetAttribute( Res( 68482 ) ) );
					ReadItemAttributes( subItem, true );
					info.AddSubItem( subItem );
				}
				else if ( nodeType != XmlNodeType.Comment )
				{
					switch ( nodeType )
					{
						case XmlNodeType.Whitespace:
							break;
						case XmlNodeType.EndElement:
							// Returning here leaves the reader on the playlist end tag, so
							// ReadItems continues with the next sibling.
							if ( reader.Name == PlaylistElementName )
								return;
							if ( reader.Name != SingleItemElementName )
								throw new XmlException( Res( 68546 ) + reader.Name );
							break;
						default:
							throw new XmlException( Res( 68596 ) + reader.NodeType.ToString() );
					}
				}
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Reads the playlist element itself: it marks item as a playlist, copies counts, sizes and
		/// state, and returns the new info object so ReadPlaylist can attach sub-items to it.
		/// </summary>
		private DliItemInfo ReadPlaylistAttributes( DliItem item )
		{
			string title = reader.GetAttribute( TitleAttributeName );
			string imagePath = reader.GetAttribute( ImagePathAttributeName );
			string status = reader.GetAttribute( StatusAttributeName );
			string downloadDate = reader.GetAttribute( DownloadDateAttributeName );
			string estimatedSize = reader.GetAttribute( EstimatedSizeAttributeName );
			string duration = reader.GetAttribute( DurationAttributeName );
			int videoCount = 0;
			int checkedCount = 0;
			int defaultFormat = 0;
			string outputFile = reader.GetAttribute( OutputFileAttributeName );
			string selectedFormat = reader.GetAttribute( SelectedFormatAttributeName );
			string lastErrorMessage = reader.GetAttribute( LastErrorMessageAttributeName );
			uint lastError = 0u;
			TimeSpan length = TimeSpan.FromSeconds( 0d );
			// Each TryParse leaves 0 for a missing or non-numeric value; none of them throws.
			try
			{
				uint.TryParse( reader.GetAttribute( LastErrorAttributeName ), out lastError );
				int.TryParse( reader.GetAttribute( VideoCountAttributeName ), out videoCount );
				int.TryParse( reader.GetAttribute( CheckedCountAttributeName ), out checkedCount );
				int.TryParse( reader.GetAttribute( DefaultFormatAttributeName ), out defaultFormat );
				TimeSpan.TryParse( duration, out length );
			}
			catch ( Exception )
			{
			}
			item.Kind = DliItem.ItemKind.Playlist;
			item.Title = title;
			item.VideoCount = videoCount;
			item.CheckedVideoCount = checkedCount;
			item.Duration = ( int )length.TotalSeconds;
			item.EstimatedSize = estimatedSize;
			item.SelectedFormat = selectedFormat;
			item.ImagePath = imagePath;
			// The state is read again from the element; ReadItem has already checked that it says
			// Completed.
			item.State = ParseState( reader.GetAttribute( StateAttributeName ) );
			item.Status = status;
			if ( item.State == DliItem.ItemState.Failed && string.IsNullOrEmpty( item.Status ) )
				item.Status = Strings.NoVideoToDownload;
			if ( item.Status.Equals( Strings.NoVideoToDownload ) || item.Status.Equals( Strings.DownloadingError ) || item.Status.Equals( Strings.ConversionError ) )
				item.IsFailedFatally = true;

			DliItemInfo info = new DliItemInfo();
			info.InfoDetectedSuccessfully = true;
			info.BelongsToPlaylist = false;
			// The same output attribute fills both the output folder and the output file name of
			// the playlist info.
			info.ItemsReadyToDownload = true;
			info.OutputFolder = outputFile;
			info.OutputFileNameAfterDownloading = outputFile;
			info.LastErrorMessage = lastErrorMessage;
			info.LastError = lastError;
			info.DefaultFormatForPlaylist = defaultFormat;
			info.DownloadDate = ParseDownloadDate( downloadDate );
			item.UserData = info;
			return info;
		}

		/// <summary>
		/// Consumes the children of a skipped playlist. Only single-item child elements are
		/// allowed, and reading stops at the first end tag with a different name.
		/// </summary>
		private void SkipItem()
		{
			while ( reader.Read() )
			{
				XmlNodeType nodeType = reader.NodeType;
				if ( nodeType == XmlNodeType.Element )
				{
					if ( reader.Name != SingleItemElementName )
						throw new XmlException( Res( 68642 ) + reader.Name );
				}
				else if ( nodeType != XmlNodeType.Comment )
				{
					switch ( nodeType )
					{
						case XmlNodeType.Whitespace:
							break;
						case XmlNodeType.EndElement:
							// Child end tags are passed over; the one that ends the skip must
							// match the name fetched below, and any other name throws.
							if ( reader.Name == SingleItemElementName )
								break;
							if ( reader.Name != Res( 68708 ) )
								throw new XmlException( Res( 68728 ) + reader.Name );
							return;
						default:
							throw new XmlException( Res( 68794 ) + reader.NodeType.ToString() );
					}
				}
			}
		}

		/// <summary>
		/// Compares the text with the enum names, case-sensitively. A null, missing or unknown
		/// value falls through to Ready, so such entries are read back as URLs only.
		/// </summary>
		private DliItem.ItemState ParseState( string value )
		{
			if ( DliItem.ItemState.Ready.ToString().Equals( value ) )
				return DliItem.ItemState.Ready;
			if ( DliItem.ItemState.Completed.ToString().Equals( value ) )
				return DliItem.ItemState.Completed;
			if ( DliItem.ItemState.Failed.ToString().Equals( value ) )
				return DliItem.ItemState.Failed;
			if ( DliItem.ItemState.Cancelled.ToString().Equals( value ) )
				return DliItem.ItemState.Cancelled;
			return DliItem.ItemState.Ready;
		}

		private bool IsKnownElement( string name )
		{
			// The seven element names that count as entries; the root name and ItemElementName are
			// not in the list. The list is built again on each call and searched with a
			// case-sensitive comparison.
			string[] names = new string[]
			{
				PlaylistElementName,
				KnownElementName2,
				KnownElementName3,
				KnownElementName4,
				KnownElementName5,
				KnownElementName6,
				SingleItemElementName
			};
			List<string> list = new List<string>( names );
			return list.IndexOf( name ) != -1;
		}

		private void ParseInt( string text, out int value )
		{
			// TryParse overwrites the -1 with 0 when the text is null or not a number.
			value = -1;
			try
			{
				int.TryParse( text, out value );
			}
			catch ( Exception )
			{
				throw new XmlException( Res( 68840 ) + text );
			}
		}

		/// <summary>
		/// Writes the temp file, which covers the in-memory Items and the download queue as well as
		/// FlatItems.
		/// </summary>
		public void SaveTemp()
		{
			WriteItems( false );
		}

		public void DeletePendingFile()
		{
			try
			{
				// File.Delete does nothing for a missing file; errors such as a locked file are
				// only logged.
				File.Delete( pendingFilePath );
			}
			catch ( Exception )
			{
				if ( log.IsErrorEnabled )
					log.Error( Res( 68878 ) + pendingFilePath );
			}
		}

		/// <summary>
		/// Serializes the popular list to xml
		/// </summary>
		public void SavePopularList()
		{
			// Creates the data folder if needed, then overwrites the popular-list file with one
			// element per PopularItems entry. Errors are logged and the method returns normally.
			if ( log.IsInfoEnabled )
				log.Info( Res( 68930 ) );
			if ( !Directory.Exists( dataFolder ) )
			{
				try
				{
					Directory.CreateDirectory( dataFolder );
				}
				catch ( Exception )
				{
					if ( log.IsErrorEnabled )
						log.Error( Res( 68972 ) + dataFolder );
					return;
				}
			}

			try
			{
				using ( XmlTextWriter writer = new XmlTextWriter( popularListPath, null ) )
				{
					writer.WriteStartDocument();
					// Root and entries share one element name, which LoadPopularList expects.
					writer.WriteStartElement( ItemElementName );
					writer.WriteAttributeString( VersionAttributeName, FormatVersion );
					foreach ( MediaFormatHelper.PopularListItem popularItem in PopularItems )
					{
						writer.WriteStartElement( ItemElementName );
						writer.WriteAttributeString( UrlAttributeName, popularItem.Url );
						writer.WriteAttributeString( TitleAttributeName, popularItem.Title );
						writer.WriteAttributeString( GroupIdAttributeName, popularItem.GroupId.ToString() );
						writer.WriteAttributeString( ImageResourceAttributeName, popularItem.ImageResourceName );
						writer.WriteAttributeString( CategoryAttributeName, ( ( int )popularItem.Category ).ToString() );
						// WriteFullEndElement always writes a separate end tag, even for an
						// element with no content.
						writer.WriteFullEndElement();
					}
					writer.WriteFullEndElement();
					writer.Flush();
					writer.Close();
				}
			}
			catch ( Exception ex )
			{
				if ( log.IsErrorEnabled )
					log.Error( Res( 69004 ) + ex.Message );
			}
			if ( log.IsInfoEnabled )
				log.Info( Res( 69064 ) );
		}

		/// <summary>
		/// Serializes the items to the pending file or to the temp file.
		/// </summary>
		public void WriteItems( bool pending = false )
		{
			// With pending set, only completed FlatItems go to the pending file. Otherwise the
			// temp file gets completed FlatItems, completed Items, and then download entries
			// before CurrentItem. Folder-creation failures return early; write errors are logged.
			if ( log.IsInfoEnabled )
				log.Info( Res( 69106 ) );
			if ( !Directory.Exists( dataFolder ) )
			{
				try
				{
					Directory.CreateDirectory( dataFolder );
				}
				catch ( Exception )
				{
					if ( log.IsErrorEnabled )
						log.Error( Res( 69126 ) + dataFolder );
					return;
				}
			}

			try
			{
				// Held while the file is open so a load cannot read it part-way through a write.
				lock ( syncRoot )
				{
					using ( XmlTextWriter writer = new XmlTextWriter( pending ? pendingFilePath : tempFilePath, null ) )
					{
						writer.WriteStartDocument();
						writer.WriteStartElement( RootElementName );
						writer.WriteAttributeString( VersionAttributeName, FormatVersion );
						// WriteItem opens an element but never closes it, so each caller adds the
						// end tag only when WriteItem returned true.
						for ( int i = 0; i < FlatItems.Count; i++ )
						{
							DliItem item = FlatItems[ i ];
							if ( item.State == DliItem.ItemState.Completed && WriteItem( writer, item ) )
								writer.WriteFullEndElement();
						}
						if ( !pending )
						{
							for ( int i = 0; i < Items.Count; i++ )
							{
								DliItem item = Items[ i ];
								if ( item.State == DliItem.ItemState.Completed && WriteItem( writer, item ) )
									writer.WriteFullEndElement();
							}
							// Walks the queue backwards from the entry before CurrentItem, or from
							// the last entry when there is none. For example, with 5 entries and
							// CurrentItem at index 3, entries 2, 1 and 0 are written; if
							// CurrentItem is not in the list, IndexOf gives -1 and nothing is
							// written.
							int index = CurrentItem != null ? downloadItems.IndexOf( CurrentItem ) - 1 : downloadItems.Count - 1;
							for ( ; index >= 0; index-- )
							{
								DliItem item = downloadItems[ index ];
								// Entries already written from Items are skipped; queue entries
								// are written whatever their state.
								if ( Items.Count > 0 && Items.IndexOf( item ) >= 0 )
									continue;
								if ( WriteItem( writer, item ) )
									writer.WriteFullEndElement();
							}
						}
						// Closes the root element opened above.
						writer.WriteFullEndElement();
						writer.Flush();
						writer.Close();
					}
				}
			}
			catch ( Exception ex )
			{
				if ( log.IsErrorEnabled )
					log.Error( Res( 69158 ) + ex.Message );
			}
			if ( log.IsInfoEnabled )
				log.Info( Res( 69218 ) );
		}

		/// <summary>
		/// Writes the sub items of a playlist.
		/// </summary>
		private void WriteSubItems( XmlTextWriter writer, DliItem item )
		{
			// Writes one child element per sub-item of a playlist, inside the playlist element
			// that WriteItem left open. It does nothing without registered info or sub-items.
			DliItemInfo info;
			if ( !DownloadHelpers.SharedTables.TryGetItemInfo( item, out info ) )
				return;
			if ( !item.IsMultiItem || info.SubItems == null )
				return;

			foreach ( DliItem subItem in info.SubItems )
			{
				DliItemInfo subItemInfo;
				// A sub-item still opening is written as Cancelled with empty details and the
				// current time as its status.
				if ( subItem.State == DliItem.ItemState.Opening )
				{
					writer.WriteStartElement( SingleItemElementName );
					writer.WriteAttributeString( TypeAttributeName, Res( 69238 ) );
					writer.WriteAttributeString( StateAttributeName, DliItem.ItemState.Cancelled.ToString() );
					writer.WriteAttributeString( UrlAttributeName, subItem.Url );
					writer.WriteAttributeString( TitleAttributeName, subItem.Title );
					writer.WriteAttributeString( DurationAttributeName, string.Empty );
					writer.WriteAttributeString( SelectedFormatAttributeName, string.Empty );
					writer.WriteAttributeString( ImagePathAttributeName, string.Empty );
					writer.WriteAttributeString( StatusAttributeName, DateTime.Now.ToString( Res( 69244 ) ) );
					writer.WriteAttributeString( OutputFileAttributeName, string.Empty );
					writer.WriteEndElement();
				}
				else if ( DownloadHelpers.SharedTables.TryGetItemInfo( subItem, out subItemInfo ) )
				{
					writer.WriteStartElement( SingleItemElementName );
					writer.WriteAttributeString( StateAttributeName, subItem.State.ToString() );
					writer.WriteAttributeString( UrlAttributeName, subItem.Url );
					writer.WriteAttributeString( TitleAttributeName, subItem.Title );
					writer.WriteAttributeString( DurationAttributeName, TimeSpan.FromSeconds( subItem.Duration ).ToString() );
					writer.WriteAttributeString( SelectedFormatAttributeName, subItem.SelectedFormat );
					writer.WriteAttributeString( EstimatedSizeAttributeName, subItem.EstimatedSize );
					// The parent's thumbnail is saved under the sub-item's title, and the path is
					// then stored on the parent item. Later sub-items then find an existing file
					// and write that same path.
					if ( ( string.IsNullOrEmpty( item.ImagePath ) || !File.Exists( item.ImagePath ) ) && item.Thumbnail != null )
					{
						string fileName = string.Format( Res( 69272 ), FileUtils.MakeSafeName( subItem.Title ), Res( 69288 ) );
						string path = Path.Combine( dataFolder, fileName );
						// An index is added to the file name so an existing thumbnail is not
						// overwritten.
						if ( File.Exists( path ) )
							path = FileUtils.AppendIndexToFileName( path );
						try
						{
							item.Thumbnail.Save( path );
							writer.WriteAttributeString( ImagePathAttributeName, path );
							// If saving fails, no image attribute is written for this sub-item and
							// the parent path stays unchanged.
							item.ImagePath = path;
						}
						catch ( Exception ex )
						{
							log.Error( Res( 69300 ) + ex.ToString() );
						}
					}
					else
					{
						writer.WriteAttributeString( ImagePathAttributeName, item.ImagePath );
					}
					// One of two fixed strings is written for the checked flag; ReadItemAttributes
					// treats only the value 1 as checked.
					writer.WriteAttributeString( CheckedAttributeName, subItem.Checked ? Res( 69356 ) : Res( 69350 ) );
					writer.WriteAttributeString( StatusAttributeName, subItem.Status );
					writer.WriteAttributeString( OutputFileAttributeName, subItemInfo.OutputFileNameAfterDownloading );
					if ( subItem.State == DliItem.ItemState.Failed )
					{
						writer.WriteAttributeString( LastErrorAttributeName, subItemInfo.LastError.ToString() );
						writer.WriteAttributeString( LastErrorMessageAttributeName, subItemInfo.LastErrorMessage );
					}
					// Completed sub-items take the download date of the parent playlist, plus the
					// current UI culture name.
					if ( subItem.State == DliItem.ItemState.Completed )
					{
						writer.WriteAttributeString( DownloadDateAttributeName, info.DownloadDate.ToString( DateFormat ) );
						writer.WriteAttributeString( CultureAttributeName, Thread.CurrentThread.CurrentUICulture.Name );
					}
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Starts the element of an item and writes its attributes. Returns false if nothing was written.
		/// </summary>
		private bool WriteItem( XmlTextWriter writer, DliItem item )
		{
			// An entry still opening is saved as Ready with empty details, so a later
			// LoadTempItems returns only its URL.
			if ( item.State == DliItem.ItemState.Opening )
			{
				writer.WriteStartElement( SingleItemElementName );
				writer.WriteAttributeString( TypeAttributeName, Res( 69362 ) );
				writer.WriteAttributeString( StateAttributeName, DliItem.ItemState.Ready.ToString() );
				writer.WriteAttributeString( UrlAttributeName, item.Url );
				writer.WriteAttributeString( TitleAttributeName, item.Title );
				writer.WriteAttributeString( DurationAttributeName, TimeSpan.FromSeconds( item.Duration ).ToString() );
				writer.WriteAttributeString( SelectedFormatAttributeName, item.SelectedFormat );
				writer.WriteAttributeString( ImagePathAttributeName, string.Empty );
				writer.WriteAttributeString( StatusAttributeName, string.Empty );
				writer.WriteAttributeString( OutputFileAttributeName, string.Empty );
				// The element stays open; the caller writes the end tag.
				return true;
			}

			DliItemInfo info;
			// Entries without registered info write nothing, and the caller then adds no end tag.
			if ( !DownloadHelpers.SharedTables.TryGetItemInfo( item, out info ) )
				return false;

			// The element name and type value depend on IsMultiItem.
			writer.WriteStartElement( item.IsMultiItem ? PlaylistElementName : SingleItemElementName );
			writer.WriteAttributeString( TypeAttributeName, item.IsMultiItem ? Res( 69374 ) : Res( 69368 ) );
			writer.WriteAttributeString( StateAttributeName, item.State.ToString() );
			writer.WriteAttributeString( UrlAttributeName, item.Url );
			writer.WriteAttributeString( TitleAttributeName, item.Title );
			writer.WriteAttributeString( EstimatedSizeAttributeName, item.EstimatedSize );
			if ( item.IsMultiItem )
			{
				writer.WriteAttributeString( VideoCountAttributeName, item.VideoCount.ToString() );
				// When the checked sub-item list exists, its count is written; otherwise the
				// stored count is.
				writer.WriteAttributeString( CheckedCountAttributeName, info.CheckedSubItems != null ? info.CheckedSubItems.Count.ToString() : item.CheckedVideoCount.ToString() );
				writer.WriteAttributeString( DurationAttributeName, TimeSpan.FromSeconds( item.Duration ).ToString() );
				writer.WriteAttributeString( DefaultFormatAttributeName, info.DefaultFormatForPlaylist.ToString() );
			}
			else
			{
				writer.WriteAttributeString( DurationAttributeName, TimeSpan.FromSeconds( item.Duration ).ToString() );
				writer.WriteAttributeString( SelectedFormatAttributeName, item.SelectedFormat );
			}

			// An existing image file is reused. Without a thumbnail, the current path is written
			// even if it is empty or points to no file.
			if ( !string.IsNullOrEmpty( item.ImagePath ) && File.Exists( item.ImagePath ) || item.Thumbnail == null )
			{
				writer.WriteAttributeString( ImagePathAttributeName, item.ImagePath );
			}
			else
			{
				// Otherwise the thumbnail is saved in the data folder under a safe form of the
				// title, and its path is kept on the item so the next save reuses the file.
				string fileName = string.Format( Res( 69380 ), FileUtils.MakeSafeName( item.Title ), Res( 69396 ) );
				string path = Path.Combine( dataFolder, fileName );
				if ( File.Exists( path ) )
					path = FileUtils.AppendIndexToFileName( path );
				try
				{
					item.Thumbnail.Save( path );
					writer.WriteAttributeString( ImagePathAttributeName, path );
					item.ImagePath = path;
				}
				catch ( Exception ex )
				{
					log.Error( Res( 69408 ) + ex.ToString() );
				}
			}

			writer.WriteAttributeString( StatusAttributeName, item.Status );
			writer.WriteAttributeString( OutputFileAttributeName, info.OutputFileNameAfterDownloading );
			if ( item.State == DliItem.ItemState.Failed )
			{
				writer.WriteAttributeString( LastErrorAttributeName, info.LastError.ToString() );
				writer.WriteAttributeString( LastErrorMessageAttributeName, info.LastErrorMessage );
			}
			// Completed entries record the download date in DateFormat and the UI culture active
			// when writing.
			if ( item.State == DliItem.ItemState.Completed )
			{
				writer.WriteAttributeString( DownloadDateAttributeName, info.DownloadDate.ToString( DateFormat ) );
				writer.WriteAttributeString( CultureAttributeName, Thread.CurrentThread.CurrentUICulture.Name );
			}
			// Sub-items are written while the playlist element is still open, so they end up
			// nested inside it.
			if ( item.IsMultiItem )
				WriteSubItems( writer, item );
			// Returns true so the caller knows to write the end tag.
			return true;
		}
	}
}

/*
 * Reads and writes download-list entries and a popular-video list as XML files in a data folder
 * under a base path. The constructor builds the file paths and, when a file is missing, moves an
 * older data folder into place. Every load method opens one shared XmlReader field, and private
 * helpers then advance it in a fixed order: declaration, root start tag, then items. Completed
 * entries collect in ItemsSnapshot, and URLs of Ready entries collect in itemNames. SaveItems
 * writes ItemsSnapshot, then completed Items, then view items before the selection, passing each
 * through WriteItem; a lock on syncRoot serializes list loading and saving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Windows.Forms;
using System.Threading;

using AlnoZa.AppFx;
using AlnoZa.Utils;
using AlnoZa.Controls;
using AlnoZa.YouTubeResources;
using App.Native;
using DownloadHelpers;

namespace DownloadListStorage
{
	/// <summary>
	/// Stores the download list and the list of popular videos in XML files.
	/// </summary>
	internal partial class DownloadListStore
	{
		/// <summary>
		/// XML element and attribute names, typed as object and filled once by the static
		/// constructor; every use casts them back to string, so each resource must resolve to a
		/// string.
		/// </summary>
		public static readonly object RootElement;
		public static readonly object VersionAttribute;

		public static readonly object PopularListElement;
		public static readonly object ItemElement;

		public static readonly object PlaylistElement;
		public static readonly object UrlElement;

		public static readonly object IdElement;
		public static readonly object NameElement;
		public static readonly object StatusElement;
		public static readonly object TypeElement;
		public static readonly object ThumbnailElement;

		public static readonly object VideoCountAttribute;
		public static readonly object CheckedCountAttribute;
		public static readonly object EstimatedSizeAttribute;
		public static readonly object DefaultFormatAttribute;

		public static readonly object KindAttribute;
		public static readonly object StateAttribute;
		public static readonly object StatusAttribute;
		public static readonly object UrlAttribute;
		public static readonly object TitleAttribute;
		public static readonly object DurationAttribute;
		public static readonly object SelectedFormatAttribute;
		public static readonly object ImagePathAttribute;

		public static readonly object OutputFileNameAttribute;
		public static readonly object CheckedAttribute;
		public static readonly object LastErrorAttribute;
		public static readonly object LastErrorMessageAttribute;

		public static readonly object DownloadDateAttribute;
		public static readonly object TimestampAttribute;

		public static readonly object GroupIdAttribute;
		public static readonly object ImageResourceAttribute;
		public static readonly object CategoryAttribute;

		// list of playlist items
		public List<DliItem> Items;
		/// <summary>
		/// Completed items parsed from a list or backup file; SaveItems writes these first, ahead
		/// of Items and the view items.
		/// </summary>
		public List<DliItem> ItemsSnapshot;

		// list of the popular videos
		public List<MediaFormatHelper.PopularListItem> PopularItems;

		/// <summary>
		/// Explicit dirty flag; NeedsSave also reports true whenever Items is non-empty, whatever
		/// this flag holds.
		/// </summary>
		private bool needsSave;

		// save/load logger
		static private ILogWriter log = null;

		/// <summary>
		/// DataFolderName names the data folder and is also the stem of the list and backup file
		/// names.
		/// </summary>
		private static readonly string DataFolderName;
		private static readonly string PopularListPrefix;
		private static readonly string FileVersion;

		/// <summary>
		/// Absolute paths fixed by the constructor; every later read, write and delete uses them.
		/// </summary>
		private string downloadFolder;
		private string listFilePath;
		private string popularListFilePath;
		private string backupFilePath;

		//
		// loading\storing
		//
		private XmlReader reader;
		/// <summary>
		/// Null until LoadPlaylistNames runs, which makes that call a precondition for GetItemNames
		/// and JoinItemNames.
		/// </summary>
		private List<string> itemNames;
		/// <summary>
		/// Collection supplied by the view; SaveItems walks it backwards and uses SelectedItem as
		/// the cutoff.
		/// </summary>
		private Dl2View.DliItemCollection viewItems;

		// date formatting
		private static string dateFormat;

		/// <summary>
		/// Lock object shared by LoadItemsFromBackup, LoadPlaylistNames and SaveItems. Monitor
		/// locks are reentrant, so SaveItems can run inside LoadPlaylistNames.
		/// </summary>
		private object syncRoot;
		/// <summary>
		/// Cutoff for SaveItems: only view items before this one are written.
		/// </summary>
		private DliItem selectedItem;


		/// <summary>
		/// Resolves all names once, before any instance exists; an exception from a lookup here
		/// makes the whole type fail to initialize.
		/// </summary>
		static DownloadListStore()
		{
			RootElement = NativeInterop.GetResourceString(74518);
			VersionAttribute = NativeInterop.GetResourceString(74536);
			PopularListElement = NativeInterop.GetResourceString(74554);
			ItemElement = NativeInterop.GetResourceString(74580);
			PlaylistElement = NativeInterop.GetResourceString(74594);
			UrlElement = NativeInterop.GetResourceString(74614);
			IdElement = NativeInterop.GetResourceString(74640);
			NameElement = NativeInterop.GetResourceString(74670);
			StatusElement = NativeInterop.GetResourceString(74696);
			TypeElement = NativeInterop.GetResourceString(74712);
			ThumbnailElement = NativeInterop.GetResourceString(74734);
			VideoCountAttribute = NativeInterop.GetResourceString(74750);
			CheckedCountAttribute = NativeInterop.GetResourceString(74788);
			EstimatedSizeAttribute = NativeInterop.GetResourceString(74828);
			DefaultFormatAttribute = NativeInterop.GetResourceString(74858);
			KindAttribute = NativeInterop.GetResourceString(74914);
			StateAttribute = NativeInterop.GetResourceString(74926);
			StatusAttribute = NativeInterop.GetResourceString(74940);
			UrlAttribute = NativeInterop.GetResourceString(74956);
			TitleAttribute = NativeInterop.GetResourceString(74966);
			DurationAttribute = NativeInterop.GetResourceString(74980);
			SelectedFormatAttribute = NativeInterop.GetResourceString(75000);
			ImagePathAttribute = NativeInterop.GetResourceString(75016);
			OutputFileNameAttribute = NativeInterop.GetResourceString(75038);
			CheckedAttribute = NativeInterop.GetResourceString(75062);
			LastErrorAttribute = NativeInterop.GetResourceString(75080);
			LastErrorMessageAttribute = NativeInterop.GetResourceString(75102);
			DownloadDateAttribute = NativeInterop.GetResourceString(75130);
			TimestampAttribute = NativeInterop.GetResourceString(75158);
			GroupIdAttribute = NativeInterop.GetResourceString(75190);
			ImageResourceAttribute = NativeInterop.GetResourceString(75208);
			CategoryAttribute = NativeInterop.GetResourceString(75240);
			DataFolderName = NativeInterop.GetResourceString(75282);
			PopularListPrefix = NativeInterop.GetResourceString(75300);
			FileVersion = NativeInterop.GetResourceString(75318);
			dateFormat = NativeInterop.GetResourceString(75328);
		}


		public DliItem SelectedItem
		{
			get
			{
				return selectedItem;
			}
			set
			{
				selectedItem = value;
			}
		}


		/// <summary>
		/// The setter only changes the flag, so setting false still reads true while Items holds
		/// any entry; ClearItems empties Items first so that the value really drops to false.
		/// </summary>
		public bool NeedsSave
		{
			get
			{
				return needsSave || Items != null && Items.Count > 0;
			}
			set
			{
				needsSave = value;
			}
		}


		/// <summary>
		/// Returns true at the first Completed entry in Items. Otherwise it falls back to the raw
		/// flag, not the NeedsSave property, so a non-empty Items list with no completed entry
		/// yields whatever the flag holds.
		/// </summary>
		public bool HasCompletedItem()
		{
			if (Items != null && Items.Count > 0)
			{
				foreach (DliItem item in Items)
				{
					if (DliItem.ItemState.Completed == item.State)
					{
						return true;
					}
				}
			}

			return needsSave;
		}


		public void SetNeedsSaveFlag(bool value)
		{
			needsSave = value;
		}


		/// <summary>
		/// Builds the folder and the three file paths from basePath, then migrates older data. If a
		/// list file is absent, it looks for a folder under the app-data location, in a subfolder
		/// named after the last segment of basePath, and moves that whole folder to downloadFolder.
		/// </summary>
		public DownloadListStore(Dl2View.DliItemCollection items, string basePath)
		{
			Items = new List<DliItem>();
			ItemsSnapshot = new List<DliItem>();
			PopularItems = new List<MediaFormatHelper.PopularListItem>();
			syncRoot = new object();

			// The logger is static, so the first instance creates it and later instances share it.
			if (log == null)
			{
				log = Logger.GetLogger(typeof(DownloadListStore).Name);
			}

			viewItems = items;
			downloadFolder = Path.Combine(basePath, DataFolderName);
			listFilePath = Path.Combine(downloadFolder, DataFolderName + NativeInterop.GetResourceString(70974));
			popularListFilePath = Path.Combine(downloadFolder, PopularListPrefix + NativeInterop.GetResourceString(70986));
			backupFilePath = Path.Combine(downloadFolder, DataFolderName + NativeInterop.GetResourceString(70998));

			// Migration runs only when the current list file is missing. The old folder moves only
			// if it actually holds a list file.
			if (!File.Exists(listFilePath))
			{
				try
				{
					string str = FileUtils.GetBrareniaPath(FileUtils.BrareniaFolderType.AppData, NativeInterop.GetResourceString(71018)) + NativeInterop.GetResourceString(71034);
					string path;
					// Trailing characters are trimmed so that Path.GetFileName sees the real last
					// segment of basePath rather than what follows the trimmed characters.
					if (basePath.EndsWith(NativeInterop.GetResourceString(71040)))
					{
						path = basePath.TrimEnd(NativeInterop.GetResourceString(71046).ToCharArray());
					}
					else
					{
						path = basePath;
					}
					string str1 = Path.GetFileName(path);
					string oldFolder = Path.Combine(Path.Combine(str, str1), DataFolderName);
					string oldListFile = Path.Combine(oldFolder, DataFolderName + NativeInterop.GetResourceString(71052));
					// move the list left in the old folder
					if (File.Exists(oldListFile))
					{
						// Directory.Move throws when the destination already exists, so this
						// succeeds only while downloadFolder is absent; any failure is logged and
						// the constructor carries on.
						Directory.Move(oldFolder, downloadFolder);
					}
				}
				catch (Exception exception)
				{
					log.Error(NativeInterop.GetResourceString(71064) + exception.Message);
				}
			}

			// Same migration for the popular list. If the first block already moved the old
			// folder, the old file no longer exists and nothing happens here.
			if (!File.Exists(popularListFilePath))
			{
				try
				{
					string str2 = FileUtils.GetBrareniaPath(FileUtils.BrareniaFolderType.AppData, NativeInterop.GetResourceString(71140)) + NativeInterop.GetResourceString(71156);
					string trimEnd;
					if (basePath.EndsWith(NativeInterop.GetResourceString(71162)))
					{
						trimEnd = basePath.TrimEnd(NativeInterop.GetResourceString(71168).ToCharArray());
					}
					else
					{
						trimEnd = basePath;
					}
					string str4 = Path.GetFileName(trimEnd);
					string oldFolder = Path.Combine(Path.Combine(str2, str4), DataFolderName);
					string oldPopularFile = Path.Combine(oldFolder, PopularListPrefix + NativeInterop.GetResourceString(71174));
					// move the popular list left in the old folder
					if (File.Exists(oldPopularFile))
					{
						Directory.Move(oldFolder, downloadFolder);
					}
				}
				catch (Exception exception1)
				{
					log.Error(NativeInterop.GetResourceString(71186) + exception1.Message);
				}
			}
		}


		public string GetPlaylistPath()
		{
			return popularListFilePath;
		}


		/// <summary>
		/// Read-only view over itemNames; it throws if LoadPlaylistNames has not yet created the
		/// list.
		/// </summary>
		public IList<string> GetItemNames()
		{
			return itemNames.AsReadOnly();
		}


		/// <summary>
		/// Joins names with a resource separator, added only once the running string is non-empty.
		/// Names ["a","b"] give "a", then "a"+sep+"b". An empty first name adds no separator before
		/// the second, and an empty list returns null.
		/// </summary>
		public string JoinItemNames()
		{
			string str = null;
			foreach (string item in itemNames)
			{
				if (!string.IsNullOrEmpty(str))
				{
					str = str + NativeInterop.GetResourceString(71262);
				}
				str = str + item;
			}
			return str;
		}


		/// <summary>
		/// Clears both lists, the selection and the flag, so NeedsSave reads false afterwards.
		/// </summary>
		public void ClearItems()
		{
			Items.Clear();
			ItemsSnapshot.Clear();
			SelectedItem = null;
			needsSave = false;
		}


		/// <summary>
		/// Deletes the folder's contents, including list files and saved thumbnails, but leaves the
		/// in-memory lists untouched.
		/// </summary>
		public void ClearDownloadFolder()
		{
			if (log.IsInfoEnabled)
			{
				log.Info(NativeInterop.GetResourceString(71268));
			}
			FileUtils.EmptyDirectory(downloadFolder, null);
			needsSave = false;
		}


		/// <summary>
		/// Appends completed entries from the backup file to ItemsSnapshot without clearing it
		/// first. A missing backup file is a silent no-op.
		/// </summary>
		public void LoadItemsFromBackup()
		{
			if (log.IsDebugEnabled)
			{
				log.Debug(NativeInterop.GetResourceString(71310));
			}

			if (!File.Exists(backupFilePath))
			{
				return;
			}

			lock (syncRoot)
			{
				try
				{
					reader = new XmlTextReader(backupFilePath) { XmlResolver = null };
				}
				catch (Exception exception)
				{
					if (log.IsWarningEnabled)
					{
						log.Warning(string.Format(NativeInterop.GetResourceString(71362), exception.Message));
					}
				}

				try
				{
					// Any failure in this parse drops all of ItemsSnapshot, so a partly read
					// backup never survives.
					ReadXmlDeclaration();
					ReadStartElement((string)RootElement);
					ReadItems();
				}
				catch (XmlException xmlException)
				{
					if (log.IsWarningEnabled)
					{
						log.Warning(string.Format(NativeInterop.GetResourceString(71520), xmlException.Message));
					}
					ItemsSnapshot.Clear();
				}
				catch (Exception exception1)
				{
					if (log.IsWarningEnabled)
					{
						log.Warning(string.Format(NativeInterop.GetResourceString(71678), exception1.Message));
					}
					ItemsSnapshot.Clear();
				}
				finally
				{
					// Runs on success or failure, so the file handle is released before the lock
					// is let go.
					reader.Close();
				}
			}
		}


		/// <summary>
		/// Replaces PopularItems with the file's entries, without taking syncRoot. The root and
		/// each entry share one element name: ReadStartElement consumes the root, so every later
		/// start tag with that name is an entry.
		/// </summary>
		public void LoadPopularList()
		{
			if (log.IsDebugEnabled)
			{
				log.Debug(NativeInterop.GetResourceString(71800));
			}

			if (!File.Exists(popularListFilePath))
			{
				return;
			}

			try
			{
				reader = new XmlTextReader(popularListFilePath) { XmlResolver = null };
			}
			catch (Exception exception)
			{
				if (log.IsWarningEnabled)
				{
					log.Warning(string.Format(NativeInterop.GetResourceString(71852), exception.Message));
				}
			}

			try
			{
				// Cleared before parsing, so entries read before a failure remain in PopularItems.
				PopularItems.Clear();

				ReadXmlDeclaration();
				ReadStartElement((string)PopularListElement);

				while (reader.Read())
				{
					XmlNodeType value = reader.NodeType;
					if (value == XmlNodeType.Element)
					{
						// End tags, whitespace and other non-element nodes are passed over; any
						// start tag with a different name aborts the load.
						if (reader.Name.Equals((string)PopularListElement))
						{
							ReadPopularItem();
						}
						else
						{
							throw new XmlException(NativeInterop.GetResourceString(72010) + reader.Name);
						}
					}
				}
			}
			catch (XmlException xmlException)
			{
				if (log.IsWarningEnabled)
				{
					log.Warning(string.Format(NativeInterop.GetResourceString(72064), xmlException.Message));
				}
				ItemsSnapshot.Clear();
			}
			catch (Exception exception1)
			{
				if (log.IsWarningEnabled)
				{
					log.Warning(string.Format(NativeInterop.GetResourceString(72222), exception1.Message));
				}
				ItemsSnapshot.Clear();
			}
			finally
			{
				reader.Close();
			}
		}


		/// <summary>
		/// Parses the main list file. URLs of Ready entries go to itemNames and completed entries
		/// go to ItemsSnapshot. The completed entries are then copied to the backup file, and
		/// ItemsSnapshot is emptied again.
		/// </summary>
		public void LoadPlaylistNames()
		{
			if (log.IsDebugEnabled)
			{
				log.Debug(NativeInterop.GetResourceString(72344));
			}

			lock (syncRoot)
			{
				try
				{
					reader = new XmlTextReader(listFilePath) { XmlResolver = null };
				}
				catch (Exception exception)
				{
					if (log.IsErrorEnabled)
					{
						log.Error(string.Format(NativeInterop.GetResourceString(72396), exception.Message));
					}
				}

				try
				{
					// A new list each call, so names from an earlier load are discarded.
					itemNames = new List<string>();
					ItemsSnapshot.Clear();

					ReadXmlDeclaration();
					ReadStartElement((string)RootElement);
					ReadItems();
					// Writes only ItemsSnapshot, which holds just completed entries, into the
					// backup file. If parsing throws earlier, the backup is not rewritten.
					SaveItems(true);

					ItemsSnapshot.Clear();
				}
				catch (XmlException xmlException)
				{
					if (log.IsWarningEnabled)
					{
						log.Warning(string.Format(NativeInterop.GetResourceString(72554), xmlException.Message));
					}
					ItemsSnapshot.Clear();
				}
				catch
				{
					if (log.IsWarningEnabled)
					{
						log.Warning(NativeInterop.GetResourceString(72712));
					}
					ItemsSnapshot.Clear();
				}
				finally
				{
					reader.Close();
				}
			}
		}


		/// <summary>
		/// The very first node must be the XML declaration, or the load aborts with XmlException.
		/// </summary>
		private void ReadXmlDeclaration()
		{
			reader.Read();
			if (reader.NodeType != XmlNodeType.XmlDeclaration)
			{
				throw new XmlException(NativeInterop.GetResourceString(72794));
			}
		}


		/// <summary>
		/// IsStartElement moves to content first, so whitespace or comments between the declaration
		/// and the root are tolerated.
		/// </summary>
		private void ReadStartElement(string name)
		{
			reader.Read();
			if (!reader.IsStartElement(name))
			{
				throw new XmlException(NativeInterop.GetResourceString(72856) + name);
			}
		}


		/// <summary>
		/// Consumes the rest of the document after the root start tag. Known elements are
		/// dispatched by their kind, popular-list tags are ignored, and comments and whitespace are
		/// skipped. Any other node type throws. The root end tag must appear somewhere, or the
		/// whole read fails after reaching end of file.
		/// </summary>
		private void ReadItems()
		{
			bool rootClosed = false;

			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;
				if (nodeType == XmlNodeType.Element)
				{
					if (IsKnownElement(reader.Name))
					{
						int kind;
						// A missing or non-numeric kind parses as 0 and is treated as a single
						// item.
						ParseInt(reader.GetAttribute((string)KindAttribute), out kind);
						ReadItem(kind);
					}
					else if (!reader.Name.Equals((string)PopularListElement))
					{
						throw new XmlException(NativeInterop.GetResourceString(72926) + reader.Name);
					}
				}
				else if (nodeType != XmlNodeType.Comment)
				{
					switch (nodeType)
					{
						case XmlNodeType.Whitespace:
							break;
						case XmlNodeType.EndElement:
							// End tags of known or popular elements are ignored. Only the root end
							// tag is accepted among the others.
							if (!IsKnownElement(reader.Name) && !reader.Name.Equals((string)PopularListElement))
							{
								if (!reader.Name.Equals((string)RootElement))
								{
									throw new XmlException(NativeInterop.GetResourceString(72980) + reader.Name);
								}
								rootClosed = true;
							}
							break;
						default:
							throw new XmlException(NativeInterop.GetResourceString(73030) + reader.NodeType.ToString());
					}
				}

				// Pumps UI messages on every node to keep the window responsive, which also lets
				// UI events run in the middle of a load.
				Application.DoEvents();
			}

			if (!rootClosed)
			{
				throw new XmlException(NativeInterop.GetResourceString(73076));
			}
		}


		/// <summary>
		/// Ready entries only record their URL. Completed entries become DliItem objects added to
		/// ItemsSnapshot. Entries in any other state are dropped.
		/// </summary>
		private void ReadItem(int kind)
		{
			DliItem.ItemState state = ParseState(reader.GetAttribute((string)StateAttribute));

			if (DliItem.ItemState.Ready == state)
			{
				itemNames.Add(reader.GetAttribute((string)UrlAttribute));
				// A Ready playlist (kind above 0) has nested content, so SkipItem consumes it;
				// otherwise ReadItems would see the children as top-level entries.
				if (kind > 0)
				{
					SkipItem();
				}
				return;
			}

			if (DliItem.ItemState.Completed != state)
			{
				return;
			}

			// Marks the store dirty, so a loaded completed entry counts as unsaved data.
			NeedsSave = true;
			DliItem item = new DliItem(reader.GetAttribute((string)UrlAttribute));
			item.State = state;

			// Kind 0 reads single-video attributes and kind 1 reads a playlist with its children;
			// any other kind keeps only the URL and state.
			if (kind == 0)
			{
				ReadItemAttributes(item, false);
			}
			else if (kind == 1)
			{
				ReadPlaylist(item);
			}

			ItemsSnapshot.Add(item);
		}


		/// <summary>
		/// Builds one popular entry from the current element's attributes; the reader is not moved.
		/// </summary>
		private void ReadPopularItem()
		{
			string url = reader.GetAttribute((string)UrlAttribute);
			string title = reader.GetAttribute((string)TitleAttribute);

			// Entries whose lower-cased title contains the resource marker are skipped entirely.
			if (title.ToLower().Contains(NativeInterop.GetResourceString(73174)))
			{
				return;
			}

			string groupId = reader.GetAttribute((string)GroupIdAttribute);
			string imageResource = reader.GetAttribute((string)ImageResourceAttribute);
			string category = reader.GetAttribute((string)CategoryAttribute);

			// uint.TryParse sets the value to 0 on failure, so a missing group or category becomes
			// 0.
			uint groupIdValue = 0u;
			uint.TryParse(groupId, out groupIdValue);
			uint categoryValue = 0u;
			uint.TryParse(category, out categoryValue);

			// The category goes from uint to int unchecked. SavePopularList writes it as an int,
			// so a negative category such as -1 fails uint parsing on reload and becomes 0.
			MediaFormatHelper.PopularListItem popularListItem = new MediaFormatHelper.PopularListItem(url, title, groupIdValue, (MediaFormatHelper.PopularListCategory)(int)categoryValue, imageResource);
			PopularItems.Add(popularListItem);
		}


		/// <summary>
		/// Returns DateTime.Now for an empty string or an unparseable one, so a later save writes
		/// the current time in place of a lost date.
		/// </summary>
		private DateTime ParseDate(string e)
		{
			if (string.IsNullOrEmpty(e))
			{
				log.Debug(NativeInterop.GetResourceString(73196));
				return DateTime.Now;
			}

			DateTime result = DateTime.Now;
			CultureInfo culture = CultureInfo.InvariantCulture;

			// Five resource replacements are applied to the raw text before exact parsing against
			// dateFormat.
			e = e.Replace(NativeInterop.GetResourceString(73300), NativeInterop.GetResourceString(73306));
			e = e.Replace(NativeInterop.GetResourceString(73312), NativeInterop.GetResourceString(73318));
			e = e.Replace(NativeInterop.GetResourceString(73324), NativeInterop.GetResourceString(73330));
			e = e.Replace(NativeInterop.GetResourceString(73336), NativeInterop.GetResourceString(73342));
			e = e.Replace(NativeInterop.GetResourceString(73348), NativeInterop.GetResourceString(73354));

			try
			{
				// Parsed with the invariant culture against the same dateFormat that WriteItem
				// uses when it formats DownloadDate.
				result = DateTime.ParseExact(e, dateFormat, culture);
			}
			catch (Exception exception)
			{
				log.Debug(NativeInterop.GetResourceString(73360) + e + NativeInterop.GetResourceString(73422) + exception.ToString());
			}

			return result;
		}


		/// <summary>
		/// Copies the current element's attributes into the item and a fresh DliItemInfo. For
		/// sub-items it also reads the checked flag and state; top-level items keep the state their
		/// caller set.
		/// </summary>
		private void ReadItemAttributes(DliItem e, bool isSubItem)
		{
			string title = reader.GetAttribute((string)TitleAttribute);
			string duration = reader.GetAttribute((string)DurationAttribute);
			string selectedFormat = reader.GetAttribute((string)SelectedFormatAttribute);
			string downloadDate = reader.GetAttribute((string)DownloadDateAttribute);
			string imagePath = reader.GetAttribute((string)ImagePathAttribute);
			string status = reader.GetAttribute((string)StatusAttribute);
			string outputFileName = reader.GetAttribute((string)OutputFileNameAttribute);
			string lastErrorMessage = reader.GetAttribute((string)LastErrorMessageAttribute);
			string estimatedSize = reader.GetAttribute((string)EstimatedSizeAttribute);
			uint lastError = 0u;
			TimeSpan timeSpan = TimeSpan.FromSeconds(0d);

			e.Title = title;
			e.EstimatedSize = estimatedSize;
			e.ImagePath = imagePath;

			try
			{
				uint.TryParse(reader.GetAttribute((string)LastErrorAttribute), out lastError);
				TimeSpan.TryParse(duration, out timeSpan);
			}
			catch
			{
			}

			// Fractional seconds are truncated. A duration of "00:03:25.700" gives 205.7 seconds,
			// stored as 205, and an unparseable duration gives 0.
			e.Duration = (int)timeSpan.TotalSeconds;
			e.SelectedFormat = selectedFormat;

			DliItemInfo userData = new DliItemInfo();
			userData.InfoDetectedSuccessfully = true;
			userData.BelongsToPlaylist = isSubItem;
			userData.OutputFileNameAfterDownloading = outputFileName;
			userData.DownloadDate = ParseDate(downloadDate);

			if (isSubItem)
			{
				int isChecked;
				ParseInt(reader.GetAttribute((string)CheckedAttribute), out isChecked);
				// Only the value 1 means checked; 0, a missing attribute or any other number
				// leaves the item unchecked.
				e.Checked = (isChecked == 1);
				e.State = ParseState(reader.GetAttribute((string)StateAttribute));
			}

			e.Status = status;

			// The fallback status must be set before the fatal check below, so a Failed item with
			// no status ends up marked fatal.
			if (DliItem.ItemState.Failed == e.State && string.IsNullOrEmpty(e.Status))
			{
				e.Status = (string)Strings.NoVideoToDownload;
			}

			// Items whose status equals one of these three strings are flagged as failed fatally.
			if (e.Status.Equals((string)Strings.NoVideoToDownload)
				|| e.Status.Equals((string)Strings.DownloadingError)
				|| e.Status.Equals((string)Strings.ConversionError))
			{
				e.IsFailedFatally = true;
			}

			userData.LastError = lastError;
			userData.LastErrorMessage = lastErrorMessage;
			e.UserData = (object)userData;
		}


		/// <summary>
		/// Reads the playlist's own attributes, then its children, each as a sub-item. Reading
		/// stops at the playlist end tag, and any unknown start or end tag throws.
		/// </summary>
		private void ReadPlaylist(DliItem e)
		{
			DliItemInfo playlistInfo = ReadPlaylistInfo(e);

			// GetAttribute does not move the reader, so it still sits on the playlist tag; a
			// self-closing tag has no children and no end tag to wait for.
			if (reader.IsEmptyElement)
			{
				return;
			}

			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;
				if (nodeType == XmlNodeType.Element)
				{
					if (!IsKnownElement(reader.Name))
					{
						throw new XmlException(NativeInterop.GetResourceString(73438) + reader.Name);
					}

					// The sub-item URL comes from a resource-named attribute, not from
					// UrlAttribute.
					DliItem subItem = new DliItem(reader.GetAttribute(NativeInterop.GetResourceString(73428)));
					ReadItemAttributes(subItem, true);
					playlistInfo.AddSubItem(subItem);
				}
				else if (nodeType != XmlNodeType.Comment)
				{
					switch (nodeType)
					{
						case XmlNodeType.Whitespace:
							break;
						case XmlNodeType.EndElement:
							// Item end tags are passed over; the playlist end tag ends this method
							// and returns control to ReadItems.
							if (reader.Name == (string)PlaylistElement)
							{
								return;
							}
							if (reader.Name != (string)ItemElement)
							{
								throw new XmlException(NativeInterop.GetResourceString(73492) + reader.Name);
							}
							break;
						default:
							throw new XmlException(NativeInterop.GetResourceString(73542) + reader.NodeType.ToString());
					}
				}

				Application.DoEvents();
			}
		}


		/// <summary>
		/// Fills the item with playlist attributes and returns its new DliItemInfo, so ReadPlaylist
		/// can attach sub-items to it. Numeric attributes that fail to parse become 0.
		/// </summary>
		private DliItemInfo ReadPlaylistInfo(DliItem e)
		{
			string title = reader.GetAttribute((string)TitleAttribute);
			string imagePath = reader.GetAttribute((string)ImagePathAttribute);
			string status = reader.GetAttribute((string)StatusAttribute);
			string downloadDate = reader.GetAttribute((string)DownloadDateAttribute);
			string estimatedSize = reader.GetAttribute((string)EstimatedSizeAttribute);
			string duration = reader.GetAttribute((string)DurationAttribute);
			int videoCount = 0;
			int checkedCount = 0;
			int defaultFormat = 0;
			string outputFileName = reader.GetAttribute((string)OutputFileNameAttribute);
			string selectedFormat = reader.GetAttribute((string)SelectedFormatAttribute);
			string lastErrorMessage = reader.GetAttribute((string)LastErrorMessageAttribute);
			uint lastError = 0u;
			TimeSpan timeSpan = TimeSpan.FromSeconds(0d);

			try
			{
				uint.TryParse(reader.GetAttribute((string)LastErrorAttribute), out lastError);
				int.TryParse(reader.GetAttribute((string)VideoCountAttribute), out videoCount);
				int.TryParse(reader.GetAttribute((string)CheckedCountAttribute), out checkedCount);
				int.TryParse(reader.GetAttribute((string)DefaultFormatAttribute), out defaultFormat);
				TimeSpan.TryParse(duration, out timeSpan);
			}
			catch (Exception)
			{
			}

			e.Kind = DliItem.ItemKind.Playlist;
			e.Title = title;
			e.VideoCount = videoCount;
			e.CheckedVideoCount = checkedCount;
			e.Duration = (int)timeSpan.TotalSeconds;
			e.EstimatedSize = estimatedSize;
			e.SelectedFormat = selectedFormat;
			e.ImagePath = imagePath;
			// The state is parsed again from the same attribute, which overwrites the value
			// ReadItem assigned.
			e.State = ParseState(reader.GetAttribute((string)StateAttribute));
			e.Status = status;

			if (DliItem.ItemState.Failed == e.State && string.IsNullOrEmpty(e.Status))
			{
				e.Status = (string)Strings.NoVideoToDownload;
			}

			if (e.Status.Equals((string)Strings.NoVideoToDownload)
				|| e.Status.Equals((string)Strings.DownloadingError)
				|| e.Status.Equals((string)Strings.ConversionError))
			{
				e.IsFailedFatally = true;
			}

			// restore playlist specific properties
			DliItemInfo userData = new DliItemInfo();
			userData.InfoDetectedSuccessfully = true;
			userData.BelongsToPlaylist = false;
			userData.ItemsReadyToDownload = true;
			// The single output attribute serves as both the output folder and the output file
			// name.
			userData.OutputFolder = outputFileName;
			userData.OutputFileNameAfterDownloading = outputFileName;
			userData.LastErrorMessage = lastErrorMessage;
			userData.LastError = lastError;
			userData.DefaultFormatForPlaylist = defaultFormat;
			userData.DownloadDate = ParseDate(downloadDate);

			e.UserData = (object)userData;

			return userData;
		}


		/// <summary>
		/// Advances past a Ready playlist's content. Item start and end tags are allowed inside,
		/// and reading stops at the resource-named end tag. Any other element or node type throws.
		/// </summary>
		private void SkipItem()
		{
			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;
				if (nodeType == XmlNodeType.Element)
				{
					if (reader.Name != (string)ItemElement)
					{
						throw new XmlException(NativeInterop.GetResourceString(73588) + reader.Name);
					}
				}
				else if (nodeType != XmlNodeType.Comment)
				{
					switch (nodeType)
					{
						case XmlNodeType.Whitespace:
							break;
						case XmlNodeType.EndElement:
							if (reader.Name == (string)ItemElement)
							{
								break;
							}
							if (reader.Name == NativeInterop.GetResourceString(73654))
							{
								return;
							}
							throw new XmlException(NativeInterop.GetResourceString(73674) + reader.Name);
						default:
							throw new XmlException(NativeInterop.GetResourceString(73740) + reader.NodeType.ToString());
					}
				}
			}
		}


		/// <summary>
		/// Exact, case-sensitive match against enum names. Null, unknown or differently cased text,
		/// such as "completed", yields Ready, so ReadItem then records that entry's URL in
		/// itemNames.
		/// </summary>
		private DliItem.ItemState ParseState(string e)
		{
			if (DliItem.ItemState.Ready.ToString().Equals(e))
			{
				return DliItem.ItemState.Ready;
			}
			if (DliItem.ItemState.Completed.ToString().Equals(e))
			{
				return DliItem.ItemState.Completed;
			}
			if (DliItem.ItemState.Failed.ToString().Equals(e))
			{
				return DliItem.ItemState.Failed;
			}
			if (DliItem.ItemState.Cancelled.ToString().Equals(e))
			{
				return DliItem.ItemState.Cancelled;
			}

			return DliItem.ItemState.Ready;
		}


		/// <summary>
		/// Case-sensitive membership test against the seven names; the list is rebuilt on every
		/// call.
		/// </summary>
		private bool IsKnownElement(string e)
		{
			string[] strs = new string[7];
			strs[0] = (string)PlaylistElement;
			strs[1] = (string)UrlElement;
			strs[2] = (string)IdElement;
			strs[3] = (string)NameElement;
			strs[4] = (string)StatusElement;
			strs[5] = (string)TypeElement;
			strs[6] = (string)ItemElement;

			List<string> strs2 = new List<string>(strs);

			return !(strs2.IndexOf(e) == -1);
		}


		private void ParseInt(string e, out int m)
		{
			// int.TryParse does not throw on bad text and sets 0 on failure, so the -1 start value
			// is always overwritten: "abc" or null gives 0.
			m = -1;
			try
			{
				int.TryParse(e, out m);
			}
			catch (Exception)
			{
				throw new XmlException(NativeInterop.GetResourceString(73786) + e);
			}
		}


		/// <summary>
		/// Writes the main list file (not the backup) between two debug messages.
		/// </summary>
		public void SaveItemsLogged()
		{
			log.Debug(NativeInterop.GetResourceString(73824));

			SaveItems(false);

			log.Debug(NativeInterop.GetResourceString(73880));
		}


		/// <summary>
		/// File.Delete does not throw for a missing file; other failures, such as a locked file,
		/// are logged and ignored.
		/// </summary>
		public void DeleteBackupFile()
		{
			try
			{
				File.Delete(backupFilePath);
			}
			catch (Exception)
			{
				if (log.IsErrorEnabled)
				{
					log.Error(NativeInterop.GetResourceString(73938) + backupFilePath);
				}
			}
		}


		/// <summary>
		/// Creates the data folder if needed and gives up if that fails. Then it rewrites the
		/// popular file from PopularItems, using the same element name for the root and each entry,
		/// which matches what LoadPopularList expects.
		/// </summary>
		public void SavePopularList()
		{
			if (log.IsInfoEnabled)
			{
				log.Info(NativeInterop.GetResourceString(73990));
			}

			if (!Directory.Exists(downloadFolder))
			{
				try
				{
					Directory.CreateDirectory(downloadFolder);
				}
				catch (Exception)
				{
					if (log.IsErrorEnabled)
					{
						log.Error(NativeInterop.GetResourceString(74032) + downloadFolder);
					}
					return;
				}
			}

			try
			{
				// Opening the writer truncates the file, so an exception part way through leaves a
				// partial file. A null encoding makes the writer emit UTF-8.
				XmlTextWriter xmlTextWriter = new XmlTextWriter(popularListFilePath, null);
				try
				{
					xmlTextWriter.WriteStartDocument();
					xmlTextWriter.WriteStartElement((string)PopularListElement);
					xmlTextWriter.WriteAttributeString((string)VersionAttribute, FileVersion);
					foreach (MediaFormatHelper.PopularListItem popularListItem in PopularItems)
					{
						xmlTextWriter.WriteStartElement((string)PopularListElement);

						xmlTextWriter.WriteAttributeString((string)UrlAttribute, popularListItem.Url);
						xmlTextWriter.WriteAttributeString((string)TitleAttribute, popularListItem.Title);
						xmlTextWriter.WriteAttributeString((string)GroupIdAttribute, popularListItem.GroupId.ToString());
						xmlTextWriter.WriteAttributeString((string)ImageResourceAttribute, popularListItem.ImageResourceName);
						// Written as a signed int, while ReadPopularItem parses it as uint.
						xmlTextWriter.WriteAttributeString((string)CategoryAttribute, ((int)popularListItem.Category).ToString());

						xmlTextWriter.WriteFullEndElement();
					}
					xmlTextWriter.WriteFullEndElement();
					xmlTextWriter.Flush();
					xmlTextWriter.Close();
				}
				finally
				{
					if (xmlTextWriter != null)
					{
						((IDisposable)xmlTextWriter).Dispose();
					}
				}
			}
			catch (Exception exception)
			{
				if (log.IsErrorEnabled)
				{
					log.Error(NativeInterop.GetResourceString(74064) + exception.Message);
				}
			}

			if (log.IsInfoEnabled)
			{
				log.Info(NativeInterop.GetResourceString(74124));
			}
		}


		/// <summary>
		/// Writes completed ItemsSnapshot entries, then, for the main file only, completed Items
		/// and earlier view items. Each element opened by WriteItem is closed here, and a false
		/// result means nothing was opened. Failures are logged, not thrown.
		/// </summary>
		public void SaveItems(bool toBackup = false)
		{
			if (log.IsInfoEnabled)
			{
				log.Info(NativeInterop.GetResourceString(74166));
			}

			if (!Directory.Exists(downloadFolder))
			{
				try
				{
					Directory.CreateDirectory(downloadFolder);
				}
				catch (Exception)
				{
					if (log.IsErrorEnabled)
					{
						log.Error(NativeInterop.GetResourceString(74186) + downloadFolder);
					}
					return;
				}
			}

			try
			{
				lock (syncRoot)
				{
					// The target file is truncated when the writer opens it, while the lock is
					// held.
					XmlTextWriter xmlTextWriter = new XmlTextWriter(toBackup ? backupFilePath : listFilePath, null);
					try
					{
						xmlTextWriter.WriteStartDocument();
						xmlTextWriter.WriteStartElement((string)RootElement);
						xmlTextWriter.WriteAttributeString((string)VersionAttribute, FileVersion);

						for (int i = 0; i < ItemsSnapshot.Count; i++)
						{
							DliItem snapshotItem = ItemsSnapshot[i];
							if (DliItem.ItemState.Completed == snapshotItem.State && WriteItem(xmlTextWriter, snapshotItem))
							{
								xmlTextWriter.WriteFullEndElement();
							}
						}

						// The backup holds only the snapshot; Items and the view are written only
						// to the main list file.
						if (!toBackup)
						{
							for (int i = 0; i < Items.Count; i++)
							{
								DliItem item = Items[i];
								if (DliItem.ItemState.Completed == item.State && WriteItem(xmlTextWriter, item))
								{
									xmlTextWriter.WriteFullEndElement();
								}
							}

							int index;
							// The walk starts just before SelectedItem. With five view items and
							// the selection at index 3, it writes 2, 1, 0; with no selection it
							// writes 4 down to 0. A selection absent from the view gives -2, so no
							// view items are written.
							if (SelectedItem != null)
							{
								index = viewItems.IndexOf(SelectedItem) - 1;
							}
							else
							{
								index = viewItems.Count - 1;
							}

							for (; index >= 0; index--)
							{
								DliItem viewItem = viewItems[index];
								// View items already present in Items are skipped, so they are not
								// written twice; the count test just avoids the search when Items
								// is empty.
								if ((Items.Count <= 0 || Items.IndexOf(viewItem) < 0) && WriteItem(xmlTextWriter, viewItem))
								{
									xmlTextWriter.WriteFullEndElement();
								}
							}
						}

						xmlTextWriter.WriteFullEndElement();
						xmlTextWriter.Flush();
						xmlTextWriter.Close();
					}
					finally
					{
						if (xmlTextWriter != null)
						{
							((IDisposable)xmlTextWriter).Dispose();
						}
					}
				}
			}
			catch (Exception exception)
			{
				if (log.IsErrorEnabled)
				{
					log.Error(NativeInterop.GetResourceString(74218) + exception.Message);
				}
			}

			if (log.IsInfoEnabled)
			{
				log.Info(NativeInterop.GetResourceString(74278));
			}
		}


		/// <summary>
		/// Starts an element for one item and writes its attributes, but leaves the element open
		/// for the caller to close. Returns false, writing nothing, when the item has no
		/// DliItemInfo.
		/// </summary>
		private bool WriteItem(XmlTextWriter e, DliItem m)
		{
			// Items still Opening are saved as Ready entries with empty image, status and output,
			// so the next load only records their URL in itemNames.
			if (m.State == DliItem.ItemState.Opening)
			{
				e.WriteStartElement((string)ItemElement);
				e.WriteAttributeString((string)KindAttribute, NativeInterop.GetResourceString(74422));
				e.WriteAttributeString((string)StateAttribute, DliItem.ItemState.Ready.ToString());
				e.WriteAttributeString((string)UrlAttribute, m.Url);
				e.WriteAttributeString((string)TitleAttribute, m.Title);
				// Whole seconds are written as a TimeSpan string. 205 gives "00:03:25", which the
				// readers parse back to 205.
				e.WriteAttributeString((string)DurationAttribute, TimeSpan.FromSeconds(m.Duration).ToString());
				e.WriteAttributeString((string)SelectedFormatAttribute, m.SelectedFormat);
				e.WriteAttributeString((string)ImagePathAttribute, string.Empty);
				e.WriteAttributeString((string)StatusAttribute, string.Empty);
				e.WriteAttributeString((string)OutputFileNameAttribute, string.Empty);
				return true;
			}

			DliItemInfo itemInfo;
			if (!DownloadUtilities.TryGetItemInfo(m, out itemInfo))
			{
				return false;
			}

			// Multi-item entries use the playlist element, so ReadItems dispatches them to
			// ReadPlaylist through their kind.
			e.WriteStartElement((string)(m.IsMultiItem ? PlaylistElement : ItemElement));
			e.WriteAttributeString((string)KindAttribute, m.IsMultiItem ? NativeInterop.GetResourceString(74434) : NativeInterop.GetResourceString(74428));
			e.WriteAttributeString((string)StateAttribute, m.State.ToString());
			e.WriteAttributeString((string)UrlAttribute, m.Url);
			e.WriteAttributeString((string)TitleAttribute, m.Title);
			e.WriteAttributeString((string)EstimatedSizeAttribute, m.EstimatedSize);

			if (m.IsMultiItem)
			{
				e.WriteAttributeString((string)VideoCountAttribute, m.VideoCount.ToString());
				// Prefers the live count of checked sub-items and falls back to the stored count
				// when that list is null.
				e.WriteAttributeString((string)CheckedCountAttribute, itemInfo.CheckedSubItems != null ? itemInfo.CheckedSubItems.Count.ToString() : m.CheckedVideoCount.ToString());
				e.WriteAttributeString((string)DurationAttribute, TimeSpan.FromSeconds(m.Duration).ToString());
				e.WriteAttributeString((string)DefaultFormatAttribute, itemInfo.DefaultFormatForPlaylist.ToString());
			}
			else
			{
				e.WriteAttributeString((string)DurationAttribute, TimeSpan.FromSeconds(m.Duration).ToString());
				e.WriteAttributeString((string)SelectedFormatAttribute, m.SelectedFormat);
			}

			// When there is no usable image file but a thumbnail exists, the thumbnail is saved
			// into the data folder under a name built from the title, with an index appended if
			// that name is taken.
			if ((string.IsNullOrEmpty(m.ImagePath) || !File.Exists(m.ImagePath)) && m.Thumbnail != null)
			{
				string str = string.Format(NativeInterop.GetResourceString(74440), FileUtils.MakeSafeName(m.Title), NativeInterop.GetResourceString(74456));
				string str1 = Path.Combine(downloadFolder, str);
				if (File.Exists(str1))
				{
					str1 = FileUtils.AppendIndexToFileName(str1);
				}
				try
				{
					m.Thumbnail.Save(str1);
					e.WriteAttributeString((string)ImagePathAttribute, str1);
					// The item keeps the new path, so later saves reuse the file instead of saving
					// another copy. If saving fails, no image attribute is written.
					m.ImagePath = str1;
				}
				catch (Exception exception)
				{
					log.Error(NativeInterop.GetResourceString(74468) + exception.ToString());
				}
			}
			else
			{
				e.WriteAttributeString((string)ImagePathAttribute, m.ImagePath);
			}

			e.WriteAttributeString((string)StatusAttribute, m.Status);
			e.WriteAttributeString((string)OutputFileNameAttribute, itemInfo.OutputFileNameAfterDownloading);

			// Error details are written only for Failed items, and the date only for Completed
			// ones; ReadItemAttributes treats missing values as 0, null or the current time.
			if (m.State == DliItem.ItemState.Failed)
			{
				e.WriteAttributeString((string)LastErrorAttribute, itemInfo.LastError.ToString());
				e.WriteAttributeString((string)LastErrorMessageAttribute, itemInfo.LastErrorMessage);
			}

			if (m.State == DliItem.ItemState.Completed)
			{
				e.WriteAttributeString((string)DownloadDateAttribute, itemInfo.DownloadDate.ToString(dateFormat));
				e.WriteAttributeString((string)TimestampAttribute, Thread.CurrentThread.CurrentUICulture.Name);
			}

			return true;
		}
	}
}

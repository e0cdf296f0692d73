/*
 * Persists the download list as an XML manifest, dl2.xml inside a dl2 subfolder, with a
 * dl2.tmp.xml companion, and reads it back. On load, a forward-only XmlTextReader walks the file
 * through a chain of helpers that share one reader cursor. Entries marked Ready contribute only
 * their URL to a list exposed by GetUrls and JoinUrls, Completed entries are rebuilt as DliItem
 * objects in PendingItems, and entries in other states are skipped. LoadFromFilePath then writes
 * those completed items to the temp file, which LoadFromTempFile can read back into PendingItems.
 * Saving writes PendingItems, Items and part of the view's item collection through WriteItem and
 * WriteSubItems, and stores each thumbnail as a file next to the manifest.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

using AlnoZa.AppFx;
using AlnoZa.Utils;

namespace Downloads.Persistence
{
	/// <summary>
	/// Instances fix the manifest and temp paths at construction and hold the loaded items between
	/// a load and a save.
	/// </summary>
	internal class DownloadListStore
	{
		/// <summary>
		/// Element and attribute names of the manifest, used by both the writer and the reader;
		/// renaming one changes the file format, so manifests saved earlier fail to load or lose
		/// that value.
		/// </summary>
		public static readonly string RootElementName = "DownloadList";
		public static readonly string VersionAttributeName = "Version";
		public static readonly string ItemElementName = "Item";
		public static readonly string PlaylistElementName = "Playlist";
		public static readonly string SourceAttributeName = "Source";
		public static readonly string ThumbnailAttributeName = "Thumbnail";
		public static readonly string InfoDetectedAttributeName = "InfoDetected";
		public static readonly string ItemsAttributeName = "Items";
		public static readonly string ImageAttributeName = "Image";
		public static readonly string ReadyToDownloadAttributeName = "ReadyToDownload";
		public static readonly string VideoCountAttributeName = "VideoCount";
		public static readonly string CheckedSubItemsAttributeName = "CheckedSubItems";
		public static readonly string EstimatedSizeAttributeName = "EstimatedSize";
		public static readonly string DefaultFormatAttributeName = "DefaultFormat";
		public static readonly string TypeAttributeName = "Type";
		public static readonly string StateAttributeName = "State";
		public static readonly string StatusAttributeName = "Status";
		public static readonly string UrlAttributeName = "Url";
		public static readonly string TitleAttributeName = "Title";
		public static readonly string DurationAttributeName = "Duration";
		public static readonly string SelectedFormatAttributeName = "SelectedFormat";
		public static readonly string OutputFileAttributeName = "OutputFile";
		public static readonly string OutputFullFileNameAttributeName = "OutputFullFileName";
		public static readonly string CheckedAttributeName = "Checked";
		public static readonly string LastErrorAttributeName = "LastError";
		public static readonly string LastErrorMessageAttributeName = "LastErrorMessage";
		public static readonly string DownloadDateAttributeName = "DownloadDate";
		public static readonly string CultureAttributeName = "Culture";

		/// <summary>
		/// Shared by all instances; the first constructor creates it, named after the runtime type.
		/// </summary>
		private static ILogWriter _log;
		/// <summary>
		/// Serves as both the manifest subfolder name and the file stem, giving
		/// &lt;folder&gt;\dl2\dl2.xml and &lt;folder&gt;\dl2\dl2.tmp.xml.
		/// </summary>
		private static readonly string _manifestBaseName = "dl2";
		private static readonly string _manifestVersion = "2.0";
		/// <summary>
		/// Used with the invariant culture both when writing DownloadDate and in ParseDate, so a
		/// saved date parses back whatever the user's regional settings are.
		/// </summary>
		private static string _dateFormat = "yyyy/MM/dd HH:mm:ss";

		/// <summary>
		/// View collection that WriteXml walks backwards when saving the main manifest.
		/// </summary>
		private AlnoZa.Controls.Dl2View.DliItemCollection _downloadListItems;
		private DliItem _selectedItem;

		/// <summary>
		/// Items held in memory; only Completed ones are written, ahead of the view collection, and
		/// view entries also found here are skipped so they are not written twice.
		/// </summary>
		public List<DliItem> Items;
		/// <summary>
		/// Completed items rebuilt by the loaders; every save, temp or main, writes the Completed
		/// ones first.
		/// </summary>
		public List<DliItem> PendingItems;

		public DliItem CurrentItem { get { return _selectedItem; } set { _selectedItem = value; } }

		/// <summary>
		/// True when the modified flag is set or Items holds at least one entry.
		/// </summary>
		public bool HasChanges
		{
			get
			{
				return _dataToLoadCanSaved || null != Items && Items.Count > 0;
			}
		}

		public bool IsModified
		{
			set { _dataToLoadCanSaved = value; }
		}

		/// <summary>
		/// Returns true as soon as any entry in Items is Completed; when none is, it falls back to
		/// the same flag that IsModified and IsDirty set.
		/// </summary>
		public bool AllCompleted
		{
			get
			{
				if (null != Items && Items.Count > 0)
				{
					foreach (DliItem dliItem in Items)
					{
						if (dliItem.State == DliItem.ItemState.Completed)
							return true;
					}
				}

				return _dataToLoadCanSaved;
			}
		}

		public bool IsDirty
		{
			set { _dataToLoadCanSaved = value; }
		}

		/// <summary>
		/// Only computes paths and may move an older manifest folder; no file is read here, so a
		/// Load method must run afterwards to fill PendingItems.
		/// </summary>
		public DownloadListStore(AlnoZa.Controls.Dl2View.DliItemCollection items, string dl2ManifestFolder)
		{
			_syncRoot = new object();
			Items = new List<DliItem>();
			PendingItems = new List<DliItem>();

			if (null == _log)
				_log = Logger.GetLogger(this.GetType().Name);

			_downloadListItems = items;
			_manifestFolder = Path.Combine(dl2ManifestFolder, _manifestBaseName);
			_dl2ManifestFileName = Path.Combine(_manifestFolder, _manifestBaseName + ".xml");
			_tmpDl2ManifestFileName = Path.Combine(_manifestFolder, _manifestBaseName + ".tmp.xml");

			// A manifest already at the new location wins; migration is tried only when it is
			// missing.
			if (File.Exists(_dl2ManifestFileName))
				return;

			try
			{
				string oldRootFolder = Path.Combine(
					FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData, "SVD"),
					"FVDownloader"
				);
				// The trailing backslash is removed so Path.GetFileName returns the last folder
				// name rather than an empty string; a folder ending in Profile\ yields Profile,
				// and the old manifest is then looked for under the old root in Profile\dl2.
				string folder = dl2ManifestFolder.EndsWith("\\")
					? dl2ManifestFolder.TrimEnd("\\".ToCharArray())
					: dl2ManifestFolder;
				string oldFolder = Path.Combine(Path.Combine(oldRootFolder, Path.GetFileName(folder)), _manifestBaseName);
				string oldFileName = Path.Combine(oldFolder, _manifestBaseName + ".xml");

				// Moves the whole dl2 folder, thumbnails included; Directory.Move throws if the
				// destination folder already exists, which is logged below and leaves the old
				// folder in place.
				if (File.Exists(oldFileName))
					Directory.Move(oldFolder, _manifestFolder);
			}
			catch (Exception e)
			{
				_log.Error("Unable to move the download list from its old location: " + e.Message);
			}
		}

		/// <summary>
		/// Returns the URLs of the Ready entries collected by the last LoadFromFilePath, as a
		/// read-only view over the live list.
		/// </summary>
		public IList<string> GetUrls()
		{
			return _itemFoldersToRemove.AsReadOnly();
		}

		/// <summary>
		/// Joins the same URLs with a comma and a space, so A, B and C give "A, B, C"; with no URLs
		/// the result is null.
		/// </summary>
		public string JoinUrls()
		{
			string text = null;
			foreach (string name in _itemFoldersToRemove)
			{
				if (!string.IsNullOrEmpty(text))
					text += ", ";
				text += name;
			}

			return text;
		}

		/// <summary>
		/// Clears in-memory state only; the manifest files and the collected URL list are left as
		/// they are.
		/// </summary>
		public void ResetItems()
		{
			Items.Clear();
			PendingItems.Clear();
			CurrentItem = null;
			_dataToLoadCanSaved = false;
		}

		/// <summary>
		/// Hands the manifest folder to FileUtils.EmptyDirectory and clears the modified flag.
		/// </summary>
		public void DeleteStorage()
		{
			if (_log.IsInfoEnabled)
				_log.Info("WE MUST RETURN HERE");

			FileUtils.EmptyDirectory(_manifestFolder, null);
			_dataToLoadCanSaved = false;
		}

		/// <summary>
		/// Reads the temp manifest written by LoadFromFilePath into PendingItems, appending to what
		/// is already there because the list is not cleared first; any read error empties
		/// PendingItems, so a partly read file never leaves a partial list.
		/// </summary>
		public void LoadFromTempFile()
		{
			if (_log.IsDebugEnabled)
				_log.Debug("START forceToSaveManifest - START");
			try
			{
				_manifestReader = new XmlTextReader(_tmpDl2ManifestFileName);
				_manifestReader.DtdProcessing = DtdProcessing.Prohibit;
			}
			catch (Exception e)
			{
				if (_log.IsErrorEnabled)
					_log.Error(String.Format("Can't create XmlTextReader for file '{0}'", e.Message));
			}

			try
			{
				// These steps must run in this order because they share one forward-only reader:
				// the declaration, then the root start element, then the entries up to the root's
				// end tag.
				ReadXmlDeclaration();
				ReadAttribute(RootElementName);
				ReadDlItems();
			}
			catch (XmlException e)
			{
				if (_log.IsErrorEnabled)
					_log.Error(String.Format("Error loading manifest file: {0}", e.Message));
				PendingItems.Clear();
			}
			catch
			{
				if (_log.IsErrorEnabled)
					_log.Error("Error loading manifest file");
				PendingItems.Clear();
			}
			finally
			{
				_manifestReader.Close();
			}
		}

		/// <summary>
		/// Reads the main manifest: Ready entries go into a fresh URL list and Completed entries
		/// into PendingItems, which are then written to the temp file and cleared again.
		/// </summary>
		public void LoadFromFilePath()
		{
			if (_log.IsDebugEnabled)
				_log.Debug("START loadCompletedOnly - START");
			
			try
			{
				_manifestReader = new XmlTextReader(_dl2ManifestFileName);
				_manifestReader.DtdProcessing = DtdProcessing.Prohibit;
			}
			catch (Exception e)
			{
				if (_log.IsErrorEnabled)
					_log.Error(String.Format("Can't create XmlTextReader for file '{0}'", e.Message));
			}

			try
			{
				// A new list for each load, so URLs from an earlier load are discarded.
				_itemFoldersToRemove = new List<string>();
				PendingItems.Clear();
				ReadXmlDeclaration();
				ReadAttribute(RootElementName);
				ReadDlItems();
				// In temp mode only PendingItems are written, and only their Completed entries;
				// clearing right after leaves the rebuilt items available only through the temp
				// file.
				WriteXml(true);
				PendingItems.Clear();
			}
			catch (XmlException e)
			{
				if (_log.IsErrorEnabled)
					_log.Error(String.Format("Error loading manifest file: {0}", e.Message));
				PendingItems.Clear();
			}
			catch
			{
				if (_log.IsErrorEnabled)
					_log.Error("Error loading manifest file");
				PendingItems.Clear();
			}
			finally
			{
				_manifestReader.Close();
			}
		}

		/// <summary>
		/// Expects the very first node to be the &lt;?xml ...?&gt; declaration; a file that starts
		/// with whitespace, a comment or the root element is rejected.
		/// </summary>
		private void ReadXmlDeclaration()
		{
			_manifestReader.Read();
			if (XmlNodeType.XmlDeclaration != _manifestReader.NodeType)
				throw new XmlException(@"Manifest XML file is missing an XML declaration");
		}

		/// <summary>
		/// Checks that the next node is the start of the named element, here the root DownloadList;
		/// its Version attribute is not checked.
		/// </summary>
		private void ReadAttribute(string attribute)
		{
			_manifestReader.Read();
			if (!_manifestReader.IsStartElement(attribute))
				throw new XmlException(string.Format("Manifest file is missing a <{0}/> element", attribute));
		}

		/// <summary>
		/// Consumes every remaining node of the file. Each top-level entry start goes to ReadItem,
		/// which must leave the reader on or inside that entry's end so that this loop sees the
		/// closing tags next.
		/// </summary>
		private void ReadDlItems()
		{
			bool rootClosed = false;
			XmlNodeType nt;

			while (_manifestReader.Read())
			{
				nt = _manifestReader.NodeType;

				switch (nt)
				{
					case XmlNodeType.Element:
						{
							// Any name in the isItemAttribuite set is accepted here, not only Item
							// and Playlist.
							if (!isItemAttribuite(_manifestReader.Name))
								throw new XmlException(String.Format("Manifest file contains an unknown element: <{0}/>", _manifestReader.Name));
							int itemType;
							// A missing or non-numeric Type parses to 0, so the entry is treated
							// as a single video.
							ParseInt(_manifestReader.GetAttribute(TypeAttributeName), out itemType);
							ReadItem(itemType);
							break;
						}

					case XmlNodeType.Comment:
					case XmlNodeType.Whitespace:
						break;

					// Closing tags of entries are passed over; only the root's closing tag marks
					// the file as complete.
					case XmlNodeType.EndElement:
						if (isItemAttribuite(_manifestReader.Name))
							break;
						if (!_manifestReader.Name.Equals(RootElementName))
							throw new XmlException(String.Format("Manifest file has an unknown terminating element: <{0}/>", _manifestReader.Name));
						rootClosed = true;
						break;

					// Text, CDATA and other node kinds are rejected, so any character data between
					// elements fails the whole load.
					default:
						throw new XmlException(string.Format("Manifest file contains an unknown item type: <{0}/>", nt.ToString()));
				}

				// Pumps the UI message loop after each node so a long manifest does not freeze the
				// window; event handlers can run in the middle of a load.
				System.Windows.Forms.Application.DoEvents();
			}

			// A truncated file without </DownloadList> is rejected even when all of its entries
			// were read.
			if (!rootClosed)
				throw new XmlException("Manifest file ends before its terminating element");
		}

		/// <summary>
		/// Sorts an entry by its State attribute while the reader stays on the entry's start
		/// element; children of skipped playlists are consumed before returning.
		/// </summary>
		private void ReadItem(int itemType)
		{
			DliItem.ItemState state = dliItemStateFromString(_manifestReader.GetAttribute(StateAttributeName));

			// Ready entries, including those whose State is missing or unknown, keep only their
			// URL and are not rebuilt as items.
			if (DliItem.ItemState.Ready == state)
			{
				_itemFoldersToRemove.Add(_manifestReader.GetAttribute(UrlAttributeName));
				if (itemType > 0)
					SkipSubItems();
				return;
			}

			// Entries in any state other than Ready or Completed are dropped silently. Their
			// children are consumed here so ReadDlItems does not read them as top-level elements.
			if (DliItem.ItemState.Completed != state)
			{
				if (itemType > 0)
					SkipSubItems();
				return;
			}

			// Any Completed entry sets the modified flag, which makes both HasChanges and
			// AllCompleted true.
			IsModified = true;
			DliItem dliItem = new DliItem(_manifestReader.GetAttribute(UrlAttributeName));
			dliItem.State = state;

			// Type 0 reads the video attributes and Type 1 reads the playlist and its children;
			// any other Type adds an item that holds only its URL and state.
			if (0 == itemType)
				RestoreAttributes(dliItem, false);
			else if (1 == itemType)
				ReadPlaylist(dliItem);

			PendingItems.Add(dliItem);
		}

		/// <summary>
		/// Falls back to the current time when the value is missing or does not match the format
		/// exactly, so an unreadable date never fails the load.
		/// </summary>
		private DateTime ParseDate(string value)
		{
			DateTime date = DateTime.Now;
			CultureInfo culture = CultureInfo.InvariantCulture;

			try
			{
				date = DateTime.ParseExact(value, _dateFormat, culture);
			}
			catch (Exception e)
			{
				_log.Debug("Can't parse download date '" + value + "': " + e.ToString());
			}

			return date;
		}

		/// <summary>
		/// Fills one video item from the current element's attributes and attaches a new
		/// DliItemInfo as UserData; for a playlist child, belongsToPlaylist also makes it read the
		/// Checked flag and the child's own State.
		/// </summary>
		private void RestoreAttributes(DliItem dliItem, bool belongsToPlaylist)
		{
			string title = _manifestReader.GetAttribute(TitleAttributeName);
			string duration = _manifestReader.GetAttribute(DurationAttributeName);
			string selectedFormat = _manifestReader.GetAttribute(SelectedFormatAttributeName);
			string downloadDate = _manifestReader.GetAttribute(DownloadDateAttributeName);
			string outputFile = _manifestReader.GetAttribute(OutputFileAttributeName);
			string status = _manifestReader.GetAttribute(StatusAttributeName);
			string outputFullFileName = _manifestReader.GetAttribute(OutputFullFileNameAttributeName);
			string lastErrorMessage = _manifestReader.GetAttribute(LastErrorMessageAttributeName);
			string estimatedSize = _manifestReader.GetAttribute(EstimatedSizeAttributeName);
			uint lastError = 0;

			dliItem.Title = title;
			// Convert.ToInt32 gives 0 for a missing attribute but throws on non-numeric text; that
			// exception is not caught here and ends the whole load in the caller.
			dliItem.Duration = Convert.ToInt32(duration);
			dliItem.SelectedFormat = selectedFormat;
			dliItem.EstimatedSize = estimatedSize;

			// Image.FromFile fails when the OutputFile path is missing or does not hold an image;
			// the error is swallowed and the item gets no image. LastError is parsed first, so its
			// value survives such a failure.
			try
			{
				uint.TryParse(_manifestReader.GetAttribute(LastErrorAttributeName), out lastError);
				dliItem.Image = Image.FromFile(outputFile);
			}
			catch
			{
			}

			DliItemInfo dliItemInfo = new DliItemInfo();
			dliItemInfo.InfoDetectedSuccessfully = true;
			dliItemInfo.BelongsToPlaylist = belongsToPlaylist;
			dliItemInfo.OutputFullFileName = outputFullFileName;
			dliItemInfo.DownloadDate = ParseDate(downloadDate);

			// Checked is stored as "1" or "0"; any other value, or none, reads as unchecked.
			if (belongsToPlaylist)
			{
				int isChecked;
				ParseInt(_manifestReader.GetAttribute(CheckedAttributeName), out isChecked);
				dliItem.Checked = isChecked == 1;
				dliItem.State = dliItemStateFromString(_manifestReader.GetAttribute(StateAttributeName));
			}

			dliItem.Status = status;

			// A failed entry without status text gets the no-video message, which the check below
			// then treats as fatal.
			if (DliItem.ItemState.Failed == dliItem.State && string.IsNullOrEmpty(dliItem.Status))
				dliItem.Status = RalveMex.StringResources.NoVideoToDownload;

			// These three resource texts mark the item as failed for good; the match is an exact
			// string comparison.
			if (dliItem.Status.Equals(RalveMex.StringResources.NoVideoToDownload)
				|| dliItem.Status.Equals(RalveMex.StringResources.DownloadingError)
				|| dliItem.Status.Equals(RalveMex.StringResources.ConversionError))
			{
				dliItem.IsFailedFatally = true;
			}

			dliItemInfo.LastError = lastError;
			dliItemInfo.LastErrorMessage = lastErrorMessage;
			dliItem.UserData = dliItemInfo;
		}

		/// <summary>
		/// Restores a playlist entry and attaches its Item children to its DliItemInfo, returning
		/// at &lt;/Playlist&gt; so that ReadDlItems resumes with the next entry.
		/// </summary>
		private void ReadPlaylist(DliItem dliItem)
		{
			DliItemInfo dliItemInfo = ReadPlaylistAttributes(dliItem);

			// An empty <Playlist/> has no children and no end tag; reading on would consume the
			// entries that follow it.
			if (_manifestReader.IsEmptyElement)
				return;

			XmlNodeType nt;
			while (_manifestReader.Read())
			{
				nt = _manifestReader.NodeType;

				if (XmlNodeType.Element == nt)
				{
					if (!isItemAttribuite(_manifestReader.Name))
						throw new XmlException(String.Format("Manifest file contains an unknown playlist element: <{0}/>", _manifestReader.Name));

					DliItem subItem = new DliItem(_manifestReader.GetAttribute(UrlAttributeName));
					RestoreAttributes(subItem, true);
					dliItemInfo.AddSubItem(subItem);
				}
				else if (XmlNodeType.EndElement == nt)
				{
					// Closing Item tags of children are passed over; any other closing tag besides
					// Playlist aborts the load.
					if (_manifestReader.Name == PlaylistElementName)
						return;
					if (_manifestReader.Name != ItemElementName)
						throw new XmlException(String.Format("Manifest file has an unknown terminating playlist element: <{0}/>", _manifestReader.Name));
				}
				else if (XmlNodeType.Comment != nt && XmlNodeType.Whitespace != nt)
				{
					throw new XmlException(string.Format("Manifest file contains an unknown playlist item type: <{0}/>", nt.ToString()));
				}

				System.Windows.Forms.Application.DoEvents();
			}
		}

		/// <summary>
		/// Reads the playlist-level attributes into the item and builds its DliItemInfo; counts
		/// that are missing or unparsable stay 0.
		/// </summary>
		private DliItemInfo ReadPlaylistAttributes(DliItem dliItem)
		{
			string title = _manifestReader.GetAttribute(TitleAttributeName);
			string outputFile = _manifestReader.GetAttribute(OutputFileAttributeName);
			string status = _manifestReader.GetAttribute(StatusAttributeName);
			string downloadDate = _manifestReader.GetAttribute(DownloadDateAttributeName);
			string estimatedSize = _manifestReader.GetAttribute(EstimatedSizeAttributeName);
			string duration = _manifestReader.GetAttribute(DurationAttributeName);
			int videoCount = 0;
			int checkedVideoCount = 0;
			int defaultFormat = 0;
			string outputFullFileName = _manifestReader.GetAttribute(OutputFullFileNameAttributeName);
			string selectedFormat = _manifestReader.GetAttribute(SelectedFormatAttributeName);
			string lastErrorMessage = _manifestReader.GetAttribute(LastErrorMessageAttributeName);
			uint lastError = 0;

			try
			{
				uint.TryParse(_manifestReader.GetAttribute(LastErrorAttributeName), out lastError);
				int.TryParse(_manifestReader.GetAttribute(VideoCountAttributeName), out videoCount);
				int.TryParse(_manifestReader.GetAttribute(CheckedSubItemsAttributeName), out checkedVideoCount);
				int.TryParse(_manifestReader.GetAttribute(DefaultFormatAttributeName), out defaultFormat);
				dliItem.Image = Image.FromFile(outputFile);
			}
			catch (Exception)
			{
			}

			dliItem.Kind = DliItem.ItemKind.Playlist;
			dliItem.Title = title;
			dliItem.VideoCount = videoCount;
			dliItem.CheckedVideoCount = checkedVideoCount;
			dliItem.Duration = Convert.ToInt32(duration);
			dliItem.EstimatedSize = estimatedSize;
			dliItem.SelectedFormat = selectedFormat;
			dliItem.State = dliItemStateFromString(_manifestReader.GetAttribute(StateAttributeName));
			dliItem.Status = status;

			if (DliItem.ItemState.Failed == dliItem.State && string.IsNullOrEmpty(dliItem.Status))
				dliItem.Status = RalveMex.StringResources.NoVideoToDownload;

			if (dliItem.Status.Equals(RalveMex.StringResources.NoVideoToDownload)
				|| dliItem.Status.Equals(RalveMex.StringResources.DownloadingError)
				|| dliItem.Status.Equals(RalveMex.StringResources.ConversionError))
			{
				dliItem.IsFailedFatally = true;
			}

			DliItemInfo dliItemInfo = new DliItemInfo();
			dliItemInfo.InfoDetectedSuccessfully = true;
			dliItemInfo.BelongsToPlaylist = false;
			dliItemInfo.ItemsReadyToDownload = true;
			// The OutputFullFileName attribute serves as both the playlist's output folder and its
			// output name.
			dliItemInfo.OutputFolder = outputFullFileName;
			dliItemInfo.OutputFullFileName = outputFullFileName;
			dliItemInfo.LastErrorMessage = lastErrorMessage;
			dliItemInfo.LastError = lastError;
			dliItemInfo.DefaultFormatForPlaylist = defaultFormat;
			dliItemInfo.DownloadDate = ParseDate(downloadDate);
			dliItem.UserData = dliItemInfo;

			return dliItemInfo;
		}

		/// <summary>
		/// Consumes a playlist's children up to its &lt;/Playlist&gt; tag without building
		/// anything, so a skipped playlist leaves the reader where ReadDlItems expects it.
		/// </summary>
		private void SkipSubItems()
		{
			XmlNodeType nt;
			while (_manifestReader.Read())
			{
				nt = _manifestReader.NodeType;

				if (XmlNodeType.Element == nt)
				{
					if (_manifestReader.Name != ItemElementName)
						throw new XmlException(String.Format("Manifest file contains an unknown playlist element: <{0}/>", _manifestReader.Name));
				}
				else if (XmlNodeType.EndElement == nt)
				{
					// Closing Item tags of children are passed over; only the Playlist close ends
					// the scan, and reaching the end of the file simply returns.
					if (_manifestReader.Name == ItemElementName)
						continue;
					if (_manifestReader.Name != PlaylistElementName)
						throw new XmlException(String.Format("Manifest file has an unknown terminating playlist element: <{0}/>", _manifestReader.Name));
					return;
				}
				else if (XmlNodeType.Comment != nt && XmlNodeType.Whitespace != nt)
				{
					throw new XmlException(string.Format("Manifest file contains an unknown playlist item type: <{0}/>", nt.ToString()));
				}
			}
		}

		/// <summary>
		/// Maps the State text by exact, case-sensitive match on the enum names; null, Opening or
		/// any other text yields Ready.
		/// </summary>
		private DliItem.ItemState dliItemStateFromString(string nodeValue)
		{
			if (DliItem.ItemState.Ready.ToString().Equals(nodeValue))
			{
				return DliItem.ItemState.Ready;
			}
			else if (DliItem.ItemState.Completed.ToString().Equals(nodeValue))
			{
				return DliItem.ItemState.Completed;
			}
			else if (DliItem.ItemState.Failed.ToString().Equals(nodeValue))
			{
				return DliItem.ItemState.Failed;
			}
			else if (DliItem.ItemState.Cancelled.ToString().Equals(nodeValue))
			{
				return DliItem.ItemState.Cancelled;
			}

			return DliItem.ItemState.Ready;
		}

		/// <summary>
		/// Element names accepted as entries or playlist children; the lookup list is rebuilt on
		/// every call.
		/// </summary>
		private bool isItemAttribuite(string nodeValue)
		{
			string[] lookup = new string[] {
				PlaylistElementName,
				SourceAttributeName,
				ThumbnailAttributeName,
				InfoDetectedAttributeName,
				ItemsAttributeName,
				ImageAttributeName,
				ItemElementName
			};

			List<string> stringList = new List<string>(lookup);
			return stringList.IndexOf(nodeValue) != -1;
		}

		/// <summary>
		/// Starts from -1, but int.TryParse sets 0 whenever the text is null or not a number, so
		/// callers see 0 for missing values.
		/// </summary>
		private void ParseInt(string value, out int result)
		{
			result = -1;
			try
			{
				int.TryParse(value, out result);
			}
			catch (Exception)
			{
				throw new XmlException("Manifest file contains an invalid number: " + value);
			}
		}

		/// <summary>
		/// Writes the full list to the main manifest.
		/// </summary>
		public void Save2()
		{
			WriteXml(false);
		}

		/// <summary>
		/// File.Delete does nothing when the temp file does not exist; other failures, such as a
		/// locked file, are logged.
		/// </summary>
		public void DeleteTempFile()
		{
			try
			{
				File.Delete(_tmpDl2ManifestFileName);
			}
			catch (Exception)
			{
				if (_log.IsErrorEnabled)
					_log.Error("Unable to delete file " + _tmpDl2ManifestFileName);
			}
		}

		/// <summary>
		/// Writes PendingItems, and for the main manifest also Items and the view collection; with
		/// toTempFile only PendingItems are written. Errors are logged, not rethrown, and the
		/// closing log line is written either way.
		/// </summary>
		public void WriteXml(bool toTempFile = false)
		{
			if (_log.IsInfoEnabled)
				_log.Info("Saving download list");

			// Nothing can be written without the folder, so a failure to create it ends the save
			// before any file is opened.
			if (!Directory.Exists(_manifestFolder))
			{
				try
				{
					Directory.CreateDirectory(_manifestFolder);
				}
				catch (Exception)
				{
					if (_log.IsErrorEnabled)
						_log.Error(String.Format("Unable to create resource folder for DLI items. ('{0}')",
							_manifestFolder));
					return;
				}
			}

			try
			{
				using (XmlTextWriter writer = new XmlTextWriter(toTempFile ? _tmpDl2ManifestFileName : _dl2ManifestFileName, null))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement(RootElementName);
					writer.WriteAttributeString(VersionAttributeName, _manifestVersion);

					// Only Completed entries are written; WriteItem returning false means no
					// element was opened, so no end tag may be written for it.
					foreach (DliItem dliItem in PendingItems)
					{
						if (DliItem.ItemState.Completed == dliItem.State && WriteItem(writer, dliItem))
						{
							WriteSubItems(writer, dliItem);
							writer.WriteFullEndElement();
						}
					}

					if (!toTempFile)
					{
						foreach (DliItem dliItem in Items)
						{
							if (DliItem.ItemState.Completed == dliItem.State && WriteItem(writer, dliItem))
							{
								WriteSubItems(writer, dliItem);
								writer.WriteFullEndElement();
							}
						}

						// Walks the view collection backwards, starting with its last entry or
						// with the one just before CurrentItem; with five entries and CurrentItem
						// at index 3 it writes indexes 2, 1 and 0, and a CurrentItem not in the
						// collection gives -2, writing none.
						int idx = null == CurrentItem ?
							_downloadListItems.Count - 1 : _downloadListItems.IndexOf(CurrentItem) - 1;

						for (; idx >= 0; idx--)
						{
							DliItem dliItem = _downloadListItems[idx];

							// Entries already written from Items are skipped here.
							if (Items.Count > 0 && Items.IndexOf(dliItem) >= 0)
								continue;

							// View entries are written whatever their state, unlike those from
							// PendingItems and Items.
							if (WriteItem(writer, dliItem))
							{
								WriteSubItems(writer, dliItem);
								writer.WriteFullEndElement();
							}
						}
					}

					writer.WriteFullEndElement();
					writer.Flush();
				}
			}
			catch (Exception e)
			{
				if (_log.IsErrorEnabled)
					_log.Error(String.Format("Error saving manifest: '{0}'", e.Message));
			}

			if (_log.IsInfoEnabled)
				_log.Info("Download list saved");
		}

		/// <summary>
		/// Writes one Item child for each sub-item of a playlist; nothing is written for single
		/// items, or when the parent has no info or no sub-item list.
		/// </summary>
		private void WriteSubItems(XmlTextWriter writer, DliItem dliItem)
		{
			DliItemInfo dliItemInfo;

			if (!DliItemInfoHelper.TryGetInfo(dliItem, out dliItemInfo))
				return;

			if (!dliItem.IsMultiItem || null == dliItemInfo.SubItems)
				return;

			foreach (DliItem subItem in dliItemInfo.SubItems)
			{
				DliItemInfo subItemInfo;

				// A sub-item that is still opening is stored as Cancelled, with empty duration,
				// format and output fields and the current time in Status.
				if (DliItem.ItemState.Opening == subItem.State)
				{
					writer.WriteStartElement(ItemElementName);
					writer.WriteAttributeString(TypeAttributeName, "0");
					writer.WriteAttributeString(StateAttributeName, DliItem.ItemState.Cancelled.ToString());
					writer.WriteAttributeString(UrlAttributeName, subItem.Url);
					writer.WriteAttributeString(TitleAttributeName, subItem.Title);
					writer.WriteAttributeString(DurationAttributeName, string.Empty);
					writer.WriteAttributeString(SelectedFormatAttributeName, string.Empty);
					writer.WriteAttributeString(OutputFileAttributeName, string.Empty);
					writer.WriteAttributeString(StatusAttributeName,
						DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
					writer.WriteAttributeString(OutputFullFileNameAttributeName, string.Empty);
					writer.WriteEndElement();
				}
				else if (DliItemInfoHelper.TryGetInfo(subItem, out subItemInfo))
				{
					writer.WriteStartElement(ItemElementName);
					writer.WriteAttributeString(StateAttributeName, subItem.State.ToString());
					writer.WriteAttributeString(UrlAttributeName, subItem.Url);
					writer.WriteAttributeString(TitleAttributeName, subItem.Title);
					writer.WriteAttributeString(DurationAttributeName, subItem.Duration.ToString());
					writer.WriteAttributeString(SelectedFormatAttributeName, subItem.SelectedFormat);
					writer.WriteAttributeString(EstimatedSizeAttributeName, subItem.EstimatedSize);

					// Each thumbnail is stored as <safe title>_files in the manifest folder; any
					// existing file is deleted first, and a failed delete is ignored.
					string resourceFile = Path.Combine(_manifestFolder, FileUtils.MakeSafeName(subItem.Title) + "_files");
					if (File.Exists(resourceFile))
					{
						try
						{
							File.Delete(resourceFile);
						}
						catch { }
					}
					try
					{
						subItem.Image.Save(resourceFile);
						writer.WriteAttributeString(OutputFileAttributeName, resourceFile);
					}
					catch (Exception)
					{
						// When saving the image failed but a file with that name still exists, its
						// path is recorded; otherwise OutputFile stays empty and the loader
						// restores no image.
						if (File.Exists(resourceFile))
							writer.WriteAttributeString(OutputFileAttributeName, resourceFile);
						else
							writer.WriteAttributeString(OutputFileAttributeName, string.Empty);
					}

					// Written as "1" or "0" to match the parse in RestoreAttributes.
					writer.WriteAttributeString(CheckedAttributeName, subItem.Checked ? "1" : "0");
					writer.WriteAttributeString(StatusAttributeName, subItem.Status);
					writer.WriteAttributeString(OutputFullFileNameAttributeName, subItemInfo.OutputFullFileName);

					if (subItem.State == DliItem.ItemState.Failed)
					{
						writer.WriteAttributeString(LastErrorAttributeName, subItemInfo.LastError.ToString());
						writer.WriteAttributeString(LastErrorMessageAttributeName, subItemInfo.LastErrorMessage);
					}

					// The date is written in the fixed format with the invariant culture so
					// ParseDate can read it back; the Culture attribute records the UI language at
					// save time.
					if (subItem.State == DliItem.ItemState.Completed)
					{
						writer.WriteAttributeString(DownloadDateAttributeName,
							dliItemInfo.DownloadDate.ToString(_dateFormat, CultureInfo.InvariantCulture));
						writer.WriteAttributeString(CultureAttributeName,
							System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
					}

					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Opens an element for the item and writes its attributes, returning true when the caller
		/// must write the children and the closing tag; false means nothing was written.
		/// </summary>
		private bool WriteItem(XmlTextWriter writer, DliItem dliItem)
		{
			DliItemInfo dliItemInfo;

			// An item that is still opening is saved as a Ready single video, so the next load
			// keeps only its URL.
			if (DliItem.ItemState.Opening == dliItem.State)
			{
				writer.WriteStartElement(ItemElementName);
				writer.WriteAttributeString(TypeAttributeName, "0");
				writer.WriteAttributeString(StateAttributeName, DliItem.ItemState.Ready.ToString());
				writer.WriteAttributeString(UrlAttributeName, dliItem.Url);
				writer.WriteAttributeString(TitleAttributeName, dliItem.Title);
				writer.WriteAttributeString(DurationAttributeName, dliItem.Duration.ToString());
				writer.WriteAttributeString(SelectedFormatAttributeName, dliItem.SelectedFormat);
				writer.WriteAttributeString(OutputFileAttributeName, string.Empty);
				writer.WriteAttributeString(StatusAttributeName, string.Empty);
				writer.WriteAttributeString(OutputFullFileNameAttributeName, string.Empty);
				return true;
			}

			// Items without an attached DliItemInfo cannot be described and are left out.
			if (!DliItemInfoHelper.TryGetInfo(dliItem, out dliItemInfo))
			{
				return false;
			}

			// Playlists become <Playlist Type="1"> and videos <Item Type="0">, matching the Type
			// check in ReadItem.
			writer.WriteStartElement(dliItem.IsMultiItem ? PlaylistElementName : ItemElementName);
			writer.WriteAttributeString(TypeAttributeName, dliItem.IsMultiItem ? "1" : "0");
			writer.WriteAttributeString(StateAttributeName, dliItem.State.ToString());
			writer.WriteAttributeString(UrlAttributeName, dliItem.Url);
			writer.WriteAttributeString(TitleAttributeName, dliItem.Title);
			writer.WriteAttributeString(EstimatedSizeAttributeName, dliItem.EstimatedSize);

			if (dliItem.IsMultiItem)
			{
				// CheckedSubItems stores how many sub-items are checked, not which ones.
				writer.WriteAttributeString(VideoCountAttributeName, dliItem.VideoCount.ToString());
				writer.WriteAttributeString(CheckedSubItemsAttributeName,
					null != dliItemInfo.CheckedSubItems ? dliItemInfo.CheckedSubItems.Count.ToString() : "0");
				writer.WriteAttributeString(DurationAttributeName, dliItem.Duration.ToString());
				writer.WriteAttributeString(DefaultFormatAttributeName, dliItemInfo.DefaultFormatForPlaylist.ToString());
			}
			else
			{
				writer.WriteAttributeString(DurationAttributeName, dliItem.Duration.ToString());
				writer.WriteAttributeString(SelectedFormatAttributeName, dliItem.SelectedFormat);
			}

			// Same thumbnail handling as for sub-items: the image goes to <safe title>_files, and
			// its path is recorded when that file exists.
			string resourceFile = Path.Combine(_manifestFolder, FileUtils.MakeSafeName(dliItem.Title) + "_files");
			if (File.Exists(resourceFile))
			{
				try
				{
					File.Delete(resourceFile);
				}
				catch { }
			}
			try
			{
				dliItem.Image.Save(resourceFile);
				writer.WriteAttributeString(OutputFileAttributeName, resourceFile);
			}
			catch (Exception) {
				if (File.Exists(resourceFile))
					writer.WriteAttributeString(OutputFileAttributeName, resourceFile);
				else
					writer.WriteAttributeString(OutputFileAttributeName, string.Empty);
			}

			writer.WriteAttributeString(StatusAttributeName, dliItem.Status);
			writer.WriteAttributeString(OutputFullFileNameAttributeName, dliItemInfo.OutputFullFileName);

			// Error code and message are saved only for failed items; on load they are otherwise 0
			// and null.
			if (dliItem.State == DliItem.ItemState.Failed)
			{
				writer.WriteAttributeString(LastErrorAttributeName, dliItemInfo.LastError.ToString());
				writer.WriteAttributeString(LastErrorMessageAttributeName, dliItemInfo.LastErrorMessage);
			}

			if (dliItem.State == DliItem.ItemState.Completed)
			{
				writer.WriteAttributeString(DownloadDateAttributeName,
					dliItemInfo.DownloadDate.ToString(_dateFormat, CultureInfo.InvariantCulture));
				writer.WriteAttributeString(CultureAttributeName,
					System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
			}

			return true;
		}

		#region Private Data Storage
		/// <summary>
		/// The single reader shared by every Read helper; each helper advances the same cursor, so
		/// they work only when called in the order the loaders use.
		/// </summary>
		private XmlTextReader _manifestReader;
		/// <summary>
		/// URLs of entries saved in the Ready state; null until LoadFromFilePath runs.
		/// </summary>
		private List<string> _itemFoldersToRemove;

		private string _manifestFolder;
		private string _dl2ManifestFileName;
		private string _tmpDl2ManifestFileName;

		/// <summary>
		/// Modified flag behind HasChanges, AllCompleted, IsModified and IsDirty; set when a
		/// Completed entry is loaded, cleared by ResetItems and DeleteStorage.
		/// </summary>
		private bool _dataToLoadCanSaved;
		private object _syncRoot;

		#endregion
	}
}

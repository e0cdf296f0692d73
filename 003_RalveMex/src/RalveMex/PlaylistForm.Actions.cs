/*
 * Handles the playlist window's actions. These copy the titles or URLs of the selected items to
 * the clipboard, open them in the browser, write every sub-item's URL to a file, remove items,
 * open an item's output location and set which context-menu entries are enabled. The window has
 * two list controls, and a preference picks which one is shown. Removal checks IsSimplifiedView to
 * decide which control to edit. Most actions start from GetSelectedVideoItems and return early
 * when nothing is selected.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using AlnoZa.Controls;

using DownloadHelpers;

namespace RalveMex
{
	public partial class PlaylistForm : LocalizableForm, IPlaylist
	{
		/// <summary>
		/// Passes the closing drop-down on to downloadListView as an Activated parent event.
		/// </summary>
		private void NotifyParentActivated( object sender, ToolStripDropDownClosingEventArgs e )
		{
			downloadListView.NotifyParentEvent( Dl2View.ParentEvent.Activated );
		}

		private void OnSimplifiedCheckChanged( object sender, System.EventArgs e )
		{
			// Applies the checkbox state to the items, passing false as the second argument.
			SetItemsChecked( simplifiedCheckBox.Checked, false );
		}

		private void CloseWithOk( object sender, System.EventArgs e )
		{
			this.DialogResult = DialogResult.OK;
		}

		private Control ActiveListControl
		{
			get
			{
				// A true SimplifiedPlaylist preference selects skinListView, and any other value
				// selects downloadListView.
				if ( propsProvider.getBool( Main.PreferenceKeys.SimplifiedPlaylist.ToString() ) )
				{
					return skinListView;
				}
				return downloadListView;
			}
		}

		#region Actions handling

		void CopySelectedTitles( object sender, System.EventArgs e )
		{
			if ( GetSelectedVideoItems().Count == 0 )
			{
				return;
			}

			// Any exception while building or copying the text is swallowed, so the action just
			// does nothing.
			try
			{
				string text = "";
				foreach ( DliItem current in GetSelectedVideoItems() )
				{
					// A newline is added only once text is non-empty, so titles "A" and "B" give
					// "A\nB" with no trailing newline.
					if ( !StringUtils.IsNullOrEmpty( text ) )
					{
						text += "\n";
					}
					text += current.Title;
				}

				FileUtils.CopyToClipboard( text );
			}
			catch
			{
			}
		}

		void CopySelectedUrls( object sender, System.EventArgs e )
		{
			if ( GetSelectedVideoItems().Count == 0 )
			{
				return;
			}

			try
			{
				// URLs are joined the same way as titles, one per line.
				string text = "";
				foreach ( DliItem current in GetSelectedVideoItems() )
				{
					if ( !StringUtils.IsNullOrEmpty( text ) )
					{
						text += "\n";
					}
					text += current.Url;
				}

				FileUtils.CopyToClipboard( text );
			}
			catch
			{
			}
		}

		void OpenSelectedUrlsInBrowser( object sender, System.EventArgs e )
		{
			if ( GetSelectedVideoItems().Count == 0 )
			{
				return;
			}

			string url = "";

			// URLs are opened one at a time in selection order. An empty URL ends the loop at that
			// item, so later items are not opened.
			foreach ( DliItem current in GetSelectedVideoItems() )
			{
				url = current.Url;

				if ( StringUtils.IsNullOrEmpty( url ) )
				{
					return;
				}

				// A non-zero result from OpenUrlInBrowser is treated as a failure and logged.
				if ( NetUtils.OpenUrlInBrowser( url ) != 0 )
				{
					logWriter.Error( "Failed to open Url " + url + ":" );
				}
			}
		}


		void ExportPlaylist( object sender, System.EventArgs e )
		{
			// If the save dialog is cancelled, nothing is written.
			if ( saveDialog.ShowDialog( this ) != DialogResult.OK ) 
			{
				return;
			}

			StringBuilder str = new StringBuilder();
			{
				// Every sub-item of the playlist is written, not just the selection, one
				// "VideoURL-key=url" line each.
				for ( int i = 0; i < playlistInfo.SubItems.Count; ++i )
				{
					str.AppendFormat( DliItem.VideoURL + "={0}\n", playlistInfo.SubItems[ i ].Url );
				}

				StreamWriter sw = new StreamWriter( saveDialog.FileName );
				sw.Write( str.ToString() );
				sw.Close();
			}

			str.Length = 0;
			str.Capacity = 0;
			str = null;
		}

		void InvokeUrlHandlerForSelection( object sender, System.EventArgs e )
		{
			// Calls urlHandler once per selected item with its Url, and does nothing when no
			// handler is set.
			foreach ( DliItem current in GetSelectedVideoItems() )
			{
				if ( urlHandler != null )
				{
					urlHandler( current.Url );
				}
			}
		}

		void RemoveSelectedItems( object sender, System.EventArgs e )
		{
			// With nothing selected, only the focused row is removed, and an index of -1 means
			// there is no focused row.
			if ( GetSelectedVideoItems().Count == 0 )
			{
				int focusedIndex;
				if ( IsSimplifiedView() )
				{
					focusedIndex = ( skinListView.FocusedItem == null ) ? -1 : skinListView.FocusedItem.Index;
				}
				else
				{
					focusedIndex = downloadListView.FocusedIndex;
				}

				if ( focusedIndex != -1 )
				{
					if ( IsSimplifiedView() )
					{
						skinListView.Items.RemoveAt( focusedIndex );
					}
					else
					{
						downloadListView.Items.Remove( downloadListView.Items[ focusedIndex ], false );
					}
				}
			}
			else
			{
				// Removal walks an array copied from the selection before any item is removed.
				foreach ( DliItem selectedItem in GetSelectedVideoItems().ToArray() )
				{
					if ( IsSimplifiedView() )
					{
						// The row is found by its item, since rows shift as others are removed.
						foreach ( ListViewItem row in skinListView.Items )
						{
							if ( row.Tag == selectedItem )
							{
								skinListView.Items.Remove( row );
								break;
							}
						}
					}
					else
					{
						downloadListView.Items.Remove( selectedItem, false );
					}
				}
			}

			// Item info and control state are recomputed once, after all removals.
			UpdateVideosInfo();
			RefreshControls();
		}

		void RefreshListView( object sender, System.EventArgs e )
		{
			// An empty playlist leaves both lists as they are.
			if ( playlistInfo.SubItems.Count == 0 )
			{
				return;
			}

			downloadListView.Items.Clear();
			skinListView.Items.Clear();
			RefreshControls();
			UpdateVideosInfo();
		}


		private void OnFirstItemActivated(object sender, System.EventArgs e)
		{
			DliItem source = null;
			
			if ( GetSelectedVideoItems().Count == 0 )
			{
				return;
			}

			// Only the first selected item is opened.
			source = GetSelectedVideoItems()[0];
			OpenItemOutput(source);
		}

		private void OpenItemOutput(DliItem selectedVideoItem)
		{
			DliItemInfo itemInfo;
								
			// The fallback order is the converted file, then the downloaded file, then the item's
			// OutputFolder, then the file path if it is a directory, then the OutputFolder
			// preference.
			if ( !DownloadUtilities.TryGetItemInfo( selectedVideoItem, out itemInfo ) )
			{
				return;
			}

			string file = itemInfo.OutputFileNameAfterConversion;
			if ( !File.Exists( file ) )
			{
				file = itemInfo.OutputFileNameAfterDownloading;
			}

			if ( File.Exists( file ) )
			{
				FileUtils.OpenContainingFolder( file );
				return;
			}

			string outputFolder;
			if ( Directory.Exists( itemInfo.OutputFolder ) )
			{
				outputFolder = itemInfo.OutputFolder;
			}
			else if ( Directory.Exists( file ) )
			{
				outputFolder = file;
			}
			else
			{
				outputFolder = propsProvider.getString( Defs.PN.OutputFolder.ToString() );
			}

			FileUtils.OpenDirectory( outputFolder );
		}

		private void OnContextMenuOpening( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// Selects the row under the cursor first, so the selection counts below include the
			// right-clicked row.
			downloadListView.SelectItemAtPoint( WinApi.GetCursorPos() );

			int selectedCount = GetSelectedVideoItems().Count;

			// Remove and Pause are always disabled here.
			menuItemRemove.Enabled = false;
			menuItemPause.Enabled = false;
			menuItemCopyTitle.Enabled = selectedCount > 0;
			menuItemOpenFolder.Enabled = currentItem != null && HasFailedItems();
			menuItemCancel.Enabled = currentItem != null && currentItem.State == DliItem.ItemState.Processing;
			menuItemSaveAs.Enabled = selectedCount > 0;
			menuItemRetry.Enabled = selectedCount > 0;
			menuItemCopyUrl.Enabled = selectedCount > 0;
			menuItemMoveDown.Enabled = playlistInfo.SubItems.Count > 0;
			menuItemExportList.Enabled = playlistInfo.SubItems.Count > 0 && !StringUtils.IsNullOrEmpty( searchBox.Text );
			menuItemPlay.Enabled = IsSingleCompletedSelection();

			// Properties, Select All and Settings are enabled only when the current item is in the
			// Ready state.
			menuItemProperties.Enabled = menuItemSelectAll.Enabled = menuItemSettings.Enabled =
				currentItem != null && currentItem.State == DliItem.ItemState.Ready && playlistInfo.SubItems.Count >= 0;

			menuItemOpenSource.Enabled = currentItem != null;

			// These entries read the Select All state set just above, so this assignment must come
			// after it.
			menuItemStop.Enabled = menuItemDownloadLater.Enabled = menuItemDownloadNow.Enabled =
				menuItemSelectAll.Enabled && AreSelectedItemsRetryable();

			menuItemCopyTitle.Enabled = selectedCount > 0;
		}


		private bool IsSingleCompletedSelection()
		{
			DliItem[] array = GetSelectedVideoItems().ToArray();
			// True only when exactly one item is selected and its state is Completed.
			if ( array.Length != 1 )
			{
				return false;
			}
			DliItem current = GetSelectedVideoItems()[0];
			return current.State == DliItem.ItemState.Completed;
		}

		//if one of selected videos is cancelled, failed or completed return false.
		private bool AreSelectedItemsRetryable()
		{
			// An empty selection returns true.
			foreach(DliItem selectedItem in GetSelectedVideoItems() )
			{
				if ( selectedItem.State == DliItem.ItemState.Completed )
					return false;
				if ( selectedItem.State == DliItem.ItemState.Failed ) 
					return false;
				if ( selectedItem.State == DliItem.ItemState.Cancelled ) 
					return false;
			}
			return true;
		}

		#endregion
	}
}

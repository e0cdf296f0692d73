/*
 * These are the menu and toolbar handlers for the main form's download list. Most of them read the
 * selected rows or the focused row of downloadView and pass those items to shared helpers such as
 * RemoveItems, QueueUrls, CancelDownloading and PauseDownloadingItem. Clearing the history
 * releases the queued items, drops the visible ones from the view and from the tracking
 * collections, stores the clear time in preferences and rewrites the queue. Several handlers join
 * the selected URLs into one CRLF-separated string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.Controls;
using AlnoZa.Utils;

namespace RalveMex
{
	/// <summary>
	/// Главная форма приложения.
	/// </summary>
	public partial class Main : DvsMain
	{
		/// <summary>
		/// Очищает список.
		/// </summary>
		private void ClearDownloadHistory()
		{
			// Each queue item is released, but only items still shown in the view get the removal
			// callback and are dropped from the view, downloadItems and pendingItems.
			foreach( DliItem item in downloadQueue.Items )
			{
				ReleaseItem( item );
				if( downloadView.Items.IndexOf( item ) < 0 )
				{
					continue;
				}
				_ItemRemovedHandler( item );
				downloadView.Items.Remove( item, false );
				downloadItems.Remove( item );
				pendingItems.Remove( item );
			}

			ResetQueueState( downloadQueue );

			// After the queue state is reset, the items from FlatItems are released as well.
			foreach( DliItem item in downloadQueue.FlatItems )
			{
				ReleaseItem( item );
			}

			// The clear time is stored as DateTime ticks before the clear interval is applied
			// again.
			GetProvider().Set( PrefNames.LastClearHistoryTme.ToString(), DateTime.Now.Ticks );

			ApplyClearHistoryInterval();

			downloadView.Refresh();

			UpdateQueueState( downloadQueue );
			downloadQueue.WriteItems( true );

			UpdateControlsState();
		}

		void OnToolbarAction( object sender, EventArgs e )
		{
			_MenuItemExternalEditHandler();
		}

		private void OnDownloadUrlsClick( object sender, EventArgs e )
		{
			if( downloadView.SelectedItems.Count() == 0 )
			{
				return;
			}

			string buffer = string.Empty;

			// The URLs are joined with CRLF, and the separator is added only once buffer is
			// non-empty; for example, items "a" and "b" give "a\r\nb".
			foreach( DliItem item in downloadView.SelectedItems )
			{
				if( !string.IsNullOrEmpty( buffer ) )
				{
					buffer += "\r\n";
				}

				buffer += item.Url;
			}

			QueueUrls( buffer, false, false, false, false );
		}

		private void _CopyDownloadUrl( object sender, EventArgs e )
		{
			if( downloadView.SelectedItems.Count() == 0 )
			{
				return;
			}

			try
			{
				var buffer = "";
				foreach( DliItem item in downloadView.SelectedItems )
				{
					if( !string.IsNullOrEmpty( buffer ) )
					{
						buffer += "\r\n";
					}

					buffer += item.Url;
				}

				// Any exception from building the text or setting the clipboard is caught and
				// ignored, so the user sees no error.
				Clipboard.SetText( buffer );
			}
			catch( Exception )
			{
			}
		}

		void OnOpenInBrowserClick( object sender, EventArgs e )
		{
			if( downloadView.SelectedItems.Count() == 0 )
			{
				return;
			}

			foreach( DliItem item in downloadView.SelectedItems )
			{
				string url = item.Url;

				// An empty URL ends the whole loop, so selected items after it are not opened.
				if( string.IsNullOrEmpty( url ) )
				{
					return;
				}

				// A nonzero result is logged together with its URL, and the loop goes on to the
				// next item.
				if( NetUtils.OpenUrlInBrowser( url ) != 0 )
				{
					DvsMain.Log.Error( string.Concat( "UrlOpenError: ", url, "." ) );
				}
			}
		}

		private void _RemoveSelectedHandler( object sender, EventArgs e )
		{
            // While a row is being edited, the delete action does nothing.
            if(downloadView.IsEditing)
            {
                return;
            }

			// A non-empty selection takes priority and returns early, skipping
			// UpdateControlsState; otherwise only the focused row is removed, where -1 means no
			// row has focus.
			if( downloadView.SelectedItems.Count() != 0 )
			{
				RemoveItems( downloadView.SelectedItems );

				return;
			}

			int idx = downloadView.FocusedIndex;

			if( idx != -1 ) 
			{
				RemoveItem( downloadView.Items[idx], false );
			}

			UpdateControlsState();
		}

		private void OnRemoveAllClick( object sender, EventArgs e )
		{
			RemoveItems( null );
		}

		private void OnResetListClick( object sender, EventArgs e )
		{
			CancelDownloading( null );
			ProcessVisibleItems();
		}

		private void _PauseButtonClicked( object sender, EventArgs e )
		{
			PauseDownloadingItem( null );
		}

		private void _SaveLinksToListFileHandler( object sender, EventArgs e )
		{
			if( saveDialog.ShowDialog( this ) != DialogResult.OK )
			{
				return;
			}

			int linksCount = downloadView.Items.Count;

			StringBuilder sb = new StringBuilder();

			// The rows are written from last to first, one URL per CRLF line, so the file lists
			// them in reverse view order.
			for( int i = linksCount - 1; i >= 0; i-- )
			{
				sb.AppendFormat( "{0}{1}\r\n", "", downloadView.Items[i].Url );
			}

            StreamWriter sw = new StreamWriter(saveDialog.FileName);

            sw.Write(sb.ToString());

			sw.Close();

			sb.Length = 0;
			sb.Capacity = 0;
			sb = null;
		}

		private void _LoadLinksFromListFileHandler( object sender, EventArgs e )
		{
			if( openDialog.ShowDialog( this ) == DialogResult.OK )
			{
				OpenOutputFile( openDialog.FileName, false );
			}
		}

		void OnShowSettingsClick( object sender, EventArgs e )
		{
			RefreshItemList();
		}

		void OnHelpClick(object sender, EventArgs e)
		{
			ShowHelp();
		}

		void OnDownloadItemClick(object sender, EventArgs e)
		{
			// Returns when the view has no rows, then reads the first row before the context check.
			if( downloadView.Items.Count == 0 )
			{
				return;
			}

			var item = downloadView.Items[0];

			if( !_IsInMainDlgContext() )
			{
				return;
			}

			// The first row's URL is kept in the timer's Tag before that row is removed, so the
			// value can still be read after the removal.
			pollTimer.Tag = item.Url;
			pollTimer.Start();

			RemoveItems( new List<DliItem>{item} );
			ShowPleaseWaitForm();
		}

		private void OnRetryFailedClick( object sender, EventArgs e )
		{
			RetryFailedDownloads( false );
		}
	}
}

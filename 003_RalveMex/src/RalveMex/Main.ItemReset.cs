/*
 * Cancels, removes and resets download items, and adds small helpers for parsing version strings,
 * moving a file onto a destination with a status code, and fetching update text over HTTP.
 * FinalizeItemState calls RemoveItemAndFiles to stop tasks and delete outputs without resetting
 * state. It then sets cancelled or reconvert states on the item and its sub-items, stamps dates,
 * re-queues the item and refreshes the view. RemoveItemAndFiles can instead end by calling
 * ResetItemState, which returns the whole item or one sub-item to Ready or PreReady with zero
 * progress.
 */
using System;
using System.Diagnostics;
using System.Net;

using System.Media;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using App.Native;
using DownloadHelpers;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.TroubleShooter;
using AlnoZa.Utils;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        #region UI helpers

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void FinalizeItemState(DliItem ii, bool isFromCmd) 
	    {
		   	DliItemInfo iInfo;

			if (Log.IsDebugEnabled)
			{
				Log.Debug(NativeInterop.GetResourceString(17624));
			}

			// If the item info cannot be obtained, nothing is removed or changed.
			if (!DownloadUtilities.TryGetItemInfo(ii, out iInfo))
				return;

			// False stops RemoveItemAndFiles from calling ResetItemState, so the states set below
			// are not first reset to Ready or PreReady.
			RemoveItemAndFiles(ii, false);
			
			// An item whose sub-item list is null or empty takes the else branch and is simply
			// cancelled.
			if (ii.IsMultiItem && iInfo.SubItems != null && iInfo.SubItems.Count > 0)
			{
				bool newReconvert = false;
				// Completed and failed sub-items keep their state; every other state is cancelled
				// and date-stamped.
				foreach (DliItem reqItem in iInfo.SubItems)
				{									
					switch(reqItem.State)
					{
						case DliItem.ItemState.Completed:
							newReconvert = true;
							break; 

						case DliItem.ItemState.Failed:
							break;

						default:
							reqItem.State = DliItem.ItemState.Cancelled;
							StampDownloadDate(reqItem);
							break;
					}
				}
				
				// Example: sub-items Completed, Failed and Downloading leave the third Cancelled,
				// and the one Completed makes the parent NewReconvert; with no Completed sub-item
				// the parent is Cancelled.
				ii.State = newReconvert ? DliItem.ItemState.NewReconvert :  DliItem.ItemState.Cancelled;															
			}
			else
			{
				ii.State = DliItem.ItemState.Cancelled;
			}

			// Both branches end here: the item is stamped, re-queued and the view refreshed.
			StampDownloadDate(ii);
			AddItemToQueue(ii);
			downloadView.Refresh(true);
	    }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void RemoveItemAndFiles(DliItem e, bool resetState = true)
        {
			if (Log.IsDebugEnabled)
			{
				Log.Debug(NativeInterop.GetResourceString(17660));
			}

            // The download task is removed first for single and multi items alike.
            CreateDownloadHelper().RemoveTask(e, false);
            
            if (e.IsMultiItem)
            {
                // Only checked sub-items are visited, and e.UserData is cast to DliItemInfo
                // without a check.
                foreach (DliItem reqItem in ((DliItemInfo)e.UserData).CheckedSubItems)
                {				
					// Sub-items lose their converter task only while converting, whereas a single
					// item always gets removeTask.
					if (reqItem.State == DliItem.ItemState.Converting)
					{
						CreateConverter().removeTask(reqItem.UserData);
					}
								
	                // Files are deleted only when IsNativeFlagSet holds; each deletion has its own
	                // try, so a failure on the first file does not skip the second.
	                if (IsNativeFlagSet(reqItem))
	                {				
                	    try
                	    {
                	        mayBeDeleteFile(((DliItemInfo)reqItem.UserData).OutputFileNameAfterDownloading);								
						}
    	                catch {}

						try
                	    {
                	        mayBeDeleteFile(((DliItemInfo)reqItem.UserData).OutputFileNameAfterConversion);
						}
    	                catch {}
					}
                }
				
				// Once all sub-items are handled, temp files in the item's output folder are
				// deleted.
				DownloadUtilities.DeleteTempFiles(((DliItemInfo)e.UserData).OutputFolder, false);					
            }
            else
            {
				CreateConverter().removeTask(e.UserData);
			
                try
                {
	                mayBeDeleteFile(((DliItemInfo)e.UserData).OutputFileNameAfterDownloading);
				}
                catch {}

				try
                {
	                mayBeDeleteFile(((DliItemInfo)e.UserData).OutputFileNameAfterConversion);
				}
                catch {}
			}

			// resetState defaults to true; itemId 0 resets the whole item rather than a single
			// sub-item.
			if (resetState)
			{
				ResetItemState(e, 0);
			}
        }
		
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void ResetItemState(DliItem e, ulong itemId)
        {
			if (Log.IsDebugEnabled)
			{
				Log.Debug(NativeInterop.GetResourceString(17710));
			}

            DliItemInfo iInfo = null;
            if (!DownloadUtilities.TryGetItemInfo(e, out iInfo))
                return;
			
            if (e.IsMultiItem)
            {
                // A nonzero id resets only the matching sub-item and returns, leaving the parent
                // untouched; an unknown id changes nothing.
                if (itemId > 0)
                {
                    DliItem subItem;
                    if (DownloadUtilities.TryFindItemById(itemId, iInfo.SubItems, out subItem))
                    {
                        subItem.State = DliItem.ItemState.Ready;
                        subItem.Progress = 0.0F;
                    }
                    return;
                }

                // A playlist with videos is ready to start again; one without goes back to detection.
                e.State = e.VideoCount > 0 ? DliItem.ItemState.Ready : DliItem.ItemState.PreReady; 
                e.Progress = 0.0F;

                foreach (DliItem reqItem in iInfo.CheckedSubItems)
                {
                    // Checked sub-items are reset when the flag is set or they are of Download
                    // kind; others keep their state and progress.
                    if (IsNativeFlagSet(reqItem)
                    || (DliItem.ItemKind.Download == reqItem.Kind)
                    ) 
                    {   
                        reqItem.State = DliItem.ItemState.Ready;
                        reqItem.Progress = 0.0F;            
                    }
                }
            }
            else
            {
                // A single item becomes Ready when its info reports items ready to download,
                // otherwise PreReady.
                e.State = iInfo.ItemsReadyToDownload ? DliItem.ItemState.Ready : DliItem.ItemState.PreReady;         
                e.Progress = 0.0F;
            }
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private Version ParseVersion(String str) 
        {
            Version res = null;
            
            try
            {
                // The string is first parsed as given, for example "1.2.3".
                res = new Version(str);
            } 
            catch 
            {
                try 
                {
                    // The fallback turns commas into dots, so "1,2,3" parses as 1.2.3; if that
                    // fails too, the error is logged and null returned.
                    res = new Version(str.Replace(',', '.'));
                } 
                catch(Exception e) 
                {
                    Log.Error("Error on convert to version, " + e.ToString() + "; str = " + str + "\n");
                }
            }

            return res;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private int CopyFileWithRetry(string src, string dst, bool onError = true) 
        {
			// Return codes: 0 success, 1 missing source, 2 access denied, 3 any other error.
			if (!src.IsFileExist())
            {
                Log.Debug("Error because source file does not exist");
                return 1;
            }
            
            try
            {
                // An existing destination is deleted before MoveFile is called; the file is moved,
                // not copied.
                if (dst.IsFileExist())
                {
                    mayBeDeleteFile(dst);
				}
				
                MoveFile(src, dst);
            }
            catch(UnauthorizedAccessException e)
            {
                // The notice is shown through UiInvoke only when onError is true; the error is
                // logged either way.
                if (onError)
                {
                    UiInvoke(delegate()
                    {
                        ShowStartupNotice();
                    }
                    );
                }

                Log.Error("Error on copy file, " + e.ToString());
                return 2; 
       		}
            catch(Exception e)
            {
                Log.Error("Error on copy file, " + e.ToString());
                return 3; 
			}

            return 0;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private string DownloadUpdateInfo()
		{
            string dataStr = null;
            try
            {
                WebClient client = new WebClient();
                try
                {
                    // The proxy is set only when GetWebProxy returns one; otherwise the client
                    // keeps its default.
                    WebProxy proxy = GetWebProxy();
                    if (proxy != null)
                    {
                        client.Proxy = proxy;
                    }

                    // The text is returned as downloaded; on any exception it is logged when Log
                    // exists and null is returned, so callers must handle null.
                    dataStr = client.DownloadString(DvsUrls.UpdateDirectoryUrl + "/xpspecial/youtube/YouTube-Converter/update.txt");
                }
                finally
                {
                    // The finally block disposes the client even when DownloadString throws.
                    if (client != null)
                    {
                        client.Dispose();
                    }
                }
            }
            catch(Exception e)
            {
                if (Log != null)
                {
                    Log.Error("Error DownloadString: " + e.ToString());                
                }
                dataStr = null;
            }

            return dataStr;
        }
        #endregion
    }
}

/*
 * Finds entries in downloadView by top-level id, sub-item id or conversion id, and combines item
 * durations into an output-size estimate and a duration-weighted overall progress. Each item's
 * DliItemInfo lives in its UserData and is cast there on every lookup. The size and progress
 * methods share the same rule for which items count: GetSelectedDuration supplies the total that
 * GetOverallProgress divides each item's duration by.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.Dialogs;
using AlnoZa.Controls;
using AlnoZa.Presets;
using AlnoZa.Utils;
using DownloadHelpers;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		/// <summary>
		/// Scans only top-level items, so a sub-item's id is never matched here.
		/// </summary>
		private bool TryFindItemById(ulong e, out DliItem m)
		{
			DliItem o = null;
			bool x = false;
			
			m = null;
			
			if (Log.IsDebugEnabled)
			{
				Log.Debug("FindItemByIDInNestedList Start!");
			}
			
			foreach (DliItem y in downloadView.Items)
			{
				if ((y.UserData as DliItemInfo).Id == e)
				{
					o = y;
					x = true;
					
					m = o;
					break;
				}
			}
			return x;
		}
		
		/// <summary>
		/// Returns true as soon as the parent with id e is found, even when no sub-item matches and
		/// x stays null; an m of 0 skips the sub-item search.
		/// </summary>
		private bool TryFindSubItem(ulong e, ulong m, out DliItem o, out DliItem x)
		{
			o = null;
			x = null;
			
			foreach (DliItem y in downloadView.Items)
			{
				if ((y.UserData as DliItemInfo).Id == e)
				{
					o = y;
					if (o.IsMultiItem && m > 0)
					{
						foreach (DliItem z in (o.UserData as DliItemInfo).SubItems)
						{
							if ((z.UserData as DliItemInfo).Id == m)
							{
								x = z;
								break;
							}
						}
					}
					return true;
				}
			}
			return false;
		}
		
		private bool TryFindByConversionId(ulong e, out DliItem m, out DliItem o)
		{
			DliItem z = null;
			DliItemInfo aa = null;
			
			m = null;
			o = null;
			
			foreach (DliItem x in downloadView.Items)
			{
				DliItemInfo y = x.UserData as DliItemInfo;
				if (null != y)
				{
					// A multi-item's own ConversionId is never compared; only its sub-items are.
					// The inner break leaves just the inner loop, so the outer scan keeps going.
					if (x.IsMultiItem && null != y.SubItems)
					{
						foreach (DliItem ac in y.SubItems)
						{
							z = ac;
							
							aa = z.UserData as DliItemInfo;
							if (aa.ConversionId == e)
							{
								m = x;
								o = z;
								break;
							}
						}
						continue;
					}
					
					if (y.ConversionId == e)
					{
						m = x;
						break;
					}
				}
			}
			return (m != null);
		}
		
		/// <summary>
		/// Success is judged by whether m was assigned, not by a separate flag.
		/// </summary>
		private bool TryFindItemWithId(ulong e, out DliItem m)
		{
			m = null;
			
			foreach (DliItem y in downloadView.Items)
			{
				if ((y.UserData as DliItemInfo).Id == e)
				{
					m = y;
					break;
				}
			}
			
			return (m != null);
		}
		
		private IList<DliItem> GetActiveItems()
		{
			IList<DliItem> result = new List<DliItem>();
			
			foreach (DliItem m in downloadView.Items)
			{
				// Any state other than these three counts as active, so paused or finished items
				// still add duration.
				if (m.State != DliItem.ItemState.Failed && m.State != DliItem.ItemState.Cancelled && m.State != DliItem.ItemState.Opening)
				{
					result.Add(m);
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Returns 0 when no preset is selected.
		/// </summary>
		private float EstimateOutputSize()
		{
			double durationSec;
			int Abitrate;
			int Vbitrate;
			
			if (GetSelectedPreset() == null)
			{
				return 0f;
			}
			
			durationSec = 0;
			Abitrate = GetSelectedPreset().AudioBitrate;
			Vbitrate = GetSelectedPreset().VideoBitrate;
			
			foreach (DliItem it in GetActiveItems())
			{
				durationSec += Convert.ToDouble(it.Duration);
			}
			
			double result = GetEstimatedSize(durationSec, Abitrate, Vbitrate);
			
			// GetEstimatedSize's result is scaled down by 1024, e.g. 2048 becomes 2.
			return (float)(result / 1024.0);
		}
		
		private void LogItemDetails(string e, DliItem m)
		{
			StringBuilder o = null;
			// The message is built only when debug logging is on, so callers pay nothing
			// otherwise.
			if (Log.IsDebugEnabled)
			{
				o = new StringBuilder();
				o.AppendFormat("{0} ", e);
				if (m != null)
				{
					o.AppendFormat("id: {0} ", (m.UserData as DliItemInfo).Id);
				}
				else
				{
					o.AppendFormat("no item ");
				}
				Log.Debug(o.ToString());
				o.Length = 0;
				o.Capacity = 0;
				o = null;
			}
		}
		
		private void LogCurrentPreset()
		{
			Preset m = null;
			
			if (!Log.IsDebugEnabled)
				return;
			
			m = GetSelectedPreset();
			if (m == null)
				return;
			
			Log.Debug("OnStartDownloadStatistics: " + m.AsString());
		}
		
		private bool CanStartItem(DliItem e, bool m)
		{
			DliItemInfo o = null;
			
			// Only Ready, Paused or PreReady items may start.
			if (e.State != DliItem.ItemState.Ready && e.State != DliItem.ItemState.Paused && e.State != DliItem.ItemState.PreReady)
			{
				return false;
			}
			
			if (!DownloadUtilities.TryGetItemInfo(e, out o))
			{
				return false;
			}
			
			// A multi-item needs at least one checked sub-item; m decides whether the user is told
			// why it was refused.
			if (e.IsMultiItem && o.CheckedSubItems.Count == 0)
			{
				if (m)
				{
					MessageBoxEx.Show(this, string.Format("{0}\n{1}", GetNoVideoSelectedMessage(), GetSelectVideosMessage()), GetInformationText(), MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				return false;
			}
			
			return true;
		}
		
		private double GetSelectedDuration()
		{
			double commonDuration = 0.0;
			
			foreach (DliItem it in downloadView.Items)
			{
				// An item counts if its native flag is set or it is waiting in pendingItems2;
				// multi-items contribute only their selected videos.
				if (IsNativeFlagSet(it) || pendingItems2.Contains(it))
				{
					if (it.IsMultiItem)
					{
						commonDuration += (it.UserData as DliItemInfo).SelectedVideosDuration;
					}
					else
					{
						commonDuration += it.Duration;
					}
				}
			}
			
			return commonDuration;
		}
		
		private float GetOverallProgress()
		{
			float result = 0;
			
			try
			{
				float wholeFileDur = (float)GetSelectedDuration();
				double currentFileDur;
				float resultProgress;
				
				foreach (DliItem it in downloadView.Items)
				{
					if (!IsNativeFlagSet(it) && !pendingItems2.Contains(it))
					{
						continue;
					}
					
					if (it.IsMultiItem)
					{
						currentFileDur = (it.UserData as DliItemInfo).SelectedVideosDuration;
					}
					else
					{
						currentFileDur = it.Duration;
					}
					// Turns the item's duration into its share of the total, e.g. 30 of 120
					// seconds gives 0.25.
					currentFileDur /= wholeFileDur;
					
					if (IsNativeFlagSet(it))
					{
						if (it.IsMultiItem)
						{
							resultProgress = it.Progress;
						}
						else if (GetProvider().getBool(PreferenceKeys.ConversionNeeded.ToString()))
						{
							// With conversion enabled, download fills 0 to 50 and conversion 50 to
							// 100: Progress 40 while downloading gives 20, while Converting gives
							// (1 + 0.4) * 50 = 70.
							resultProgress = (float)(((it.State == DliItem.ItemState.Converting ? 1 : 0) + it.Progress / 100f) * 50.0f);
						}
						else
						{
							resultProgress = it.Progress;
						}
					}
					else
					{
						// Items counted only through pendingItems2 are treated as complete.
						resultProgress = 100f;
					}
					// Weighted sum, e.g. shares 0.25 and 0.75 at 100 and 20 give 25 + 15 = 40.
					result += (float)(resultProgress * currentFileDur);
				}
			}
			catch (Exception ex)
			{
				// On an exception, the sum accumulated so far is still returned.
				Log.Error("GetProgressEngineUpdateProgress: " + ex.ToString());
			}
			
			return result;
		}
 
	}
}

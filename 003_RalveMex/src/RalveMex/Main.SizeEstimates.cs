/*
 * Finds download-list entries by conversion identifier, selects the entries that can still be
 * downloaded, estimates the output size of the selected preset for them, and checks whether an
 * entry may be converted. EstimateOutputSizeMb passes the durations of GetDownloadableItems to
 * GetEstimatedSize, and returns zero when no preset is selected. Each lookup and filter walks
 * downloadView.Items in list order and reads entry details from a DliItemInfo.
 */
#pragma warning disable CS1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Utils;
using DownloadHelpers;
using static StringTable.Strings2;

namespace RalveMex
{
   public partial class Main : DvsMain
   {
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool TryFindItem(
    ulong conversionId,
    out DliItem item)
    {
     if (Log.IsDebugEnabled)
      Log.Debug(Get(7694));
     item = null;
     // Returns the first entry whose Id matches and does not search sub-items, unlike
     // TryFindItemWithSubItems, which compares ConversionId.
     foreach (DliItem dliItem in (IEnumerable) downloadView.Items)
     {
      if ((dliItem.UserData as DliItemInfo).Id == conversionId)
      {
       item = dliItem;
       return true;
      }
     }
     return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool TryFindItemWithSubItems(
    ulong conversionId,
    out DliItem item,
    out DliItem subItem)
    {
     item = null;
     subItem = null;
     foreach (DliItem dliItem1 in (IEnumerable) downloadView.Items)
     {
      if (dliItem1.UserData is DliItemInfo userData)
      {
       // Multi-item entries match only through their sub-items. A sub-item match ends only the
       // inner loop, so the outer scan continues and a later match overwrites item and subItem.
       if (dliItem1.IsMultiItem && userData.SubItems != null)
       {
        foreach (DliItem dliItem2 in userData.SubItems)
        {
         if ((dliItem2.UserData as DliItemInfo).ConversionId == conversionId)
         {
          item = dliItem1;
          subItem = dliItem2;
          break;
         }
        }
       }
       else if (userData.ConversionId == conversionId)
       {
        item = dliItem1;
        break;
       }
      }
     }
     return item != null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private IList<DliItem> GetDownloadableItems()
    {
     IList<DliItem> dliItemList = (IList<DliItem>) new List<DliItem>();
     foreach (DliItem dliItem in (IEnumerable) this.downloadView.Items) 
     {
      // Entries in the Failed, Cancelled and Opening states are left out; entries in every other
      // state count.
      if (dliItem.State != DliItem.ItemState.Failed && dliItem.State!= DliItem.ItemState.Cancelled && dliItem.State != DliItem.ItemState.Opening)
      {
       dliItemList.Add(dliItem);
      }
     }
     return dliItemList;
    }
    
     [MethodImpl(MethodImplOptions.NoInlining)]
    private float EstimateOutputSizeMb()
    {
     if (this.GetSelectedPreset() == null)
      return 0.0f;
     double num = 0.0;
     double totalDuration = 0.0;
     int audioBitrate = this.GetSelectedPreset().AudioBitrate;
     int videoBitrate = this.GetSelectedPreset().VideoBitrate;
     foreach (DliItem dliItem in (IEnumerable<DliItem>) this.GetDownloadableItems())
      totalDuration += dliItem.Duration;
      // Runs once after the loop, on the summed duration of all downloadable entries.
      num = GetEstimatedSize(totalDuration, audioBitrate, videoBitrate);
     return (float) (num / 1024.0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double GetEstimatedSize(
    double commonDuration,
    int audioBitrate,
    int videoBitrate)
    {
     double num = 0.0;
      // Each bitrate is divided by 8 and increased by 1, then the sum is multiplied by the
      // duration. For 60, 128 and 1024 this gives 60 × (16 + 1 + 128 + 1) = 8760, which
      // EstimateOutputSizeMb divides by 1024 to about 8.55.
      num = commonDuration * ((double) audioBitrate / 8.0 + 1.0 + (double) videoBitrate / 8.0 + 1.0);
     return num;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool ValidateItemForConversion(DliItem item, bool useAdvancedItemInfo)
    {
     if (item.State != DliItem.ItemState.Ready && item.State != DliItem.ItemState.Paused && item.State != DliItem.ItemState.PreReady)
      return false;
     if (!SharedTables.TryGetItemInfo((object) item, out DliItemInfo itemInfo))
      return false;
     // Single entries pass once their state and info check out. Multi-item entries also need at
     // least one checked sub-item, and the message is shown only when useAdvancedItemInfo is set.
     if (!item.IsMultiItem)
      return true;
     if (itemInfo.CheckedSubItems.Count != 0)
      return true;
     if (useAdvancedItemInfo)
      MessageBoxEx.Show((IWin32Window) this, string.Format(Get(7842), Application.ProductName, Application.ProductVersion), MessageText, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
     return false;
    }
    
   }
}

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
    protected override bool AskAboutProxyLogin(
    ref bool bRememberPasswd,
    ref string userName,
    ref string passwd,
    string proxyServer)
    {
     Log.Debug(jnyy4PdsTv(7598));
     bool result;
     if (InvokeRequired)
     {
      object[] m = new object[4];
      m[0] = bRememberPasswd;
      m[1] = userName;
      m[2] = passwd;
      m[3] = proxyServer;
      // Invoke moves the dialog onto the UI thread. The ref values travel in the argument array,
      // so they are read back from it afterwards.
      result = (bool) Invoke(new AskAboutProxyLoginDelegate(AskAboutProxyLogin), m);
      bRememberPasswd = (bool) m[0];
      userName = (string) m[1];
      passwd = (string) m[2];
     }
     else
     {
      AuthenticationForm authenticationForm = new AuthenticationForm(this);
      // Any result other than Cancel counts as consent, including No or Abort.
      result = authenticationForm.ShowAuthenticationForm(ref userName,
       ref passwd, proxyServer, ref bRememberPasswd) != DialogResult.Cancel;
     }

     Log.Debug(jnyy4PdsTv(7646));
     return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool TryFindItem(
    ulong conversionId,
    out DliItem item)
    {
     if (Log.IsDebugEnabled)
      Log.Debug(jnyy4PdsTv(7694));
     item = null;
     foreach (DliItem dliItem in (IEnumerable) downloadView.Items)
     {
      // The cast yields null for other UserData types, so reading Id would then throw.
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
       // A multi-item with null SubItems falls through to its own ConversionId.
       if (dliItem1.IsMultiItem && userData.SubItems != null)
       {
        foreach (DliItem dliItem2 in userData.SubItems)
        {
         // Sub-items are matched by ConversionId, not Id. The break leaves only the inner loop, so
         // the outer loop keeps scanning and a later match overwrites an earlier one.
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
        // This break ends the whole scan, so the first plain match is kept.
        break;
       }
      }
     }
     return item != null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool TryFindItemById(
    ulong videoId,
    out DliItem item)
    {
     foreach (DliItem dliItem in (IEnumerable) this.downloadView.Items)
     {
      if ((dliItem.UserData as DliItemInfo).Id == videoId)
      {
       item = dliItem;
       return true;
      }
     }
     item = (DliItem) null;
     return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private IList<DliItem> GetDownloadableItems()
    {
     IList<DliItem> dliItemList = (IList<DliItem>) new List<DliItem>();
     foreach (DliItem dliItem in (IEnumerable) this.downloadView.Items) 
     {
      // Failed, Cancelled and Opening items are left out of the size estimate.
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
     // Without a selected preset there are no bitrates, so the estimate is 0.
     if (this.GetSelectedPreset() == null)
      return 0.0f;
     double num = 0.0;
     double totalDuration = 0.0;
     int audioBitrate = this.GetSelectedPreset().AudioBitrate;
     int videoBitrate = this.GetSelectedPreset().VideoBitrate;
     foreach (DliItem dliItem in (IEnumerable<DliItem>) this.GetDownloadableItems())
      totalDuration += dliItem.Duration;
      num = GetEstimatedSize(totalDuration, audioBitrate, videoBitrate);
     // Dividing by 1024 scales the estimate one unit up, so 8580 becomes about 8.38.
     return (float) (num / 1024.0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double GetEstimatedSize(
    double commonDuration,
    int audioBitrate,
    int videoBitrate)
    {
     double num = 0.0;
      // Each bitrate is divided by 8 to turn bits into bytes, with 1 added per stream as overhead.
      // Example: 60 s at 128 audio and 1000 video gives 60 * (16 + 1 + 125 + 1) = 8580.
      num = commonDuration * ((double) audioBitrate / 8.0 + 1.0 + (double) videoBitrate / 8.0 + 1.0);
     return num;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LogItemDetails(
    string localProcedureName,
    DliItem item)
    {
     if (!Log.IsDebugEnabled)
      return;
     StringBuilder stringBuilder = new StringBuilder();
     stringBuilder.AppendFormat(jnyy4PdsTv(7732), localProcedureName);
     if (item != null)
      stringBuilder.AppendFormat(jnyy4PdsTv(7792), (item.UserData as DliItemInfo).Id);
     else
      stringBuilder.AppendFormat(jnyy4PdsTv(7770), new object[0]);
     Log.Debug(stringBuilder.ToString());
     // Setting Capacity to 0 releases the builder's buffer.
     stringBuilder.Length = 0;
     stringBuilder.Capacity = 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LogCurrentPreset()
    {
     if (!Log.IsDebugEnabled)
      return;
     Preset currentPreset = this.GetSelectedPreset();
     if (currentPreset == null)
      return;
     Log.Debug(jnyy4PdsTv(7822) + currentPreset.AsString());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool ValidateItemForConversion(DliItem item, bool useAdvancedItemInfo)
    {
     // Only Ready, Paused or PreReady items can be converted.
     if (item.State != DliItem.ItemState.Ready && item.State != DliItem.ItemState.Paused && item.State != DliItem.ItemState.PreReady)
      return false;
     if (!SharedTables.TryGetItemInfo((object) item, out DliItemInfo itemInfo))
      return false;
     if (!item.IsMultiItem)
      return true;
     // A multi-item needs at least one checked sub-item. Otherwise the message box is shown only
     // when useAdvancedItemInfo is set.
     if (itemInfo.CheckedSubItems.Count != 0)
      return true;
     if (useAdvancedItemInfo)
      MessageBoxEx.Show((IWin32Window) this, string.Format(jnyy4PdsTv(7842), Application.ProductName, Application.ProductVersion), MessageText, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
     return false;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private double GetSelectedDuration()
    {
     double num = 0.0;
     foreach (DliItem dliItem in (IEnumerable) this.downloadView.Items)
     {
      // Pending items count even after they are unchecked, which keeps this total in line with
      // GetOverallProgress.
      if (dliItem.Checked || this.pendingItems.Contains(dliItem))
      {
       if (dliItem.IsMultiItem)
       {         
           num += (dliItem.UserData as DliItemInfo).SelectedVideosDuration;
       }
       else
        num += dliItem.Duration;
      }
     }
     return num;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private float GetOverallProgress()
    {
     float num1 = 0.0f;
     try
     {
      float num2 = (float) this.GetSelectedDuration();
      foreach (DliItem dliItem1 in (IEnumerable) this.downloadView.Items)
      {
       if (!dliItem1.Checked && !this.pendingItems.Contains(dliItem1))
        continue;

       double num;
       if (dliItem1.IsMultiItem)
       {
           num = (dliItem1.UserData as DliItemInfo).SelectedVideosDuration;
       }
       else
        num = dliItem1.Duration;
       // This turns the item's duration into its share of the whole selection. If the selected
       // duration is zero, the share becomes NaN or infinity rather than throwing.
       num /= (double) num2;

       float num3;
       if (!dliItem1.Checked)
        num3 = 100f;
       else if (!dliItem1.IsMultiItem && GetProvider().GetBool(PrefNames.ConversionNeeded.ToString()))
        num3 = 50f * ((dliItem1.State == DliItem.ItemState.Converting ? 1 : 0) + dliItem1.Progress / 100f);
       else
        num3 = dliItem1.Progress;
       // The weighted shares add up to 0..100 when every item's progress is within 0..100.
       num1 += (float) (num3 * num);
      }
     }
     catch (Exception ex)
     {
      Log.Error(jnyy4PdsTv(7860) + ex.Message);
     }
     return num1;
    }
   }
}

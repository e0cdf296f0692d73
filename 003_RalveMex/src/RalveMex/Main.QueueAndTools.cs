/*
 * Part of the main window class: it fixes the size limits used when the window is maximized, runs
 * an external helper tool under a registry flag and a process check, and manages the download
 * queue and the download view. The update path runs in order: CheckAndPromptUpdate calls
 * IsRegistryFlagSet, then IsAnotherInstanceRunning, possibly in a prompt loop, and then
 * LaunchTool, whose exit code it logs. The queue methods share the downloadQueue and downloadView
 * fields. AddItemToQueue reorders the view under the syncRoot2 lock, while ExportUrlList and
 * RemoveQueuedItems read or change the view without taking that lock.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using App.Native;
using AlnoZa.AppFx;
using AlnoZa.Utils;
using Microsoft.Win32;

namespace RalveMex
{
  public partial class Main : DvsMain
  {
    /// <summary>
    /// Copies the native MINMAXINFO out of the pointer, overwrites the maximized position,
    /// maximized size and tracking limits, and writes it back. If no monitor handle comes back, the
    /// structure is written back unchanged.
    /// </summary>
    private static void ApplyMaximizedBounds(IntPtr windowHandle, IntPtr minMaxInfoPtr)
    {
      const uint MONITOR_DEFAULTTONEAREST = 2;
      MINMAXINFO minMaxInfo = (MINMAXINFO)Marshal.PtrToStructure(minMaxInfoPtr, typeof(MINMAXINFO));
      IntPtr monitor = WinApiGraphics.MonitorFromWindow(windowHandle, MONITOR_DEFAULTTONEAREST);
      if (monitor != IntPtr.Zero)
      {
        WinApiGraphics.MONITORINFO monitorInfo = default(WinApiGraphics.MONITORINFO);
        WinApiGraphics.GetMonitorInfo(monitor, ref monitorInfo);
        minMaxInfo.ptMaxPosition.X = Main.MaximizedModeLeft;
        minMaxInfo.ptMaxPosition.Y = 0;
        minMaxInfo.ptMaxSize.X = Main.MaximizedModeMaxWidth;
        // Maximized height is the primary screen's working-area height less 36 pixels, for example
        // 1040 becomes 1004, whichever monitor the window is on.
        minMaxInfo.ptMaxSize.Y = Screen.PrimaryScreen.WorkingArea.Height - 36;
        // The minimum and maximum track widths are both MaximizedModeMaxWidth, so the user cannot
        // change the width. Height can be dragged only between 530 and 1280.
        minMaxInfo.ptMaxTrackSize = new POINT(Main.MaximizedModeMaxWidth, 1280);
        minMaxInfo.ptMinTrackSize = new POINT(Main.MaximizedModeMaxWidth, 530);
      }
      // Only this write-back makes the changes visible to whoever owns the pointer.
      Marshal.StructureToPtr(minMaxInfo, minMaxInfoPtr, true);
    }

    /// <summary>
    /// Returns true only when the key under HKLM exists and the named value equals the int 1. A
    /// missing key or value gives false. A value stored as a non-int type throws on the cast, and
    /// CheckAndPromptUpdate catches and logs that exception.
    /// </summary>
    private bool IsRegistryFlagSet()
    {
      bool isSet = false;
      RegistryKey key = Registry.LocalMachine.OpenSubKey(Programs.DVS_REG_ROOT, false);
      if (key != null)
      {
        object value = key.GetValue(NativeInterop.GetResourceString(20738));
        if (value != null)
        {
          isSet = (int)value == 1;
        }
      }
      return isSet;
    }

    /// <summary>
    /// Compares every process name case-insensitively with one fixed name and stops at the first
    /// match. A process whose name cannot be read, for example because it has just exited, is
    /// skipped instead of failing the scan.
    /// </summary>
    private bool IsAnotherInstanceRunning()
    {
      bool found = false;
      Process[] processes = Process.GetProcesses();
      for (int i = 0; i < processes.Length; i++)
      {
        Process process = processes[i];
        try
        {
          string processName = process.ProcessName;
          if (!string.IsNullOrEmpty(processName) && string.Compare(processName, NativeInterop.GetResourceString(20796), true) == 0)
          {
            found = true;
            break;
          }
        }
        catch (Exception)
        {
        }
      }
      return found;
    }

    /// <summary>
    /// Returns 2 if either file is missing from the CommonBin folder and runs nothing. Otherwise it
    /// returns the helper's own exit code, the native error code on a Win32Exception, or 13 on any
    /// other exception.
    /// </summary>
    private int LaunchTool()
    {
      int exitCode;
      string helperPath = Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.CommonBin), Programs.ToolID.SettingsHelper.ToString() + NativeInterop.GetResourceString(20816));
      string installerPath = Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.CommonBin), Programs.ToolID.insthpr.ToString() + NativeInterop.GetResourceString(20828));
      if (Log.IsTraceEnabled)
      {
        Log.Trace(NativeInterop.GetResourceString(20840) + helperPath);
        Log.Trace(NativeInterop.GetResourceString(20886) + installerPath);
      }
      if (!File.Exists(helperPath))
      {
        if (Log.IsErrorEnabled)
        {
          Log.Error(NativeInterop.GetResourceString(20916) + helperPath + NativeInterop.GetResourceString(20972));
        }
        return 2;
      }
      if (!File.Exists(installerPath))
      {
        if (Log.IsErrorEnabled)
        {
          Log.Error(NativeInterop.GetResourceString(20998) + installerPath + NativeInterop.GetResourceString(21054));
        }
        return 2;
      }
      exitCode = 0;
      StringBuilder arguments = new StringBuilder();
      arguments.Append(NativeInterop.GetResourceString(21080));
      arguments.Append(NativeInterop.GetResourceString(21106));
      // The installer path is placed inside the helper's argument string, between fixed resource
      // fragments.
      arguments.Append(installerPath);
      arguments.Append(NativeInterop.GetResourceString(21112));
      arguments.Append(NativeInterop.GetResourceString(21120));
      try
      {
        ProcessStartInfo startInfo = new ProcessStartInfo();
        startInfo.FileName = helperPath;
        startInfo.Arguments = arguments.ToString();
        Process process = Process.Start(startInfo);
        // Blocks the calling thread until the helper process ends. If Process.Start returns null,
        // the next line throws and the general catch sets the result to 13.
        process.WaitForExit();
        exitCode = process.ExitCode;
      }
      catch (Win32Exception win32Exception)
      {
        exitCode = win32Exception.NativeErrorCode;
        if (Log.IsErrorEnabled)
        {
          Log.Error(NativeInterop.GetResourceString(21162) + helperPath + NativeInterop.GetResourceString(21240) + win32Exception.ToString());
        }
      }
      catch (Exception exception)
      {
        exitCode = 13;
        if (Log.IsErrorEnabled)
        {
          Log.Error(NativeInterop.GetResourceString(21250) + helperPath + NativeInterop.GetResourceString(21328) + exception.ToString());
        }
      }
      arguments.Length = 0;
      arguments.Capacity = 0;
      return exitCode;
    }

    private void CheckAndPromptUpdate()
    {
      try
      {
        if (IsRegistryFlagSet())
        {
          bool canLaunch = false;
          if (!IsAnotherInstanceRunning())
          {
            canLaunch = true;
          }
          else
          {
            string caption = Programs.GetHumanName(Id);
            string message = (string)GetInternetExplorerClosedMessage();
            DialogResult result = MessageBox.Show(message, caption, MessageBoxButtons.OKCancel);
            // Each OK waits 200 ms and checks the processes again. The prompt repeats while the
            // match is still running, and Cancel leaves the loop with canLaunch still false, so
            // nothing is launched.
            while (result == DialogResult.OK)
            {
              Thread.Sleep(200);
              if (!IsAnotherInstanceRunning())
              {
                canLaunch = true;
                break;
              }
              result = MessageBox.Show(message, caption, MessageBoxButtons.OKCancel);
            }
          }
          if (canLaunch)
          {
            int exitCode = LaunchTool();
            // Any nonzero result is logged, which covers the helper's own codes as well as 2 and
            // 13.
            if (exitCode != 0 && Log.IsErrorEnabled)
            {
              Log.Error(NativeInterop.GetResourceString(21338) + exitCode.ToString());
            }
          }
        }
      }
      catch (Exception exception)
      {
        if (Log.IsErrorEnabled)
        {
          Log.Error(NativeInterop.GetResourceString(21468) + exception.ToString());
        }
      }
    }

    private void SaveDownloadQueue()
    {
      // An empty queue leaves everything untouched.
      if (GetItemCount(downloadQueue.GetItemNames()) <= 0)
      {
        return;
      }
      // The queue's text result is processed first and then passed back to QueueUrls with fixed
      // flags.
      string urls = (string)GetTaskResult(downloadQueue);
      ProcessQueueText(urls);
      QueueUrls(urls, true, false, true, true, false);
    }

    private void ExportUrlList()
    {
      try
      {
        // The export file goes in the folder named by the OutputFolder preference, under
        // DownloadListFileName, and replaces any existing file.
        string filePath = Path.Combine(GetProvider().getString(AlnoZa.AppFxApi.Defs.PN.OutputFolder.ToString()), DownloadListFileName);
        int count = downloadView.Items.Count;
        StringBuilder urls = new StringBuilder();
        // The loop runs backwards, so the last row in the view is the first line in the file.
        for (int i = count - 1; i >= 0; i--)
        {
          urls.AppendFormat(NativeInterop.GetResourceString(21542), downloadView.Items[i].Url);
        }
        StreamWriter writer = new StreamWriter(filePath);
        writer.Write(urls.ToString());
        writer.Close();
        urls.Length = 0;
        urls.Capacity = 0;
      }
      catch (Exception exception)
      {
        // A failure while writing is only logged at debug level, so an export that fails shows
        // nothing to the user.
        Log.Debug(NativeInterop.GetResourceString(21556) + exception.ToString());
      }
    }

    private void StartQueueWorker()
    {
      if (Log.IsDebugEnabled)
      {
        Log.Debug(NativeInterop.GetResourceString(21620));
      }
      // With SaveHistory on, the save runs on a new thread, and this method returns without
      // waiting for it.
      if (GetProvider().getBool(PreferenceKeys.SaveHistory.ToString()))
      {
        Thread worker = new Thread(new ThreadStart(downloadQueue.SaveItemsLogged));
        worker.Start();
      }
      else
      {
        ClearPendingTasks(downloadQueue);
      }
    }

    private void AddItemToQueue(DliItem item)
    {
      Log.Debug(NativeInterop.GetResourceString(21658));
      try
      {
        // An item already in the queue is ignored, so adding it twice does nothing.
        if (downloadQueue.Items.IndexOf(item) >= 0)
        {
          return;
        }
        downloadQueue.Items.Add(item);
        lock (syncRoot2)
        {
          int itemIndex = downloadView.Items.IndexOf(item);
          int targetIndex;
          // The target is the view position of the queue's current queued item, or the end of the
          // view when there is none.
          if (GetQueuedItems(downloadQueue) != null)
          {
            targetIndex = downloadView.Items.IndexOf((DliItem)GetQueuedItems(downloadQueue));
          }
          else
          {
            targetIndex = downloadView.Items.Count;
          }
          Log.Debug(string.Concat(new object[] { NativeInterop.GetResourceString(21708), targetIndex, NativeInterop.GetResourceString(21750), itemIndex }));
          if (targetIndex >= 0 && itemIndex >= 0)
          {
            // The value passed is targetIndex - itemIndex - 1. A new last row at Count-1 with no
            // queued item gives Count-(Count-1)-1 = 0, while an item at 5 with a target of 2 gives
            // -4.
            downloadView.Items.Move(item, targetIndex - itemIndex - 1);
          }
          QueueDownloadItem(downloadQueue, item);
        }
      }
      catch (Exception exception)
      {
        Log.Debug(NativeInterop.GetResourceString(21790) + exception.ToString());
      }
    }

    private void RemoveQueuedItems()
    {
      foreach (DliItem item in downloadQueue.Items)
      {
        // Each item leaves the view but stays in downloadQueue.Items, and the queued entry is then
        // set to null.
        downloadView.Items.Remove(item, false);
      }
      QueueDownloadItem(downloadQueue, null);
    }
  }
}

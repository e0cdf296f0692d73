/*
 * Wires up the application extender at startup and provides several append-only log writers.
 * InitializeAppExtender loads settings and writes default properties. It then resolves an
 * IAppExtender from the property manager, falling back to DummyExtender, pushes conversion
 * preferences into MediaConverter's static fields, and finally initializes the extender and lets
 * it modify the form. The log writers are gated by integer preferences read through
 * Main.this_.GetProvider(): EnableExtraDebugLogs for the extra debug file and EnableTestLogs for
 * the test log file. Per-item debug lines combine item timings, sizes, working set and a CPU
 * percentage from a PerformanceCounter, which InitUsageCounter has to create before
 * GetUsagePercent can read it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Utils;
using TestResult = AlnoZa.TroubleShooter.Defs.TestResult;
using AlnoZa.VideoUtils;

using RalveMex;
using App.Native;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeAppExtender()
        {
            if (Log.IsDebugEnabled)
                Log.Debug(NativeInterop.GetResourceString(4890));
            StatsReady = InitializeStatManager();
            // Settings are loaded, then default properties written (they copy the loaded slot and
            // connection counts), before the extender lookup and InitProperties, which read from propman.
            LoadSettings();
            WriteDefaultProperties();
            // The `as` cast gives null both when nothing is registered and when the object does
            // not implement IAppExtender, so either case falls back to DummyExtender and the Init
            // and DoAction calls below never see null.
            appExtender = propman.GetCodeObject(NativeInterop.GetResourceString(4940)) as IAppExtender;
            if (appExtender == null)
                appExtender = new DummyExtender();
            else
                Log.Debug(NativeInterop.GetResourceString(4966));
            InitProperties();
            // Conversion preferences are copied into MediaConverter before appExtender.Init runs,
            // so the extender starts with the priority and accelerator flag already set.
            ApplyConversionSettings();
            appExtender.Init(Log, this, locMgr, GetProvider(), propman, appRegKey);
            // ModifyForm is sent only after Init, with this form and the preset collection as
            // arguments.
            appExtender.DoAction(Defs.ACT.ModifyForm, this, presetCollection, null, null);
            if (Log.IsDebugEnabled)
                Log.Debug(NativeInterop.GetResourceString(5016));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyConversionSettings()
        {
            MediaConverter.convPriority = GetProvider().getInt(PreferenceKeys.ConversionPriority.ToString());
            // The boolean preference is stored as an int flag, 1 when true and 0 when false.
            MediaConverter.acceleratorActivated = GetProvider().getBool(AlnoZa.AppFxApi.Defs.PN.AccelerateEncoding.ToString()) ? 1 : 0;
        }

        /// <summary>
        /// The preference value 0 disables output. Among enabled calls, only a positive nLogLevel
        /// writes, so the default of 1 passes. The text is appended as given, with no line break
        /// added, so callers must supply their own line endings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteExtraDebugLog(string sIn, int nLogLevel = 1)
        {
            if (Main.this_.GetProvider().get<int>(PreferenceKeys.EnableExtraDebugLogs.ToString(), 0) == 0)
                return;
            if (nLogLevel <= 0)
                return;
            try
            {
                // File.AppendAllText creates the file if it does not exist.
                File.AppendAllText(s_sExtraDebugFileName, sIn);
            }
            catch (Exception e)
            {
                PIOTMessage(e);
            }
        }

        /// <summary>
        /// Expects a DliItem whose UserData is a DliItemInfo, and reduces its checked sub-items to
        /// three failure flags. Sub-items that did not fail leave every flag unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string BuildItemStatus(object item)
        {
            bool detectionFailed = false;
            bool downloadFailed = false;
            bool conversionFailed = false;
            string sRet = null;

            foreach (DliItem it in (((DliItem)item).UserData as DliItemInfo).CheckedSubItems)
            {
                DliItemInfo dif = it.UserData as DliItemInfo;
                if (it.State == DliItem.ItemState.Failed)
                {
                    // A failed sub-item is classified by how far it got. With no stream
                    // definitions it counts as a detection failure. With definitions but
                    // ConversionId <= 0 it counts as a download failure; for example, 3
                    // definitions and ConversionId 0 set downloadFailed. Anything else counts as a
                    // conversion failure.
                    if (dif.StreamDefs == null || GetStreamDefCount(dif.StreamDefs) == 0)
                        detectionFailed = true;
                    else if (dif.ConversionId <= 0)
                        downloadFailed = true;
                    else
                        conversionFailed = true;
                }

                // Once all three flags are set, further sub-items cannot change the result, so the
                // loop stops early.
                if (detectionFailed && downloadFailed && conversionFailed)
                    break;
            }

            // The detection slot always reports a pass or fail text. The download slot does so
            // only when AutoDownload is on. The conversion slot does so only when AutoDownload and
            // the ConversionNeeded preference are both true; otherwise each of these slots gets a
            // fixed alternative text.
            sRet = (string)FormatTextWithArgs(NativeInterop.GetResourceString(5066),
                (detectionFailed) ? NativeInterop.GetResourceString(5106) : NativeInterop.GetResourceString(5100),
                (CommandLineHelper.AutoDownload) ? ((downloadFailed) ? NativeInterop.GetResourceString(5124) : NativeInterop.GetResourceString(5118)) : NativeInterop.GetResourceString(5112),
                (CommandLineHelper.AutoDownload && Main.this_.GetProvider().getBool(PreferenceKeys.ConversionNeeded.ToString())) ? ((conversionFailed) ? NativeInterop.GetResourceString(5142) : NativeInterop.GetResourceString(5136)) : NativeInterop.GetResourceString(5130));
            return sRet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteTestLog(string str)
        {
            if (Main.this_.GetProvider().get<int>(PreferenceKeys.EnableTestLogs.ToString(), 0) == 0)
                return;
            try
            {
                File.AppendAllText(s_sTestLogFileName, str);
            }
            catch (Exception e)
            {
                PIOTMessage(e);
                // Unlike the extra debug writer, a failed write here is reported both through
                // PIOTMessage and the debug log.
                Log.Debug(e.ToString());
            }
        }

        /// <summary>
        /// Builds one test-log record in this order: the URL and both preset indices, then the
        /// result text, then a removal note, then a closing string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteTestLog(DliItem it, TestResult res, bool removeSuccessfull = true)
        {
            if (Main.this_.GetProvider().get<int>(PreferenceKeys.EnableTestLogs.ToString(), 0) == 0)
                return;
            string url = it.Url;
            // An index of zero or less is treated as unset and replaced by fixed text.
            string presetD = (CommandLineHelper.PresetDIndex > 0) ? CommandLineHelper.PresetDIndex.ToString() : NativeInterop.GetResourceString(5182);
            string presetC = (CommandLineHelper.PresetCIndex > 0) ? CommandLineHelper.PresetCIndex.ToString() : NativeInterop.GetResourceString(5188);

            string str = (string)FormatTextWithArgs(NativeInterop.GetResourceString(5148), url, presetD, presetC);
            // Only a multi-item with an Unknown result gets the aggregated sub-item summary. A
            // single item with Unknown matches no case below, so no result text is added for it.
            if (it.IsMultiItem && res == TestResult.Unknown)
            {
                str += BuildItemStatus(it);
            }
            else
            {
                switch (res)
                {
                    case TestResult.DetectionSuccess:
                        str += FormatTextWithArray(NativeInterop.GetResourceString(5194), new object[0]);
                        break;
                    case TestResult.DetectionFailed:
                        str += FormatTextWithArray(NativeInterop.GetResourceString(5216), new object[0]);
                        break;
                    case TestResult.DownloadingSuccess:
                        str += FormatTextWithArray(NativeInterop.GetResourceString(5238), new object[0]);
                        break;
                    case TestResult.DownloadingFailed:
                        str += FormatTextWithArray(NativeInterop.GetResourceString(5260), new object[0]);
                        break;
                    case TestResult.ConversionSuccess:
                        str += FormatTextWithArray(NativeInterop.GetResourceString(5282), new object[0]);
                        break;
                    case TestResult.ConversionFailed:
                        str += FormatTextWithArray(NativeInterop.GetResourceString(5304), new object[0]);
                        break;
                }
            }
            // The removal note depends on removeSuccessfull only when RemoveUrlAfterProcessing is
            // on and the item is not part of a playlist. In every other case a third, fixed text
            // is used.
            str += (CommandLineHelper.RemoveUrlAfterProcessing && !((it.UserData as DliItemInfo).BelongsToPlaylist)) ? ((removeSuccessfull) ? NativeInterop.GetResourceString(5332) : NativeInterop.GetResourceString(5326)) : NativeInterop.GetResourceString(5338);
            str += NativeInterop.GetResourceString(5344);
            try
            {
                File.AppendAllText(s_sTestLogFileName, str);
            }
            catch (Exception e)
            {
                PIOTMessage(e);
                Log.Debug(e.ToString());
            }

        }

        /// <summary>
        /// Targets the counter instance named after the current assembly. The first NextValue call
        /// primes the counter; if it throws, the error is only logged and the counter object is
        /// kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void InitUsageCounter()
        {
            usageCounter = new PerformanceCounter();
            usageCounter.CategoryName = NativeInterop.GetResourceString(5350);
            usageCounter.CounterName = NativeInterop.GetResourceString(5368);
            usageCounter.InstanceName = (string)GetAssemblyNameText(GetAssemblyName(GetCurrentAssembly()));
            try
            {
                usageCounter.NextValue();
            }
            catch (Exception e)
            {
                DvsMain.Log.Debug(NativeInterop.GetResourceString(5404) + e.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static int GetUsagePercent()
        {
            // The raw value is divided by the processor count and truncated, so 150 on 4
            // processors gives 37.5 and returns 37.
            float usage = usageCounter.NextValue() / Environment.ProcessorCount;
            return (int)usage;
        }

        /// <summary>
        /// Writes when the preference is any positive value. It returns silently when UserData is
        /// not a DliItemInfo, and any exception inside goes to the debug log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteExtraDebugLog(DliItem it)
        {

            if (Main.this_.GetProvider().get<int>(PreferenceKeys.EnableExtraDebugLogs.ToString(), 0) > 0)
            {
                try
                {
                    // The working set is converted from bytes to kilobytes by integer division, so
                    // 52,428,800 bytes become 51,200.
                    long memUsageKb = GetWorkingSetBytes(GetCurrentProcessInfo()) / (1024);
                    string cpu = GetUsagePercent() + NativeInterop.GetResourceString(5472);
                    DliItemInfo dif = null;
                    int length = 0;
                    dif = it.UserData as DliItemInfo;
                    if (dif == null)
                        return;
                    length = it.Duration;
                    // Size is 0 when no format is selected, and it is written in whole kilobytes.
                    ulong sizeBytes = (dif.GetSelectedFormat() != null) ? (ulong)dif.GetSelectedFormat().Size : 0ul;
                    // logSequence is incremented while the argument array is built, before the
                    // append runs, so a number is used up even when the write then fails.
                    string sLine = (string)FormatTextWithArray(NativeInterop.GetResourceString(5478), new object[] {
                                ++logSequence,
                                dif.StartDownloadTime,
                                (int)dif.DownloadTime.TotalSeconds,
                                (int)dif.ConversionTime.TotalSeconds,
                                length,
                                sizeBytes / 1024,
                                memUsageKb,
                                cpu,
                                NativeInterop.GetResourceString(5580) + (it.Title ?? NativeInterop.GetResourceString(5586)),
                                NativeInterop.GetResourceString(5592) + it.Url + NativeInterop.GetResourceString(5598) });
                    File.AppendAllText(s_sExtraDebugFileName, sLine);


                }
                catch (System.Exception e)
                {
                    DvsMain.Log.Debug(NativeInterop.GetResourceString(5604) + e.ToString());
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteExtraDebugLogDBG(string sFirstLine, DliItem it = null)
        {
            // This variant needs a preference above 1, which also satisfies the checks in both
            // writers it calls. An empty first line is skipped, and the item line is written only
            // when an item is given.
            if (DvsMain.this_.GetProvider().get<int>(PreferenceKeys.EnableExtraDebugLogs.ToString(), 0) <= 1)
                return;

            if (!String.IsNullOrEmpty(sFirstLine))
                WriteExtraDebugLog(sFirstLine, 1);

            if (it != null)
                WriteExtraDebugLog(it);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnCategoryChanged()
        {
        }
    }
}

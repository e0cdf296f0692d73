/*
 * Runs a queue of download items on one background worker thread: each item's media streams are
 * detected through the native core, then downloaded, and audio may be converted or merged with the
 * video. Progress, speed, errors and completion are reported through the public delegate fields.
 * AddTask and ResumeItem enqueue and call Start, which spawns ProcessTasks only when no worker is
 * alive; ProcessTasks dequeues items, expands playlists into their entries and passes each to
 * ProcessItem, which runs DoDetection and then DoPhaseDownload, or ResumeDownload. The fields
 * taskId, childId, currentTask, currentSubItem and state describe the one item in work, and every
 * callback and handler call reads them. Stop, RemoveTask and PauseItem interrupt that item by
 * setting stopRequested and the events the worker blocks on; helper threads then wait for the
 * worker to exit and restart it for the remaining tasks.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using AlnoZa.Utils;
using RtmpDownloadDotNet;
using DownloadHelpers;
using AppFxApi = AlnoZa.AppFxApi;
using dlhpr_extern = AlnoZa.dlhpr_extern;
using FileUtils = AlnoZa.Utils.FileUtils;
using CommonPN = AlnoZa.AppFxApi.Defs.CommonPN;
using DefsApi = AlnoZa.AppFxApi.Defs;
using mmconv = AlnoZa.VideoUtils.mmconv;
using NetUtils = AlnoZa.Utils.NetUtils;
using NativeInterop = App.Native.NativeInterop;

namespace RalveMex
{
    public class VideoDownloadHelper
    {
        /// <summary>
        /// Detect and ReDetect run detection only (see IsDetecting). Download detects and then
        /// downloads. ReDownloadOnlyFailed also processes unchecked playlist entries whose state is
        /// Failed. Resume skips detection and resumes an existing core download.
        /// </summary>
        public enum Mode
        {
            Detect,
            Download,
            ReDownloadOnlyFailed,
            ReDetect,
            Resume
        };

        /// <summary>
        /// There is one State value per helper, not per item. DoDetection, CheckProgress and the
        /// RTMP callbacks overwrite it, and later steps read whatever the previous step left;
        /// IsFailedState groups the failure values.
        /// </summary>
        public enum State
        {
            Initialization,
            DetectionFailed,
            DetectionSucceeded,
            DownloadVideoFailed,
            DownloadVideoSuccessful,
            DownloadAudioFailed,
            DownloadAudioSucceeded,
            ConversionFailed,
            ConversionSucceeded
        };

        /// <summary>
        /// For a playlist entry, taskId carries the playlist's id and childId the entry's own core
        /// id; for a standalone item, both usually equal the item's id.
        /// </summary>
        public delegate void OnCalcDownloadSpeedEventHandler(ulong taskID, ulong childID, double dSpeed);
        public delegate void OnCompletedEventHandler(ulong taskID, ulong childID);
        public delegate void OnDetectCompletedEventHandler(ulong taskID, ulong childID, object data);
        public delegate void OnErrorEventHandler(ulong taskID, ulong childID, int error);
        public delegate void OnFullCompleteEventHandler();
        public delegate void OnPlaylistCompletedEventHandler(ulong taskID);
        public delegate void OnProgressEventHandler(ulong taskID, ulong childID, object progressData);

        /// <summary>
        /// Pairs a queued item with the mode it was queued in. Item is typed object and is cast
        /// back to DliItem wherever it is read.
        /// </summary>
        private class DownloadTask
        {
            public DownloadTask(DliItem e, Mode m)
            {
                this.Item = e;
                this.TaskMode = m;
            }
            public object Item;
            public Mode TaskMode;
        }

        /// <summary>
        /// These sizes are the initial StringBuilder capacities and are also passed to the core as
        /// the maximum number of characters it may write.
        /// </summary>
        private const int MediaInfoBufferSize = 16000;
        private const int JobInfoBufferSize = 4000;
        
        private PropsProvider props;
        private string extension;
        private Thread workerThread;
        /// <summary>
        /// Set by Stop and PauseHelper and cleared only by Start. The worker checks it between
        /// steps, and nearly every handler call is guarded by it, so events are suppressed once a
        /// stop is requested.
        /// </summary>
        private bool stopRequested;
        /// <summary>
        /// Core id of the item or playlist entry in work; it is set in ProcessTasks and replaced by
        /// DoPhaseInit for playlist entries.
        /// </summary>
        private ulong childId;
        /// <summary>
        /// Core id that handlers receive as taskId: the parent's id for playlist entries, otherwise
        /// the item's own id.
        /// </summary>
        private ulong taskId;
        private DownloadTask currentTask;
        /// <summary>
        /// The playlist entry being processed, or null for a standalone item. Stop and
        /// OnRtmpDownloadOptionsChanged use it to find the download ids and output name of the
        /// right entry.
        /// </summary>
        private DliItem currentSubItem;

        private ILogWriter log;
        /// <summary>
        /// Static, so every helper instance shares this buffer. OnTimer may set it to null, which
        /// is why readers go through GetMediaInfoBuffer, and DoDetection locks on the instance it
        /// returns.
        /// </summary>
        static private StringBuilder mediaInfoBuffer = new StringBuilder(MediaInfoBufferSize);
        /// <summary>
        /// Static buffer that DoPhaseInit clears and the core fills while adding a job.
        /// </summary>
        static private StringBuilder jobInfoBuffer = new StringBuilder(JobInfoBufferSize);
        /// <summary>
        /// True when the selected stream is video without sound, in which case DownloadAudio
        /// fetches a separate audio stream and merges it.
        /// </summary>
        private bool isVideoOnly;
        /// <summary>
        /// Starts true so IsFinished reports idle before any task runs; ProcessTasks clears it
        /// while working.
        /// </summary>
        private bool finished = true;
        /// <summary>
        /// Reset by Start and set by Stop and PauseHelper. DoDetection waits on it together with
        /// detectionEvent, so a stop ends the wait for the detection gate.
        /// </summary>
        private ManualResetEvent taskEvent = new ManualResetEvent(false);
        /// <summary>
        /// Static and initially signalled, so it works as a gate shared by all helpers: DoDetection
        /// resets it on entry and sets it again on each path out.
        /// </summary>
        static private ManualResetEvent detectionEvent = new ManualResetEvent(true);
        /// <summary>
        /// Static and initially unsignalled. DownloadVideo blocks on it during an RTMP download;
        /// the RTMP completion and failure callbacks and Stop release it.
        /// </summary>
        static private ManualResetEvent downloadEvent = new ManualResetEvent(false);
        private List<DownloadTask> tasks = new List<DownloadTask>();
        private Object tasksLock = new Object();
        private Object coreLock = new Object();
        /// <summary>
        /// One-shot timer that releases the shared media-info buffer 30 seconds after a detection.
        /// DoDetection disables it before using the buffer and re-arms it afterwards.
        /// </summary>
        private Timer cleanupTimer;
        /// <summary>
        /// Created on first use by CreateRtmpDownloadMgrInstance and released by Close.
        /// </summary>
        private RtmpDownloadMgr rtmpManager;
        public State state = State.Initialization;
        private Object startLock = new Object();
        /// <summary>
        /// Progress percentage at the previous SpeedMonitor sample; it is reset to 0 whenever a
        /// monitor starts.
        /// </summary>
        private float lastProgress;
        /// <summary>
        /// Sampling period of SpeedMonitor in milliseconds; it is also the time base of the speed
        /// formula.
        /// </summary>
        private int speedInterval = 1000;

        public OnErrorEventHandler errorEventHandler;
        public OnProgressEventHandler progressEventHandler;
        public OnCalcDownloadSpeedEventHandler calcDownloadSpeedEventHandler;
        public OnCompletedEventHandler downloadCompletedEventHandler;
        public OnDetectCompletedEventHandler detectCompletedEventHandler;
        public OnPlaylistCompletedEventHandler playlistDownloadCompletedEventHandler;
        public OnPlaylistCompletedEventHandler playlistDetectCompletedEventHandler;
        public OnFullCompleteEventHandler fullCompleteEventHandler;

        public VideoDownloadHelper(PropsProvider provider, string sExtention, ILogWriter log)
        {
            this.props = provider;
            this.extension = sExtention;

            stopRequested = false;

            this.log = log;

            // Due time and period of -1 create the timer disabled; DoDetection arms it later.
            cleanupTimer = new Timer(OnTimer, null, -1, -1);
        }

        /// <summary>
        /// A non-negative position inserts the task at that index; ResumeItem passes 0 to put a
        /// resumed item first. Otherwise the task is appended. If a worker is already alive, Start
        /// does nothing and the running loop picks the task up, because it keeps looping while the
        /// queue is non-empty.
        /// </summary>
        public void AddTask(DliItem data, Mode mode, int position = -1)
        {
            lock (tasksLock)
            {
                if (position >= 0)
                    this.tasks.Insert(position, new DownloadTask(data, mode));
                else
                    this.tasks.Add(new DownloadTask(data, mode));

                this.Start();
            }
        }

        /// <summary>
        /// Runs on its own thread started by RemoveTask, so the caller is not blocked. If a stop
        /// was requested, it polls every 100 ms until the worker has exited. It then restarts the
        /// worker for any remaining tasks, or marks the helper finished.
        /// </summary>
        private void DetachHelper(object e)
        {
            log.Debug("VideoDownloadHelper::DetachHelper, waiting detection or download thread (2).");

            DliItem m = e as DliItem;
            if (m != null)
            {
                if (stopRequested && this.workerThread != null)
                {
                    while (this.workerThread.IsAlive)
                        Thread.Sleep(100);
                }

                if (this.tasks.Count > 0)
                    this.Start();
                else
                    this.finished = true;
            }

            log.Debug("VideoDownloadHelper::DetachHelper, exiting.");
        }

        /// <summary>
        /// Matches by reference on the item. The lock is re-entrant, so callers that already hold
        /// tasksLock can use it.
        /// </summary>
        private DownloadTask FindTask(DliItem e)
        {
            lock (tasksLock)
            {
                foreach (DownloadTask m in this.tasks)
                    if (m.Item == e)
                        return m;
            }

            return null;
        }

        /// <summary>
        /// Each entry is removed with bRemoveChildItem set, so no DetachHelper thread is started
        /// per entry.
        /// </summary>
        private void RemoveSubItems(DliItem e)
        {
            if (!e.IsMultiItem)
                return;

            DliItemInfo m = e.UserData as DliItemInfo;
            if (m.SubItems != null)
                foreach (DliItem o in m.SubItems)
                    RemoveTask(o, true);
        }

        /// <summary>
        /// When the item being removed is the one in work (for a playlist, the parent item), its
        /// downloads are stopped and its core job is removed first. Then its queue entry is
        /// dropped, or, for a playlist that is not queued itself, its entries are. Unless a single
        /// entry is being removed, a DetachHelper thread then waits for the worker and restarts it.
        /// </summary>
        public void RemoveTask(DliItem it, bool bRemoveChildItem = false)
        {
            Thread m;
            lock (tasksLock)
            {
                DownloadTask e;
                if (this.currentTask != null)
                {
                    if ((DliItem)currentTask.Item == it)
                    {
                        Stop();
                        lock (coreLock)
                        {
                            dlhpr.dlhpr_removeJob((it.UserData as DliItemInfo).Id);
                        }
                    }
                }

                e = FindTask(it);

                if (e != null && this.tasks.Contains(e))
                {
                    this.tasks.Remove(e);
                }
                else if (it.IsMultiItem)
                    RemoveSubItems(it);
            }

            if (!bRemoveChildItem)
                m = new Thread(DetachHelper);
            else
                return;

            m.Start(it);
        }

        /// <summary>
        /// Stops the current item and all RTMP downloads, and removes the core job of each queued
        /// item whose Id is nonzero; an item that has never gone through DoPhaseInit has Id 0 and
        /// no core job. The queue and currentTask are then cleared.
        /// </summary>
        public void RemoveAllTasks()
        {
            lock (tasksLock)
            {
                Stop();
                
                if(rtmpManager != null)
                    this.rtmpManager.stopDownloadAll();

                foreach (DownloadTask e in this.tasks)
                {
                    DliItem m = (DliItem)e.Item;
                    DliItemInfo o = m.UserData as DliItemInfo;
                    if (o.Id > 0)
                    {
                        lock (coreLock)
                        {
                            dlhpr.dlhpr_removeJob(o.Id);
                        }
                    }
                }

                this.currentTask = null;
                this.tasks.Clear();
            }

            this.finished = true;
        }

        public bool IsFinished
        {
            get { return this.finished; }
        }

        /// <summary>
        /// Under startLock a second worker is never spawned while one is alive. stopRequested and
        /// taskEvent are cleared before the new thread starts, so an earlier stop does not end the
        /// new run at once. Returns false when a worker was already running.
        /// </summary>
        public bool Start()
        {
            bool rval;
            lock (startLock)
            {
                if (this.workerThread != null && this.workerThread.IsAlive)
                {
                    rval = false;
                }
                else
                {
                    this.stopRequested = false;
                    taskEvent.Reset();

                    this.workerThread = new Thread(ProcessTasks);
                    this.workerThread.Start();

                    rval = true;
                }
            }

            return rval;
        }

        /// <summary>
        /// Stops the current work, shuts down the RTMP manager if one was created, and aborts the
        /// worker thread if it is still running. The helper can still create a new RTMP manager
        /// later on demand.
        /// </summary>
        public bool Close()
        {
            this.Stop();

            if (this.rtmpManager != null)
            {
                this.rtmpManager.uninitialize();
                this.rtmpManager = null;
                log.Debug("VideoDownloadHelper::SafeClose, Close after thread is not created (4).");
            }

            if (this.workerThread != null && this.workerThread.IsAlive)
                this.workerThread.Abort();

            return true;
        }

        /// <summary>
        /// Uses the playlist entry in work if there is one, otherwise the task's item, and stops
        /// its video and audio core downloads when their ids are nonzero, plus any RTMP download
        /// registered under the video id; exceptions from the RTMP manager are swallowed. Setting
        /// both events then wakes a worker blocked in DoDetection's WaitAny or DownloadVideo's
        /// WaitOne. Stop returns without waiting for the worker.
        /// </summary>
        public bool Stop()
        {
            if (this.currentTask != null)
            {
                DliItem e = this.currentSubItem != null ? this.currentSubItem : (DliItem)this.currentTask.Item;

                lock (coreLock)
                {
                    if ((e.UserData as DliItemInfo).DownloadVideoId > 0)
                        dlhpr.stop((e.UserData as DliItemInfo).DownloadVideoId);
                    
                    if ((e.UserData as DliItemInfo).DownloadAudioId > 0)
                        dlhpr.stop((e.UserData as DliItemInfo).DownloadAudioId);
                    try
                    {
                        if (rtmpManager != null && rtmpManager.existsDownload((ulong)(e.UserData as DliItemInfo).DownloadVideoId))
                            rtmpManager.stopDownload((ulong)(e.UserData as DliItemInfo).DownloadVideoId);
                    }
                    catch {}
                }
            }

            stopRequested = true;

            taskEvent.Set();
            downloadEvent.Set();

            log.Debug("----------> VideoDownloadHelper::Stop" + stopRequested.ToString());

            return true;
        }

        /// <summary>
        /// Runs on its own thread started by PauseItem. It ends the worker through stopRequested
        /// without stopping core downloads, which are already paused, and waits for the worker to
        /// exit. It then removes the item if it is still queued and restarts the worker for the
        /// remaining tasks. The paused item comes back later through ResumeItem.
        /// </summary>
        private void PauseHelper(object e)
        {
            log.Debug("VideoDownloadHelper::AddTaskAfterTimeout, waiting for AddTask finished...");

            DliItem m = e as DliItem;
            if (m != null)
            {
                stopRequested = true;
                taskEvent.Set();

                while (this.workerThread.IsAlive)
                {
                    Thread.Sleep(100);
                }

                lock (tasksLock)
                {
                    DownloadTask o = FindTask(m);
                    if (o != null && this.tasks.Contains(o))
                        this.tasks.Remove(o);

                    if (this.tasks.Count > 0)
                        this.Start();
                }
            }

            log.Debug(NativeInterop.GetResourceString(65464));
        }

        /// <summary>
        /// The audio id takes precedence because audio is fetched after the video, so a nonzero
        /// audio id means the audio phase is the active one. Example: video finished and audio id
        /// 7, so the core pauses 7. When neither id is set, -1 is returned without calling the
        /// core.
        /// </summary>
        public int PauseItem(DliItem it)
        {
            int rval = 0;
            uint m;

            if ((it.UserData as DliItemInfo).DownloadAudioId > 0)
                m = (it.UserData as DliItemInfo).DownloadAudioId;
            else if ((it.UserData as DliItemInfo).DownloadVideoId > 0)
                m = (it.UserData as DliItemInfo).DownloadVideoId;
            else
                m = 0;

            if (m > 0)
                rval = dlhpr.pauseDownload(m);
            else
                rval = -1;

            // A nonzero core result is logged and returned as is, and the worker is left running.
            if (rval != 0)
            {
                log.Debug(NativeInterop.GetResourceString(65576) + m + NativeInterop.GetResourceString(65634) + rval);
                return rval;
            }

            // A playlist's entry keeps the worker in its playlist: CheckProgress waits while the entry is paused.
            if ((it.UserData as DliItemInfo).BelongsToPlaylist)
                return rval;

            // For a standalone item the worker is ended from a separate thread, so the caller
            // returns at once.
            Thread o = new Thread(PauseHelper);
            o.Start(it);

            return rval;
        }

        /// <summary>
        /// A playlist's entry is resumed in the core, where the waiting worker goes on with it, and the core's code is
        /// returned; any other item is queued first and 0 returned, its resume errors arriving later through
        /// errorEventHandler.
        /// </summary>
        public int ResumeItem(DliItem it)
        {
            int rval = 0;
            DliItemInfo m = it.UserData as DliItemInfo;
            if (m.BelongsToPlaylist)
                return dlhpr.resumeDownload(m.DownloadAudioId > 0 ? m.DownloadAudioId : m.DownloadVideoId);
            // Position 0 places the resumed item ahead of anything already queued; AddTask starts
            // a worker if the pause had ended the previous one.
            AddTask(it, Mode.Resume, 0);
            return rval;
        }

        /// <summary>
        /// Recreates the shared buffer after OnTimer has released it. Any instance's detection may
        /// be using the same object.
        /// </summary>
        private StringBuilder GetMediaInfoBuffer()
        {
            if (VideoDownloadHelper.mediaInfoBuffer == null)
                VideoDownloadHelper.mediaInfoBuffer = new StringBuilder(MediaInfoBufferSize);

            return VideoDownloadHelper.mediaInfoBuffer;
        }

        /// <summary>
        /// Runs on a timer thread 30 seconds after a detection. It locks the buffer, so it never
        /// empties it while a detection holds the same lock. It then shrinks the buffer, drops the
        /// static reference and forces a collection; the next detection allocates a new buffer.
        /// </summary>
        private void OnTimer(object e)
        {
            StringBuilder sb = mediaInfoBuffer;
            if (sb == null)
                return;

            lock (sb)
            {
                sb.Length = 0;
                sb.Capacity = 1;
                mediaInfoBuffer = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Creates the manager once and subscribes the five callbacks. It initializes the manager
        /// with a folder under the install directory that is named from the configured application
        /// id. An initialization exception is only logged and the manager is still returned, so
        /// callers check isInitialized where it matters.
        /// </summary>
        private RtmpDownloadMgr CreateRtmpDownloadMgrInstance()
        {
            if (rtmpManager == null)
            {
                rtmpManager = new RtmpDownloadMgr();

                log.Debug("VideoDownloadHelper::CreateRtmpDownloadMgrInstance, initializing RTMP Downloader.");

                rtmpManager.DownloadProgressEvent += OnRtmpDownloadProgress;
                rtmpManager.DownloadStartedEvent += OnRtmpDownloadStarted;
                rtmpManager.DownloadFailedEvent += OnRtmpDownloadFailed;
                rtmpManager.DownloadCompleteEvent += OnRtmpDownloadComplete;
                rtmpManager.DownloadOptionsChangedEvent += OnRtmpDownloadOptionsChanged;

                string e = Path.Combine(FileUtils.InstallDir, Programs.GetHumanName((Programs.ID)props.getInt(AppFxApi.Defs.PN.AppId.ToString())));
                try
                {
                    rtmpManager.initialize(e);
                    log.Debug("VideoDownloadHelper::CreateRtmpDownloadMgrInstance, initializing RTMP Downloader done. " + e);
                }
                catch (Exception w)
                {
                    log.Error("VideoDownloadHelper::CreateRtmpDownloadMgrInstance, exception: " + w.ToString());
                }
            }

            return rtmpManager;
        }

        /// <summary>
        /// Forwards the three float values as DownloadProgressData under the current taskId and
        /// childId; the download id and the long argument are not used.
        /// </summary>
        private void OnRtmpDownloadProgress(ulong e, long m, float o, float x, float y)
        {
            if (this.progressEventHandler != null)
            {
                if (!this.stopRequested)
                    this.progressEventHandler(this.taskId, this.childId, new DownloadProgressData(o, x, y));
            }
        }

        private void OnRtmpDownloadStarted(ulong e)
        {
        }

        /// <summary>
        /// Marks the video phase done and releases DownloadVideo, which is blocked on
        /// downloadEvent.
        /// </summary>
        private void OnRtmpDownloadComplete(ulong e)
        {
            state = State.DownloadVideoSuccessful;
            downloadEvent.Set();
        }

        /// <summary>
        /// The state guard reports a failure only once while the state is already
        /// DownloadVideoFailed. The third argument is passed to errorEventHandler as the error
        /// code; the second one is only logged.
        /// </summary>
        private void OnRtmpDownloadFailed(ulong e, int m, int o)
        {
            if (state != State.DownloadVideoFailed)
            {
                log.Debug(NativeInterop.GetResourceString(65804) + m + NativeInterop.GetResourceString(65852) + o);

                if (!stopRequested)
                {
                    if (this.errorEventHandler != null)
                        this.errorEventHandler(this.taskId, this.childId, o);
                }
                state = State.DownloadVideoFailed;
                downloadEvent.Set();
            }
        }

        /// <summary>
        /// A nonzero flag means the manager may have chosen another output file. Its path is
        /// written to the item in work (the playlist entry for playlists), so later steps use the
        /// real file; an empty path keeps the old name.
        /// </summary>
        private void OnRtmpDownloadOptionsChanged(ulong e, int m)
        {
            if (m != 0)
            {
                DliItem o = ((DliItem)this.currentTask.Item).IsMultiItem ? currentSubItem : (DliItem)this.currentTask.Item;

                string p = CreateRtmpDownloadMgrInstance().getDownloadOutput(e);
                if (String.IsNullOrEmpty(p))
                    return;

                (o.UserData as DliItemInfo).OutputFileNameAfterDownloading = p;
            }
        }

        /// <summary>
        /// Removes and returns the head of the queue under the lock, giving FIFO order apart from
        /// inserts at an index. Returns null when the queue is empty.
        /// </summary>
        private DownloadTask TakeNextTask()
        {
            DownloadTask e = null;
            lock (tasksLock)
            {
                if (this.tasks.Count > 0)
                {
                    e = this.tasks[0];
                    this.tasks.Remove(e);
                }
            }

            return e;
        }

        /// <summary>
        /// Registers the URL as a core job. On success the core returns the URL type and a job id,
        /// which are stored on the item; the id becomes childId for a playlist entry and taskId
        /// otherwise. On a nonzero result it logs, returns the code and leaves the item unchanged.
        /// </summary>
        private int DoPhaseInit(DliItem e)
        {
            int rval;
            DliItemInfo m = e.UserData as DliItemInfo;
            int o = 0;
            uint x = 0;
            uint y;

            if (this.log != null)
                log.Debug("VideoDownloadHelper::DoPhaseInit, sURL=" + e.Url);

            y = 0;
            // The static job buffer is emptied before each call, so it never carries text from an
            // earlier job.
            VideoDownloadHelper.jobInfoBuffer.Length = 0;

            lock (coreLock)
            {
                rval = dlhpr.addJob_raw(e.Url, VideoDownloadHelper.jobInfoBuffer, (uint)JobInfoBufferSize, ref o, ref x, ref y);
            }

            if (rval != 0)
            {
                this.log.Error("VideoDownloadHelper::DoPhaseInit, DetectVideoStreams: " + rval);
                return rval;
            }

            m.UrlType = o;
            m.Id = y;

            if (m.BelongsToPlaylist)
                childId = y;
            else
                taskId = y;

            return rval;
        }

        /// <summary>
        /// Worker loop: takes the queue head, sets taskId (parent id for playlist children) and
        /// childId, and processes the item or each playlist entry. A stop inside a playlist marks
        /// the helper finished, clears the current task and returns directly, so the other
        /// end-of-run steps below are skipped.
        /// </summary>
        private void ProcessTasks()
        {
            log.Debug("VideoDownloadHelper::DoPhaseDetection.");
            finished = false;

            // The count is read again on every pass, so tasks added while the worker runs are
            // handled without starting a new thread.
            while (this.tasks.Count > 0)
            {
                if (stopRequested)
                {
                    log.Debug(NativeInterop.GetResourceString(66074));
                    break;
                }

                this.currentTask = this.TakeNextTask();
                if (this.currentTask == null)
                    break;

                DliItem item = (DliItem)this.currentTask.Item;
                DliItemInfo info = item.UserData as DliItemInfo;

                // Example: an entry with ParentId 12 and Id 0 gives taskId 12 and childId 0 until
                // DoPhaseInit assigns the entry a core id and childId takes that value.
                this.taskId = info.ParentId > 0 ? info.ParentId : info.Id;
                this.childId = info.Id;
                this.currentSubItem = null;

                if (!item.IsMultiItem)
                {
                    ProcessItem(item);
                }
                else
                {
                    if (info != null && info.CheckedSubItems != null)
                    {
                        // The playlist's start time is stamped only when it is being downloaded,
                        // not during detection.
                        if (!IsDetecting())
                            info.StartDownloadTime = DateTime.Now;

                        // The loop iterates over a copy, so changes to SubItems during processing
                        // do not break it.
                        List<DliItem> subItems = new List<DliItem>();
                        subItems.AddRange(info.SubItems);
                        foreach (DliItem it in subItems)
                        {
                            if (stopRequested)
                            {
                                log.Debug(NativeInterop.GetResourceString(66134));
                                this.finished = true;
                                this.currentTask = null;
                                return;
                            }

                            // Unchecked entries are skipped, except Failed entries while the
                            // task's mode is ReDownloadOnlyFailed.
                            if (!it.Checked)
                            {
                                if (it.State != DliItem.ItemState.Failed || this.currentTask.TaskMode != VideoDownloadHelper.Mode.ReDownloadOnlyFailed)
                                    continue;
                            }

                            // An entry that already has a core id reports under it; otherwise
                            // childId keeps its previous value until DoPhaseInit replaces it.
                            if ((it.UserData as DliItemInfo).Id > 0)
                                this.childId = (it.UserData as DliItemInfo).Id;

                            this.currentSubItem = it;
                            ProcessItem(it);
                        }
                    }

                    // Only one of these fires: the download event when the task downloads, the
                    // detect event when it only detects, and neither after a stop.
                    if (!stopRequested && !IsDetecting() && this.playlistDownloadCompletedEventHandler != null)
                        this.playlistDownloadCompletedEventHandler(this.taskId);

                    if (!stopRequested && IsDetecting() && this.playlistDetectCompletedEventHandler != null)
                        this.playlistDetectCompletedEventHandler(this.taskId);
                }

                // After each task that is not detect-only, the task's output folder is created if
                // needed; a failure is only logged.
                if (!IsDetecting())
                {
                    log.Debug(NativeInterop.GetResourceString(66222) + info.OutputFolder);
                    if (DownloadUtilities.CreateOutputDirectory(info.OutputFolder, true) != 0)
                        log.Debug(NativeInterop.GetResourceString(66298));
                }
            }

            this.finished = true;

            // currentTask still holds the last task here, so that task's mode decides whether
            // fullCompleteEventHandler fires.
            if (!stopRequested && !IsDetecting() && this.fullCompleteEventHandler != null)
                this.fullCompleteEventHandler();

            this.currentTask = null;
            log.Debug(NativeInterop.GetResourceString(66358));
        }

        /// <summary>
        /// False when no task is in work.
        /// </summary>
        private bool IsDetecting()
        {
            return this.currentTask != null && (this.currentTask.TaskMode == Mode.Detect || this.currentTask.TaskMode == Mode.ReDetect);
        }

        /// <summary>
        /// Completed items and any item reached after a stop are skipped. Resume mode bypasses
        /// detection. Otherwise, detection runs and, when the task is not detect-only and state is
        /// DetectionSucceeded, the download phase follows.
        /// </summary>
        private void ProcessItem(DliItem e)
        {
            if (e.State == DliItem.ItemState.Completed || stopRequested)
                return;

            log.Debug(NativeInterop.GetResourceString(66444));

            if (this.currentTask.TaskMode == Mode.Resume)
            {
                ResumeDownload(e);
                return;
            }

            DoDetection(e);

            if (!IsDetecting() && state == State.DetectionSucceeded)
            {
                DoPhaseDownload(e);
                return;
            }

            if (state != State.DetectionSucceeded)
                log.Debug(NativeInterop.GetResourceString(66478) + e.Url);
        }

        private void ReportDetectionError(int e)
        {
            if (errorEventHandler != null && !stopRequested)
                errorEventHandler(taskId, childId, e);

            state = State.DetectionFailed;
        }

        /// <summary>
        /// Waits for either a stop (taskEvent) or the shared detection gate. Full detection queries
        /// the core for media info, parses it into stream definitions and metadata, and reports the
        /// result through detectCompletedEventHandler. Every failure path reports an error code,
        /// sets the gate again and returns. An item that needs no detection goes straight to
        /// DetectionSucceeded.
        /// </summary>
        private void DoDetection(DliItem e)
        {
            WaitHandle[] m = new WaitHandle[2];
            m[0] = taskEvent;
            m[1] = detectionEvent;

            // Index 0 means a stop arrived first: the method returns without touching the gate or
            // state.
            int j = WaitHandle.WaitAny(m);
            if (j == 0)
                return;

            // Closes the gate for other helpers until this detection sets it again on the way out.
            detectionEvent.Reset();
            log.Debug("VideoDownloadHelper::DoDetection, second detection.");

            DliItemInfo x = e.UserData as DliItemInfo;
            int rval;

            lock (GetMediaInfoBuffer())
            {
                // Full detection runs in ReDetect mode, for a playlist entry with no core id yet,
                // or for a standalone item with an id whose streams are not ready. Any other item,
                // including a standalone item with Id 0 outside ReDetect, skips to
                // DetectionSucceeded.
                if (this.currentTask.TaskMode == Mode.ReDetect || ((x.Id == 0 && x.BelongsToPlaylist) || ((x.Id != 0 && !x.BelongsToPlaylist) && !x.ItemsReadyToDownload)))
                {
                    if (this.currentTask.TaskMode == Mode.ReDetect)
                    {
                        // ReDetect sets the core's newMode property to -10. The other modes set
                        // audioMode from the preferences: FullDetection gives -10,
                        // AudioOnlyOptimizedDetection gives -2, and neither gives -3.
                        int newMode = -10;
                        dlhpr.setProperty("ON_detailedParser_newMode", newMode.ToString());
                    }
                    else
                    {
                        int n;
                        if (props.getBool(Main.PreferenceKeys.FullDetection.ToString()))
                            n = -10;
                        else if (props.getBool(Main.PreferenceKeys.AudioOnlyOptimizedDetection.ToString()))
                            n = -2;
                        else
                            n = -3;

                        dlhpr.setProperty("ON_detailedParser_audioMode", n.ToString());
                    }

                    // A core job is created only when the item has no id yet or in ReDetect mode.
                    // On failure the item's stored LastError is reported, not the code DoPhaseInit
                    // returned.
                    if (((object)x != null && x.Id == 0) || this.currentTask.TaskMode == Mode.ReDetect)
                    {
                        rval = this.DoPhaseInit(e);
                        if (rval != 0)
                        {
                            log.Error("VideoDownloadHelper::DoDetection, Detecting, Startup/state error: " + rval);
                            ReportDetectionError((int)x.LastError);
                            detectionEvent.Set();
                            return;
                        }
                    }

                    // Disables the release timer so the shared buffer stays allocated while it is
                    // in use.
                    cleanupTimer.Change(-1, -1);

                    // A new DliItem carries the detected title, duration, user and thumbnail to
                    // detectCompletedEventHandler; it shares x as UserData with the original item,
                    // so stream data written to x is visible through both.
                    DliItem o = new DliItem(e.Url);
                    string doctype = "!DOCTYPE";

                    try
                    {
                        Main.WriteExtraDebugLogDBG("addJob_raw/getMediaUrlInfo_raw requests and responses: \r\n", e);

                        lock (coreLock)
                        {
                            log.Debug("VideoDownloadHelper::DoDetection, Getting details for id = " + x.Id + ", mode = " + currentTask.TaskMode);
                            
                            rval = dlhpr.getMediaUrlInfo_raw(x.Id, GetMediaInfoBuffer(), (uint)MediaInfoBufferSize);
                        }

                        Main.WriteExtraDebugLogDBG("", e);

                        // The item's LastError is updated from the core result before the result
                        // is checked, so a success also overwrites an older error.
                        x.LastError = (uint)VssErrCodes.ComponentErrorToInternalError((uint)rval);
                        if (rval != 0)
                        {
                            log.Error("VideoDownloadHelper::DoDetection, getMediaUrlInfo=" + rval);

                            // A failed response containing that marker becomes the error message:
                            // the marker characters and the quotes are trimmed from both ends and
                            // the rest is decoded from UTF-8. TrimStart and TrimEnd treat the
                            // string as a set of characters, not as one word.
                            if (GetMediaInfoBuffer().ToString().Contains(doctype))
                            {
                                string s = GetMediaInfoBuffer().ToString().TrimStart(doctype.ToCharArray()).TrimEnd("!DOCTYPE".ToCharArray());
                                s = s.TrimStart(new char[] { '"' }).TrimEnd(new char[] { '"' });

                                x.LastErrorMessage = Functions.Utf8ToUnicode(s);
                            }
                            ReportDetectionError((int)x.LastError);
                            detectionEvent.Set();
                            return;
                        }
                    }
                    catch (Exception w)
                    {
                        // Any exception while querying the core is reported as error 100.
                        log.Error("VideoDownloadHelper::DoDetection, getMediaUrlInfo, Exception: " + w.ToString());
                        ReportDetectionError(100);
                        detectionEvent.Set();
                        return;
                    }

                    // Subtitle URLs are fetched only when the preference is on. On success the
                    // buffer is split on '|' with empty parts dropped; on failure CcUrls is left
                    // as it was.
                    uint ccBufferSize = 20 * 1024;

                    StringBuilder ccBuffer = new StringBuilder((int)ccBufferSize);

                    if (props.getBool(Main.PreferenceKeys.DownloadSubtitles.ToString()))
                    {
                        int ccRval = dlhpr.getCcUrls(x.Id, ccBuffer, ccBufferSize);
                        if (ccRval == 0)
                        {
                            x.CcUrls = ccBuffer.ToString().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        }
                    }

                    // A successful response that still contains the marker is treated as error
                    // 101, and its trimmed text is kept as the message without UTF-8 decoding.
                    if (GetMediaInfoBuffer().ToString().Contains(doctype))
                    {
                        string s = GetMediaInfoBuffer().ToString().TrimStart(doctype.ToCharArray()).TrimEnd("<!DOCTYPE".ToCharArray());
                        s = s.TrimStart(new char[] { '"' }).TrimEnd(new char[] { '"' });
                        x.LastErrorMessage = s;

                        ReportDetectionError(101);
                        detectionEvent.Set();
                        return;
                    }

                    string mediaInfo = GetMediaInfoBuffer().ToString();

                    // The media info is parsed into a new, empty property set; a nonzero parse
                    // result is reported as error 103.
                    PropsProvider infoProps = new PropsProvider((IPropsReader)null);
                    var deserializer = new VideoInfoDeserializer(infoProps);
                    uint parseRval = deserializer.parse(mediaInfo);
                    if (parseRval != 0)
                    {
                        log.Error("VideoDownloadHelper::DoDetection, parse(...) failed: rval == " + parseRval.ToString() + ", vid::getLastError() == " + deserializer.getLastError());
                        ReportDetectionError(103);
                        detectionEvent.Set();
                        return;
                    }

                    int duration = 0;
                    string thumbnailUrl = "";
                    string title = "";
                    string user = "";
                    string cookies = "";
                    string uploadDate = "";
                    bool drmProtected = false;

                    // Each field is read only when its key is present; otherwise the defaults
                    // above stay. The value under "protocol" ends up in the item's User.
                    if (infoProps.containsKey("duration"))
                        duration = infoProps.get<int>("duration", 0);

                    if (infoProps.containsKey("thumbnail_url"))
                        thumbnailUrl = infoProps.get<string>("thumbnail_url", "");

                    if (infoProps.containsKey("title"))
                        title = infoProps.get<string>("title", "");

                    if (infoProps.containsKey("cookies"))
                        cookies = infoProps.get<string>("cookies", "");

                    if (infoProps.containsKey("protocol"))
                    {
                        user = infoProps.get<string>("protocol", "");
                    }

                    if (infoProps.containsKey("upload_date"))
                        uploadDate = infoProps.get<string>("upload_date", "");

                    if (infoProps.containsKey("drm_protected"))
                    {
                        // Only a stored value of exactly 1 counts as DRM protected.
                        drmProtected = infoProps.get<int>("drm_protected", 0) == 1;
                    }

                    // DRM content requires both the IsActivated property and the third-party
                    // plugin check of the RTMP manager. An exception during the check reports 1, a
                    // missing activation reports 4001, and an activated helper without the plugin
                    // reports 4002.
                    if (drmProtected)
                    {
                        DefsApi.PN pep = AppFxApi.Defs.PN.IsActivated;
                        bool pluginInstalled = false;
                        try
                        {
                            pluginInstalled = CreateRtmpDownloadMgrInstance().is3rdPluginInstalled();
                        }
                        catch (Exception av)
                        {
                            log.Error("VideoDownloadHelper::DoDetection, Exception on is3rdPluginInstalled(): " + av.ToString());
                            ReportDetectionError((int)1);
                            detectionEvent.Set();
                            return;
                        }

                        bool b_isPremiumUser = props.getBool(pep.ToString());
                        if (!b_isPremiumUser || !pluginInstalled)
                        {
                            string description = ((!b_isPremiumUser) ? "UNPAID" : "FREE") + " USER";
                            log.Error(description + ", exit");
                            ReportDetectionError((!b_isPremiumUser) ? 4001 : 4002);
                            detectionEvent.Set();
                            return;
                        }
                    }

                    // A parsable date is stored as a DateTime. Otherwise the text is kept as a
                    // string with its leading phrase removed. The variants without a trailing
                    // space are replaced with resource strings, and the text is not parsed again.
                    DateTime dt;
                    if (DownloadUtilities.TryParseDate(uploadDate, out dt))
                        x.UploadDate = dt;
                    else
                    {
                        uploadDate = uploadDate.Replace("Published on ", "");
                        uploadDate = uploadDate.Replace("Uploaded on ", "");
                        uploadDate = uploadDate.Replace("Published on", NativeInterop.GetResourceString(67592));
                        uploadDate = uploadDate.Replace("Uploaded on", NativeInterop.GetResourceString(67604));
                        x.UploadDateStr = uploadDate;
                    }

                    x.Cookies = cookies;
                    x.StreamDefs = deserializer.m_vStreams;
                    // A parse that yields no streams is also reported as error 103.
                    if (deserializer.m_vStreams.Count == 0)
                    {
                        log.Error("VideoDownloadHelper::DoDetection, m_vStreams.Count == 0");
                        ReportDetectionError(103);
                        detectionEvent.Set();
                        return;
                    }

                    x.FullDownloadMode = true;

                    // Streams are renumbered 1, 2, 3 and so on in list order, so
                    // SelectedItemFileId refers to these ids. Example: three streams get ids 1, 2
                    // and 3.
                    uint streamId = 1;
                    foreach (VssHelpers.StreamDef streamDef in x.StreamDefs)
                        streamDef.Id = (ulong)streamId++;

                    o.Title = title;
                    o.Duration = duration;
                    o.User = user;
                    o.ThumbnailUrl = thumbnailUrl;

                    o.UserData = x;
                    x.ItemsReadyToDownload = true;

                    // UrlType 70 makes DownloadVideo use the RTMP manager instead of the core
                    // download.
                    if (drmProtected)
                    {
                        x.UrlType = 70;
                    }

                    // The detection job is removed from the core once its data has been copied; a
                    // failure is only logged, and x keeps its Id.
                    try
                    {
                        Main.WriteExtraDebugLogDBG("dlhpr_removeJob requests: \r\n", e);

                        log.Debug("VideoDownloadHelper::DoDetection, removing from core since detection tmp id=" + x.Id + ", mode = " + currentTask.TaskMode);
                        dlhpr.dlhpr_removeJob(x.Id);

                        Main.WriteExtraDebugLogDBG("", e);
                    }
                    catch (Exception removeException)
                    {
                        log.Error("VideoDownloadHelper::DoDetection, dlhpr_removeJob - exception: " + removeException.ToString());
                    }

                    // The thumbnail is loaded only when the original item has none and no stop is
                    // pending.
                    if (!this.stopRequested && e.Thumbnail == null)
                        DownloadUtilities.LoadThumbnail(o);

                    // The return value is ignored here. When SkipDownloading finds an existing
                    // converted file, downloadCompletedEventHandler already fires during
                    // detection.
                    PrepareOutputFileName(o);
                    
                    if (this.detectCompletedEventHandler != null)
                    {
                        if (!stopRequested)
                            this.detectCompletedEventHandler(this.taskId, this.childId, o);
                    }
                }

                // Re-arms the one-shot release timer for 30 seconds after each detection pass.
                cleanupTimer.Change(30 * 1000, -1);
            }

            this.state = State.DetectionSucceeded;
            detectionEvent.Set();
            log.Debug(NativeInterop.GetResourceString(67834));
        }

        /// <summary>
        /// Started on its own thread by CheckProgress. Every speedInterval it converts the change
        /// in the item's progress percentage into KB/s. Example: a 10,485,760-byte format moving
        /// from 10 to 15 percent in 1000 ms gives 524,288 bytes and 512 KB/s. It waits 300 ms at a
        /// time while the item is Enqueued or at 0 percent. It exits at 100 percent, on any state
        /// other than Downloading, on a sample with no positive change, or on stop.
        /// </summary>
        private void SpeedMonitor(object e)
        {
            log.Debug(NativeInterop.GetResourceString(67864));

            DliItem m = e as DliItem;
            if (m == null)
            {
                log.Debug(NativeInterop.GetResourceString(68112));
                return;
            }

            lastProgress = 0;

            while (!stopRequested)
            {
                if (m.Progress >= 100)
                {
                    log.Debug(NativeInterop.GetResourceString(68112));
                    return;
                }

                if (m.State == DliItem.ItemState.Enqueued || m.Progress == 0)
                {
                    Thread.Sleep(300);
                    continue;
                }

                if (m.State != DliItem.ItemState.Downloading)
                {
                    log.Debug(NativeInterop.GetResourceString(68112));
                    return;
                }

                float o = m.Progress;
                double x = (float)(m.UserData as DliItemInfo).GetSelectedFormat().Size * (o - lastProgress) / 100f;
                if (x <= 0)
                    return;

                double y = x / 1024d / speedInterval * 1000d;
                lastProgress = o;

                if (!stopRequested && calcDownloadSpeedEventHandler != null)
                    calcDownloadSpeedEventHandler(this.taskId, this.childId, y);

                Thread.Sleep(speedInterval);
            }

            log.Debug(NativeInterop.GetResourceString(67986));
        }

        /// <summary>
        /// Resumes the audio download if one exists, otherwise the video download, and sets state
        /// from that choice. CheckProgress then polls until the phase ends. A core error is
        /// reported with its code, and nothing further runs.
        /// </summary>
        private void ResumeDownload(DliItem e)
        {
            DliItemInfo m = e.UserData as DliItemInfo;

            int rval = 0;
            uint downloadId = m.DownloadAudioId > 0 ? m.DownloadAudioId : m.DownloadVideoId;
            rval = dlhpr.resumeDownload(downloadId);

            if (rval != 0)
            {
                log.Debug("VideoDownloadHelper::AddTask, qqqqQ = " + downloadId + ", resumeDownloadRval=" + rval);

                if (!stopRequested && errorEventHandler != null)
                    errorEventHandler(taskId, childId, rval);

                return;
            }

            m.StartDownloadTime = DateTime.Now;
            log.Debug(NativeInterop.GetResourceString(68326));

            // The helper-wide state may come from another item: this one resumes its audio phase only when it has one.
            state = m.DownloadAudioId > 0 ? State.DownloadVideoSuccessful : State.DetectionSucceeded;
            CheckProgress(e);

            // Conversion and the audio fetch follow only when the video phase was the one resumed.
            if (m.DownloadAudioId <= 0)
            {
                VssHelpers.StreamDef streamDef = VssHelpers.GetStreamDefById(m.StreamDefs, m.SelectedItemFileId);
                isVideoOnly = streamDef.VideoFormat == dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY;
                bool conversionNeeded = this.props.@get<bool>(Main.PreferenceKeys.ConversionNeeded.ToString());
                if (!conversionNeeded && state == State.DownloadVideoSuccessful && streamDef.VideoFormat == dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO)
                    rval = ConvertAudio(e);

                if (stopRequested)
                    return;

                if (state == State.DownloadVideoSuccessful && isVideoOnly)
                    rval = DownloadAudio(e);
            }

            // Completion fires only when no stop was requested, the state is not a failure and the
            // last step returned 0.
            if (stopRequested || IsFailedState(state))
                return;

            if (downloadCompletedEventHandler != null && rval == 0)
                downloadCompletedEventHandler(taskId, childId);
        }

        /// <summary>
        /// Saves the thumbnail as a .jpg in the item's output folder, or in the temp folder when
        /// none is set. It is skipped when the selected format is already JPEG or no thumbnail URL
        /// exists. The path is recorded before the download, so a failed download still leaves
        /// YTArtworkPath set and DownloadVideo does not try again.
        /// </summary>
        private void DownloadArtwork(DliItem e)
        {
            VssHelpers.StreamDef m = (e.UserData as DliItemInfo).GetSelectedFormat();

            if (m != null && m.VideoFormat == dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_JPEG)
                return;

            if (String.IsNullOrEmpty(e.ThumbnailUrl))
                return;

            Uri o = new Uri(e.ThumbnailUrl);
            WebClient q = new WebClient();

            string x = (e.UserData as DliItemInfo).OutputFolder;
            if (String.IsNullOrEmpty(x))
                x = Path.GetTempPath();

            if (!Directory.Exists(x))
            {
                // A folder that cannot be created is ignored here; the download below then fails
                // and only logs.
                try
                {
                    Directory.CreateDirectory(x);
                }
                catch (Exception)
                {
                }
            }

            string artworkPath = FileUtils.GetTempFileName(e.Title, x, NativeInterop.GetResourceString(68394) + e.Title) + ".jpg";

            try
            {
                e.YTArtworkPath = artworkPath;
                q.DownloadFile(o, e.YTArtworkPath);
            }
            catch (Exception w)
            {
                log.Debug("\n" + w.ToString());
            }
        }

        /// <summary>
        /// Fetches the artwork first if needed, then downloads the selected stream to
        /// OutputFileNameAfterDownloading.
        /// </summary>
        private void DownloadVideo(DliItem e)
        {
            log.Debug("VideoDownloadHelper::pause6");

            if (String.IsNullOrEmpty(e.YTArtworkPath))
                DownloadArtwork(e);

            DliItemInfo m = e.UserData as DliItemInfo;
            VssHelpers.StreamDef o = VssHelpers.GetStreamDefById(m.StreamDefs, m.SelectedItemFileId);
            string x = o.StreamUrl;

            // Items marked for the RTMP manager block on downloadEvent until a completion or
            // failure callback, or Stop, sets it. The event is then reset for the next download.
            if (m.UrlType == 70)
            {
                // An uninitialized manager fails the video phase with code -1 without starting a
                // download.
                if (!CreateRtmpDownloadMgrInstance().isInitialized())
                {
                    log.Error(NativeInterop.GetResourceString(68536));
                    state = State.DownloadVideoFailed;

                    if (!stopRequested && errorEventHandler != null)
                        errorEventHandler(taskId, childId, -1);
                }
                else
                {
                    m.DownloadVideoId = (uint)CreateRtmpDownloadMgrInstance().startDownload(NativeInterop.GetResourceString(68520), e.Url, e.Title, m.OutputFileNameAfterDownloading, o.FormatId);
                    m.StartDownloadTime = DateTime.Now;

                    downloadEvent.WaitOne();
                    downloadEvent.Reset();
                }
            }
            else
            {
                // Core downloads return an id that Stop, PauseItem and CheckProgress use;
                // CheckProgress then polls until the download completes or fails and sets state.
                m.DownloadVideoId = dlhpr.download(x, Functions.UnicodeToByteArray(m.OutputFileNameAfterDownloading), m.Cookies);
                m.StartDownloadTime = DateTime.Now;
                log.Debug(NativeInterop.GetResourceString(68604));

                CheckProgress(e);
            }

            log.Debug(NativeInterop.GetResourceString(68672));
        }

        /// <summary>
        /// Downloads the first audio stream to a temp .m4a file, then merges it with the downloaded
        /// video into the original output name through a temp video file. With no audio streams it
        /// returns 0 and state stays DownloadVideoSuccessful. When the audio phase does not
        /// succeed, it returns 0 without merging.
        /// </summary>
        private int DownloadAudio(DliItem e)
        {
            log.Debug(NativeInterop.GetResourceString(68710));

            int rval = 0;
            DliItemInfo m = e.UserData as DliItemInfo;

            string audioPath = "";
            try
            {
                audioPath = Path.ChangeExtension(FileUtils.GetTempFileName(e.Title, m.OutputFolder, ""), ".m4a");
                log.Debug("VideoDownloadHelper::DoPhaseDownload, using tmeAudioPath: " + audioPath);
            }
            catch (Exception tempNameException)
            {
                log.Debug("VideoDownloadHelper::DoPhaseDownload, exceptin in FileUtils.GetTempFileName(...): " + tempNameException.ToString());
            }

            List<VssHelpers.StreamDef> audioStreams = m.GetAudioStreams();
            if (audioStreams.Count <= 0)
                return rval;

            VssHelpers.StreamDef o = audioStreams[0];
            string audioUrl = o.StreamUrl;

            m.DownloadAudioId = dlhpr.download(audioUrl, Functions.UnicodeToByteArray(audioPath), m.Cookies);
            log.Debug(NativeInterop.GetResourceString(68838));

            // State is DownloadVideoSuccessful at this point, so CheckProgress tracks
            // DownloadAudioId and sets DownloadAudioSucceeded or DownloadAudioFailed.
            CheckProgress(e);

            if (state != State.DownloadAudioSucceeded)
                return rval;

            string videoPath = Path.ChangeExtension(FileUtils.GetTempFileName(e.Title, m.OutputFolder, ""), NativeInterop.GetResourceString(68890));

            // The move is retried every 300 ms on IOException. On the 801st failure it gives up
            // after about 800 × 300 ms = 240 seconds, and the merge below is still attempted.
            uint retries = 0;
            while (true)
            {
                try
                {
                    if (File.Exists(videoPath))
                        File.Delete(videoPath);

                    File.Move(m.OutputFileNameAfterDownloading, videoPath);
                    break;
                }
                catch (IOException moveException)
                {
                    if (log != null)
                        log.Warning(NativeInterop.GetResourceString(68900) + m.OutputFileNameAfterDownloading + NativeInterop.GetResourceString(68992) + moveException.Message);

                    if (++retries > 800)
                    {
                        if (log != null)
                            log.Error(NativeInterop.GetResourceString(69010) + m.OutputFileNameAfterDownloading + NativeInterop.GetResourceString(69102) + moveException.Message);
                        break;
                    }

                    Thread.Sleep(300);
                }
            }

            // The merge writes back to the original output name, which the move above freed; a
            // nonzero result is reported as the error code and returned.
            rval = mmconv.uniteStreams(videoPath, audioPath, m.OutputFileNameAfterDownloading);
            log.Debug(NativeInterop.GetResourceString(69120));

            if (rval != 0 && !stopRequested && errorEventHandler != null)
                errorEventHandler(taskId, childId, rval);

            // Both temp files are deleted whatever the merge result; a delete failure is only
            // logged.
            try
            {
                if (File.Exists(videoPath))
                    File.Delete(videoPath);

                if (File.Exists(audioPath))
                    File.Delete(audioPath);
            }
            catch (IOException deleteException)
            {
                if (log != null)
                    log.Error("VideoDownloadHelper::DoPhaseDownload, failed to delete: " + deleteException.Message);
            }

            return rval;
        }

        /// <summary>
        /// Moves the downloaded file to a temp .mp3 path and converts it back into the original
        /// output name. A nonzero conversion result is logged, reported and returned, and the temp
        /// file is deleted afterwards.
        /// </summary>
        private int ConvertAudio(DliItem e)
        {
            log.Debug("VideoDownloadHelper::DoPhaseDownload, Trying to convert");

            int rval = 0;
            DliItemInfo m = e.UserData as DliItemInfo;

            string convPath = "";
            try
            {
                convPath = Path.ChangeExtension(FileUtils.GetTempFileName(e.Title, m.OutputFolder, ""), ".mp3");
            }
            catch (Exception tempNameException)
            {
                log.Debug("VideoDownloadHelper::DoPhaseDownload, FileUtils.GetTempFileName failed: " + tempNameException.ToString());
            }

            try
            {
                if (File.Exists(convPath))
                    File.Delete(convPath);

                File.Move(m.OutputFileNameAfterDownloading, convPath);

                if (File.Exists(m.OutputFileNameAfterDownloading))
                    File.Delete(m.OutputFileNameAfterDownloading);
            }
            catch (IOException w)
            {
                if (log != null)
                    log.Error("VideoDownloadHelper::DoPhaseDownload, failed to replace or delete: " + w.Message);
            }

            rval = mmconv.audioConvRaw(convPath, m.OutputFileNameAfterDownloading);
            log.Debug(NativeInterop.GetResourceString(69414));

            if (rval != 0)
            {
                if (log != null)
                    log.Error("VideoDownloadHelper::DoPhaseDownload, Error in DownloadAudio(), rVal: " + rval);

                if (!stopRequested && errorEventHandler != null)
                    errorEventHandler(taskId, childId, rval);
            }

            try
            {
                if (File.Exists(convPath))
                    File.Delete(convPath);
            }
            catch (IOException deleteException)
            {
                if (log != null)
                    log.Error(NativeInterop.GetResourceString(69522) + deleteException.Message);
            }

            return rval;
        }

        /// <summary>
        /// Builds the download file name, plus the converted name when the flag is true, using the
        /// parent's IndexToAddToFileName for playlist entries and -1 otherwise. If the output
        /// folder cannot be created, it falls back to the configured default folder. Returns -1
        /// after reporting completion when SkipDownloading finds the converted file already
        /// present, which makes DoPhaseDownload stop. Otherwise it sets the download name and
        /// returns 0.
        /// </summary>
        private int PrepareOutputFileName(DliItem e)
        {
            DliItemInfo m = e.UserData as DliItemInfo;
            int index = -1;

            if (m.BelongsToPlaylist && currentTask != null)
                index = (((DliItem)currentTask.Item).UserData as DliItemInfo).IndexToAddToFileName;

            string fileName = DownloadUtilities.BuildFileName(props, e, extension, index, false);

            if (String.IsNullOrEmpty(m.OutputFolder))
                m.OutputFolder = props.getString(DefsApi.PN.OutputFolder.ToString());

            if (!Directory.Exists(m.OutputFolder))
            {
                try
                {
                    Directory.CreateDirectory(m.OutputFolder);
                }
                catch (Exception w)
                {
                    log.Debug("VideoDownloadHelper::GetOutputFolder, Failed to open \"" + m.OutputFolder + "\" as output folder in active for conversion funny person\r\n\r\n" + w.ToString());
                    m.OutputFolder = props.getString(DefsApi.PN.OutputFolder.ToString());
                }
            }

            fileName = Path.Combine(m.OutputFolder, fileName);

            string convertedFileName = DownloadUtilities.BuildFileName(props, e, extension, index, true);
            convertedFileName = Path.Combine(m.OutputFolder, convertedFileName);

            if (props.getBool(Main.PreferenceKeys.SkipDownloading.ToString()) && File.Exists(convertedFileName))
            {
                m.OutputFileNameAfterDownloading = convertedFileName;
                m.OutputFileNameAfterConversion = convertedFileName;

                if (!stopRequested && this.downloadCompletedEventHandler != null)
                    this.downloadCompletedEventHandler(taskId, childId);

                return -1;
            }

            // Without OverrideExistingFiles, an existing file gets an index appended instead of
            // being overwritten.
            if (!props.getBool(Main.PreferenceKeys.OverrideExistingFiles.ToString()) && File.Exists(fileName))
                fileName = FileUtils.AppendIndexToFileName(fileName);

            fileName = FileUtils.MakeCorrectPathLenght(fileName);
            m.OutputFileNameAfterDownloading = fileName;

            return 0;
        }

        /// <summary>
        /// A proxy counts as used only when the stored configuration is not the enum's default
        /// (zero) value and a proxy address is set.
        /// </summary>
        private bool IsProxyUsed()
        {
            NetUtils.ProxyConfiguration m = (NetUtils.ProxyConfiguration)props.getInt(CommonPN.UseProxy.ToString());
            return m != default(NetUtils.ProxyConfiguration) && !String.IsNullOrEmpty(props.getString(DefsApi.PN.ProxyAddress.ToString()));
        }

        /// <summary>
        /// Behind a proxy, the proxy-specific preference is used. Otherwise, a stored count between
        /// 1 and one below the default is used as is. A helper that is not activated gets the
        /// default, and an activated one gets the stored value, with the accelerated default as the
        /// fallback.
        /// </summary>
        private int GetNumberOfConnections()
        {
            if (this.IsProxyUsed())
                return props.@get<int>(Main.PreferenceKeys.NumberOfConnectionsThroughProxy.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY);

            int m = props.@get<int>(Main.PreferenceKeys.NumberOfConnections.ToString(), 0);
            if (m < Main.DEFAULT_NR_OF_CONNECTIONS && m > 0)
                return m;

            if (!props.getBool(AppFxApi.Defs.PN.IsActivated.ToString()))
                return Main.DEFAULT_NR_OF_CONNECTIONS;

            return props.@get<int>(Main.PreferenceKeys.NumberOfConnections.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS_WITH_ACCELERATION);
        }

        /// <summary>
        /// Pushes the thread count (only when positive) and the speed limit (0 included) to the
        /// core before each download. Items without stream definitions do nothing and raise no
        /// event. Any exception is logged and reported as error -1.
        /// </summary>
        private void DoPhaseDownload(DliItem e)
        {
            log.Debug("VideoDownloadHelper::DoPhaseDownload.");

            try
            {
                int x = props.getInt(Main.PreferenceKeys.NumberOfConnections.ToString());
                if (x > 0)
                    dlhpr.setProperty(dlhpr.s_pszConfig_downloadThreadCount, x.ToString());

                ulong maxSpeed = (ulong)this.props.@get<int>(Main.PreferenceKeys.DownloadMaxSpeed.ToString(), 0);
                dlhpr.setProperty(dlhpr.s_pszConfig_maxDownloadSpeed, maxSpeed.ToString());

                DliItemInfo o = e.UserData as DliItemInfo;

                if (o.StreamDefs != null && o.StreamDefs.Count > 0)
                {
                    VssHelpers.StreamDef z = VssHelpers.GetStreamDefById(o.StreamDefs, o.SelectedItemFileId);
                    isVideoOnly = z.VideoFormat == dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY;

                    // A nonzero result means the file already exists in converted form and
                    // completion was already reported, so no download runs.
                    int rval2 = this.PrepareOutputFileName(e);
                    if (rval2 != 0)
                        return;

                    this.DownloadVideo(e);

                    if (stopRequested)
                        return;

                    bool y = this.props.@get<bool>(Main.PreferenceKeys.ConversionNeeded.ToString());
                    // Each later step overwrites rval2, so completion depends on the result of the
                    // last step that ran.
                    if (!y && state == State.DownloadVideoSuccessful && z.VideoFormat == dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO)
                        rval2 = this.ConvertAudio(e);

                    if (state == State.DownloadVideoSuccessful && isVideoOnly)
                        rval2 = this.DownloadAudio(e);

                    if (!stopRequested && !IsFailedState(state) && downloadCompletedEventHandler != null && rval2 == 0)
                        downloadCompletedEventHandler(taskId, childId);
                }
            }
            catch (Exception downloadException)
            {
                if (log != null)
                    log.Error("VideoDownloadHelper::DoPhaseDownload, exception: " + downloadException.ToString());

                if (!stopRequested && this.errorEventHandler != null)
                    this.errorEventHandler(this.taskId, this.childId, -1);
            }

            log.Debug("VideoDownloadHelper::DoPhaseDownload, finished => SystemSleepAllowed=" + stopRequested);
        }

        private bool IsFailedState(State e)
        {
            return e == State.DetectionFailed || e == State.DownloadVideoFailed || e == State.DownloadAudioFailed || e == State.ConversionFailed;
        }

        /// <summary>
        /// Polls the core every 300 ms for the active download until it completes, fails or is
        /// stopped, and sets state to the result. For video-only items, progress is split across
        /// the two phases by size. Example: 80 MB of video and 20 MB of audio give videoShare 0.8 −
        /// 0.4 = 0.4 and audioShare 0.2 + 0.4 = 0.6. The video phase then runs from 0 to 40
        /// percent, and the audio phase adds 0–60 to 40.
        /// </summary>
        private void CheckProgress(object e)
        {
            DliItem m = e as DliItem;
            DliItemInfo o = m.UserData as DliItemInfo;

            bool videoDone = state == State.DownloadVideoSuccessful;
            bool videoOnly = VssHelpers.GetStreamDefById(o.StreamDefs, o.SelectedItemFileId).VideoFormat == dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY;

            List<VssHelpers.StreamDef> audioStreams = o.GetAudioStreams();

            long audioSize = 0;
            if (audioStreams != null && audioStreams.Count > 0)
                audioSize = (long)audioStreams[0].Size;

            long videoSize = (long)VssHelpers.GetStreamDefById(o.StreamDefs, o.SelectedItemFileId).Size;

            double audioShare = ((double)audioSize / (double)(audioSize + videoSize)) + .4;
            double videoShare = ((double)videoSize / (double)(audioSize + videoSize)) - .4;

            // The audio id is tracked once the video phase has succeeded, otherwise the video id.
            uint downloadId = state == State.DownloadVideoSuccessful ? o.DownloadAudioId : o.DownloadVideoId;

            // No speed monitor starts for the audio phase of a video-only item, so each item gets
            // at most one monitor.
            if (!videoOnly || !videoDone)
            {
                Thread speedThread = new Thread(SpeedMonitor);
                speedThread.Start(m);
            }

            while (m != null)
            {
                if (stopRequested)
                    return;

                // While the item is paused, the core is not queried, which keeps the worker
                // waiting inside a paused playlist entry.
                if (m.State == DliItem.ItemState.Paused)
                {
                    Thread.Sleep(100);
                    continue;
                }

                int error = 0;
                long downloaded = 0;
                bool completed = false;

                dlhpr.getProgress(downloadId, ref downloaded, ref error, ref completed);

                // A core error fails the video phase if detection was the last success, and the
                // audio phase otherwise.
                if (error != 0)
                {
                    if (!stopRequested && errorEventHandler != null)
                        errorEventHandler(taskId, childId, error);

                    state = state == State.DetectionSucceeded ? State.DownloadVideoFailed : State.DownloadAudioFailed;
                    return;
                }

                if (Double.IsInfinity(downloaded))
                    downloaded = videoDone ? audioSize : videoSize;

                // Intermediate progress is reported only while the bytes received are below the
                // expected size of the active stream.
                if (downloaded < (videoDone ? audioSize : videoSize))
                {
                    double progress;
                    if (!videoOnly)
                        progress = (double)downloaded / (double)videoSize * 100d;
                    else if (videoDone)
                        progress = (double)downloaded / (double)audioSize * 100d * audioShare + videoShare * 100d;
                    else
                        progress = (double)downloaded / (double)videoSize * 100d * videoShare;

                    if (!stopRequested && progressEventHandler != null)
                        progressEventHandler(taskId, childId, progress);
                }

                if (completed)
                {
                    log.Debug(NativeInterop.GetResourceString(69800));

                    // The 100 percent report is withheld after the video phase of a video-only
                    // item, so the bar does not reach 100 before the audio phase.
                    if (!stopRequested && (videoDone || !videoOnly) && progressEventHandler != null)
                        progressEventHandler(taskId, childId, 100d);

                    state = state == State.DetectionSucceeded ? State.DownloadVideoSuccessful : State.DownloadAudioSucceeded;
                    return;
                }

                Thread.Sleep(300);
            }
        }
    }
}

/*
 * Runs a queue of download items on one background worker thread. Each item's URL is detected
 * through the dlhpr native job functions, and its media info is parsed into stream definitions.
 * Unless the mode is detection-only, the selected stream is then downloaded, monitored, and either
 * converted or joined with a separate audio stream. AddTask, RemoveTask, PauseItem and ResumeItem
 * edit the task list under m_queueMonitor and call Start, which creates the worker or asks a
 * stopping one to run again. ThreadMethod takes tasks from the front, expands playlists into their
 * sub-items and hands each to ProcessItem, which chains DetectItem, then DownloadItem or
 * ResumeDownload, then PMonitorTask, passing each step's outcome through the shared state field.
 * Stop sets m_bIsStopped and signals m_workThreadEvent, and the worker and monitor loops check
 * that flag between steps.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.IO;

using AlnoZa.Utils;
using AlnoZa.VideoUtils;
namespace RalveMex
{
    /// <summary>
    /// One instance runs at most one worker thread at a time, and that worker shares the fields
    /// below with the caller's threads. Edits of the task list happen under m_queueMonitor. The
    /// static buffers and m_pauseEvent are shared by every instance.
    /// </summary>
    public class PlaylistDownloadHelper
    {
        /// <summary>
        /// Outcome of the latest step, kept in the public state field. DetectItem, PMonitorTask and
        /// ResumeDownload set it, and the following step reads it to decide what runs next.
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
        }

        /// <summary>
        /// Chosen through the mode property and read by the worker at several points while
        /// processing, so a change made while running is seen at the next check.
        /// </summary>
        public enum Mode
        {
            /// <summary>
            /// Only detection runs: ProcessItem never downloads, and the worker does not raise
            /// fullCompleteEventHandler when the queue empties.
            /// </summary>
            Detect,
            Download,
            /// <summary>
            /// Like Download, but playlist sub-items in the Failed state are processed even when
            /// unchecked.
            /// </summary>
            DownloadOnlyFailed,
            /// <summary>
            /// Detection-only like Detect, but a new detection job is always created, and items
            /// already marked ItemsReadyToDownload are detected again.
            /// </summary>
            ReDetect
        }

        // Events
        public delegate void OnProgressEventHandler( UInt64 taskID, double progress, UInt32 index );

        /// <summary>
        /// Across these delegates, taskID is m_iLastID and index is m_iLastIndex, which is the
        /// sub-item's position in its playlist or 0 for a single item.
        /// </summary>
        public delegate void OnCompletedEventHandler( UInt64 taskID, UInt32 index );

        /// <summary>
        /// error carries a native result code, a value from data.LastError, or one of the fixed
        /// codes 100, 101 and 103 raised by DetectItem.
        /// </summary>
        public delegate void OnErrorEventHandler( UInt64 taskID, Int32 error, UInt32 index );

        /// <summary>
        /// data is a new DliItem holding the detected title, duration, user and thumbnail URL, with
        /// the original DliItemInfo as its UserData.
        /// </summary>
        public delegate void OnDetectCompletedEventHandler( UInt64 taskID, UInt32 index, Object data );

        /// <summary>
        /// Raised after a multi-item task's sub-items have been walked, unless a stop was
        /// requested.
        /// </summary>
        public delegate void OnPlaylistCompletedEventHandler( UInt64 taskID );

        /// <summary>
        /// Raised by the worker when it finds the queue empty, only outside detection modes and
        /// only when not stopped.
        /// </summary>
        public delegate void OnFullCompleteEventHandler();

        // Constants
        private const int MAX_URL_BUFFER_LEN = 16000;
        /// <summary>
        /// Capacity of the static cookie buffer, also passed to dlhpr.addJob_raw as its size.
        /// MAX_URL_BUFFER_LEN plays the same role for the media info buffer.
        /// </summary>
        private const int COOKIE_BUFFER_SIZE = 4000;

        // Variables
        UInt32 m_iConnections;
        /// <summary>
        /// Preferences consulted when naming output files: the output folder and the
        /// SkipDownloading and OverrideExistingFiles flags.
        /// </summary>
        PropsProvider m_pendingData;
        /// <summary>
        /// Passed unchanged to SharedTables.BuildOutputFileName.
        /// </summary>
        String m_sExtention;
        /// <summary>
        /// The single worker. Start replaces it only after the old one is dead or has decided to
        /// exit.
        /// </summary>
        Thread m_tRunThread;
        /// <summary>
        /// Set by Stop and PauseItem, and cleared by Start or by the worker when it runs again. The
        /// worker loops and PMonitorTask check it between steps.
        /// </summary>
        bool m_bIsStopped;
        bool m_bRestartRequested; // a task was queued while the worker was stopping
        bool m_bWorkerExiting;    // the stopped worker has decided to exit

        /// <summary>
        /// Position of the current playlist sub-item, reported with every event; 0 for single
        /// items.
        /// </summary>
        UInt32 m_iLastIndex;
        /// <summary>
        /// Id reported with every event: the top-level task's job Id, replaced by the fresh
        /// detection job Id for items that do not belong to a playlist.
        /// </summary>
        UInt64 m_iLastID;
        
        /// <summary>
        /// Top-level task being processed. GetNextTask has already removed it from m_tasks, so
        /// RemoveTask compares against this field to stop work on it.
        /// </summary>
        DliItem m_lastItem;
        ILogWriter m_log;

        /// <summary>
        /// Static, so every instance shares it. DetectItem fills it with the media info text while
        /// holding m_pauseEvent, which keeps detections from overlapping.
        /// </summary>
        static StringBuilder m_sCurrentUrl = new StringBuilder( MAX_URL_BUFFER_LEN );
        /// <summary>
        /// Cleared before each dlhpr.addJob_raw call, which receives it with COOKIE_BUFFER_SIZE as
        /// its capacity.
        /// </summary>
        static StringBuilder m_sCookies = new StringBuilder( COOKIE_BUFFER_SIZE );
        /// <summary>
        /// True when the selected stream is video-only, which makes DownloadItem and ResumeDownload
        /// fetch and join a separate audio stream.
        /// </summary>
        bool m_bMultiThreadedDownload;
        
        /// <summary>
        /// When false, streams of audio format go through DownloadMp3Audio after their download.
        /// </summary>
        bool m_bNeedConvertAudioToM4a;
        /// <summary>
        /// Starts true and becomes false while the worker runs; IsFinished exposes it.
        /// </summary>
        bool m_bIsFinished;

        Mode m_eMode = Mode.Download;

        public Mode mode
        {
            set
            {
                m_eMode = value;
            }
            get
            {
                return m_eMode;
            }
        }

        /// <summary>
        /// Also one of the wait handles in DetectItem, so a stop ends the wait for m_pauseEvent.
        /// Start resets it for each new pass.
        /// </summary>
        ManualResetEvent m_workThreadEvent; // Event is signalled when the processing has to stop

        /// <summary>
        /// Static and initially signalled, it acts as a lock shared by all instances. DetectItem
        /// waits for it, resets it and sets it again on each of its return paths, so only one
        /// detection runs at a time.
        /// </summary>
        static ManualResetEvent m_pauseEvent = new ManualResetEvent( true );
                
        /// <summary>
        /// Pending top-level tasks in order; index 0 runs next.
        /// </summary>
        List<DliItem> m_tasks;
        object m_queueMonitor; // monitor for queue list

        // Event handlers
        public OnErrorEventHandler errorEventHandler;
        public OnProgressEventHandler progressEventHandler;
        public OnCompletedEventHandler downloadCompletedEventHandler;
        public OnDetectCompletedEventHandler detectCompletedEventHandler;
        public OnPlaylistCompletedEventHandler playlistCompletedEventHandler;
        public OnFullCompleteEventHandler fullCompleteEventHandler; // complete event for the entire task list

        /// <summary>
        /// Written by the worker and read by it between steps; see State.
        /// </summary>
        public State state;

        /// <summary>
        /// nDesiredNumberOfConnections becomes the download thread count for main downloads, and
        /// bIsConversionNeeded is stored as m_bNeedConvertAudioToM4a. No thread starts until a task
        /// is added.
        /// </summary>
        public PlaylistDownloadHelper(UInt32 nDesiredNumberOfConnections,
                                PropsProvider provider,
                                String sExtention,
                                ILogWriter log,
                                Boolean bIsConversionNeeded)
        {
            m_iConnections = nDesiredNumberOfConnections;
            m_pendingData = provider;
            m_sExtention = sExtention;
            m_log = log;
            m_bNeedConvertAudioToM4a = bIsConversionNeeded;

            m_bIsStopped = false;
            state = State.Initialization;


            m_workThreadEvent = new ManualResetEvent( false );
            m_queueMonitor = new object();

            progressEventHandler = null;
            downloadCompletedEventHandler = null;

            m_tasks = new List<DliItem>();

            // Nothing is queued yet, so the helper counts as finished.
            m_bIsFinished = true;
        }

        /// <summary>
        /// Position 0 puts the item at the front, as ResumeItem does, and a negative position
        /// appends it. Start is called inside the lock, so a stopping worker checks
        /// m_bRestartRequested either before or after this call, never during it.
        /// </summary>
        public void AddTask( DliItem data, int position = -1 )
        {
            lock( m_queueMonitor )
            {
                if( position >= 0 )
                    m_tasks.Insert( position, data );
                else
                    m_tasks.Add( data );

                Start();
            }
        }

        /// <summary>
        /// If data is the item being worked on, its work is stopped and its native job removed
        /// before it leaves the queue.
        /// </summary>
        public void RemoveTask( DliItem data )
        {            
            lock( m_queueMonitor )
            {
                if( m_lastItem == data )
                {
                    Stop();
                    AlnoZa.Utils.dlhpr.dlhpr_removeJob( (data.UserData as DliItemInfo).Id );
                    m_lastItem = null;
                }

                m_tasks.Remove( data );
            }

            // After a stop, this waits for the worker thread to exit, or to run again for tasks
            // queued meanwhile, so that Start below can create a new one. Start refuses while the
            // old thread is alive.
            if( m_bIsStopped && m_tRunThread != null )
            {
                while( m_tRunThread.IsAlive && m_bIsStopped )
                    Thread.Sleep( 100 );
            }

            // Start runs again for the remaining tasks. With the queue empty, the helper is marked
            // finished instead.
            if( m_tasks.Count > 0 )
                Start();
            else
                m_bIsFinished = true;
        }

        /// <summary>
        /// Stops the worker without waiting for it, removes the native job of every queued task
        /// that has a job Id, and empties the queue.
        /// </summary>
        public void RemoveAllTasks()
        {
            lock( m_queueMonitor )
            {
                
                    Stop();

                    foreach( DliItem it in m_tasks )
                    {
                        DliItemInfo data = (DliItemInfo)(it.UserData);
                        // An Id of 0 means no detection job was created for the task.
                        if(data.Id > 0)
                            AlnoZa.Utils.dlhpr.dlhpr_removeJob( data.Id );
                        m_lastItem = null;
                    }
                    
                    this.m_lastItem = null;

                    m_tasks.Clear();
            }

            m_bIsFinished = true;
        }

        public bool IsFinished
        {
            get
            {
                return m_bIsFinished;
            }
        }

        /// <summary>
        /// Only one worker thread runs at a time. If one is alive, the call returns false and the
        /// existing thread picks up newly queued tasks, unless it is already exiting after a stop.
        /// </summary>
        public bool Start()
        {
            if( m_tRunThread != null && m_tRunThread.IsAlive )
            {
                if( !m_bIsStopped )
                    return false;

                // A stopping worker runs again to process tasks queued meanwhile. Once it has
                // decided to exit, it is waited for and a new one is created.
                if( !m_bWorkerExiting )
                {
                    m_bRestartRequested = true;
                    return false;
                }

                // m_bWorkerExiting is set under m_queueMonitor just before the worker leaves its
                // loop, so the join waits only for the thread's last few statements.
                m_tRunThread.Join();
            }

            m_bRestartRequested = false;
            m_bWorkerExiting = false;
            m_bIsStopped = false;
            // Cleared so that the stop signal of the previous pass does not cut short detection in
            // the new one.
            m_workThreadEvent.Reset();

            m_tRunThread = new Thread( this.ThreadMethod );
            m_tRunThread.Start();           

            return true;
        }

        /// <summary>
        /// Calls Stop, then Thread.Abort on a live worker, without waiting for it to end.
        /// </summary>
        public bool StopImmediatly()
        {
            Stop();

            if( m_tRunThread != null && m_tRunThread.IsAlive )
                m_tRunThread.Abort();

            return true;
        }

        /// <summary>
        /// Only requests a stop: the worker notices the flag at its next check, and the signalled
        /// event releases a DetectItem wait. Callers that need the thread gone wait for it
        /// themselves, as RemoveTask and PauseItem do.
        /// </summary>
        public bool Stop()
        {
            m_bIsStopped = true;
            m_workThreadEvent.Set();

            m_log.Debug("Stopping...." + m_bIsStopped.ToString());

            return true;
        }

        // These functions launches the pausing
        public int PauseItem( DliItem it )
        {
            int iRes = 0;
            UInt32 uiId;

            // The audio job is checked first, because DownloadAudioId is assigned only after the
            // video download has succeeded.
            if( ( it.UserData as DliItemInfo ).DownloadAudioId > 0 )
                uiId = ( it.UserData as DliItemInfo ).DownloadAudioId;
            else if( ( it.UserData as DliItemInfo ).DownloadVideoId > 0 )
                uiId = ( it.UserData as DliItemInfo ).DownloadVideoId;
            else
                uiId = 0;

            // With no job Id, -1 is returned and the worker keeps running.
            if( uiId > 0 )
                iRes = dlhpr.pauseDownload( uiId );
            else
                iRes = -1;

            if( iRes != 0 )
            {
                m_log.Debug("Pausing: " + uiId + " result: " + iRes);
                return iRes;
            }

            // Reached only after a successful native pause. The stop makes PMonitorTask call
            // dlhpr.stop on the current job and return.
            m_bIsStopped = true;
            m_workThreadEvent.Set();

            // This blocks the caller until the worker exits or runs again for newly queued tasks,
            // then restarts the queue without the paused item. ResumeItem puts the item back at
            // the front.
            while( m_tRunThread.IsAlive && m_bIsStopped )
                Thread.Sleep( 100 );
            
            // Remove has no effect when the item is not queued, for example the current task,
            // which GetNextTask already took out.
            lock(m_queueMonitor)
            {
                m_tasks.Remove(it);

                if(m_tasks.Count > 0)
                {
                    Start();
                }
            }

            return iRes;
        }

        /// <summary>
        /// Queues the item at the front. ProcessItem resumes items whose Progress is above 0
        /// instead of downloading them again. iRes is always 0.
        /// </summary>
        public int ResumeItem( DliItem it )
        {
            int iRes = 0;
            
            this.AddTask(it, 0);

            return iRes;
        }

        /// <summary>
        /// Takes the front item under the lock and returns null on an empty queue.
        /// </summary>
        private DliItem GetNextTask()
        {
            DliItem o = null;

            lock( m_queueMonitor )
            {
                if( m_tasks.Count > 0 )
                {
                    o = m_tasks[0];
                    m_tasks.Remove( o );
                }
            }
            return o;
        }

        /// <summary>
        /// Registers e.Url as a native detection job and stores its URL type and job Id in the
        /// item's DliItemInfo. A non-zero result is only logged.
        /// </summary>
        private int DetectTask( DliItem e )
        {
            DliItemInfo data = e.UserData as DliItemInfo;

            int urlType = 0;
            UInt32 ccUrlsCount = 0;
            UInt32 uiJobId;
            int res;

            if( m_log != null )
                m_log.Debug( "Adding detection job: " + e.Url );

            uiJobId = 0;
            m_sCookies.Length = 0;

            res = dlhpr.addJob_raw( e.Url, m_sCookies, COOKIE_BUFFER_SIZE, ref urlType, ref ccUrlsCount, ref uiJobId );

            if( res != 0 )
                m_log.Error( "Add task has failed: " + res );

            data.UrlType = urlType;
            data.Id = uiJobId;

            // Playlist sub-items keep the parent's Id set by ThreadMethod, so their events carry
            // the playlist's Id.
            if( !data.BelongsToPlaylist )
                m_iLastID = uiJobId;
            
            // Returns the job Id cast to Int32; DetectItem ignores the value.
            return ( Int32 )uiJobId;
        }

        /// <summary>
        /// Each pass first checks for an empty queue, then for a stop, and only then takes the next
        /// task. A stop request therefore lets the current step finish, and then ends the loop or
        /// restarts it for newly queued tasks.
        /// </summary>
        void ThreadMethod()
        {
            m_bIsFinished = false;

            while( true )
            {
                // Read outside the lock. An empty queue ends the worker even when no stop was
                // requested.
                if( m_tasks.Count <= 0 )
                {
                    m_bIsFinished = true;

                    if( !m_bIsStopped && !IsDetectionMode() && fullCompleteEventHandler != null )
                        fullCompleteEventHandler();

                    break;
                }

                if( m_bIsStopped )
                {
                    lock( m_queueMonitor )
                    {
                        // Tasks queued while the worker was stopping are processed by a new pass.
                        if( m_bRestartRequested )
                        {
                            m_bRestartRequested = false;
                            m_bIsStopped = false;
                            m_bIsFinished = false;
                            m_workThreadEvent.Reset();
                            continue;
                        }

                        // Set under the lock, so a concurrent Start either sees this and joins, or
                        // has already set m_bRestartRequested before the check above.
                        m_bWorkerExiting = true;
                    }

                    m_log.Debug( "Thread function finished" );
                    m_bIsFinished = true;
                    break;
                }

                m_lastItem = GetNextTask();
                if( m_lastItem == null )
                    continue;
                m_iLastID = ( m_lastItem.UserData as DliItemInfo ).Id;
                m_iLastIndex = 0;

                if( !m_lastItem.IsMultiItem ) // reg url
                {
                    ProcessItem( m_lastItem );
                    continue;
                }

                DliItemInfo data = m_lastItem.UserData as DliItemInfo;
                if( data != null && data.CheckedSubItems != null ) // playlist
                {
                    // All sub-items are walked, but only checked ones are processed, plus failed
                    // ones in DownloadOnlyFailed mode.
                    foreach( DliItem item in data.SubItems )
                    {
                        // On a stop, the loop ends and the stop is handled at the top of the outer loop.
                        if( m_bIsStopped )
                            break;

                        if( !item.Checked &&
                            !( item.State == DliItem.ItemState.Failed && mode == Mode.DownloadOnlyFailed ) )
                            continue;

                        // IndexOf gives the position in the full list, unchecked items included.
                        // Processing only the third sub-item, for example, reports index 2.
                        m_iLastIndex = (UInt32)data.SubItems.IndexOf( item );
                        ProcessItem( item );
                    }
                }

                // Raised for every multi-item task, including one whose info has no
                // CheckedSubItems and so processed nothing.
                if( !m_bIsStopped && playlistCompletedEventHandler != null )
                    playlistCompletedEventHandler( m_iLastID );
            }

            m_lastItem = null;
        }

        bool IsDetectionMode()
        {
            return mode == Mode.Detect || mode == Mode.ReDetect;
        }

        /// <summary>
        /// Completed items and a pending stop skip the item. Detection always runs first, and in
        /// detection modes or after a failed detection nothing is downloaded. Items with Progress
        /// above 0 are resumed from their existing native job rather than downloaded again.
        /// </summary>
        void ProcessItem( DliItem e )
        {
            if( e.State == DliItem.ItemState.Completed )
                return;

            if( m_bIsStopped )
                return;

            m_log.Debug( "Detecting item" );
            DetectItem( e );

            if( !IsDetectionMode() && state == State.DetectionSucceeded )
            {
                if( e.Progress > 0f )
                    ResumeDownload( e );
                else
                    DownloadItem( e );
                return;
            }

            if( state != State.DetectionSucceeded )
                m_log.Debug( "Detection failed for url: " + e.Url );
        }

        /// <summary>
        /// Reports e for the current item unless stopped, and sets state to DetectionFailed so
        /// ProcessItem skips the download.
        /// </summary>
        void ErrorEventHandler( int e )
        {
            if( errorEventHandler != null && !m_bIsStopped )
            {
                errorEventHandler( m_iLastID, e, m_iLastIndex );
            }

            state = State.DetectionFailed;
        }

        /// <summary>
        /// Creates a native job if needed, asks for the media info text and parses it into stream
        /// definitions on the item's DliItemInfo. On success it raises detectCompletedEventHandler
        /// with a new DliItem and sets state to DetectionSucceeded. Each failure path reports an
        /// error code through ErrorEventHandler, which leaves DetectionFailed.
        /// </summary>
        void DetectItem( DliItem e )
        {
            const string sErrorPrefix = "error_text:";

            WaitHandle[] waitHandles = new WaitHandle[ 2 ];
            waitHandles[ 0 ] = m_workThreadEvent;
            waitHandles[ 1 ] = m_pauseEvent;

            // WaitAny returns the lowest index among signalled handles, so a stop wins even when
            // the pause event is free.
            if( WaitHandle.WaitAny( waitHandles ) == 0 ) // stopped
                return;

            m_pauseEvent.Reset();

            m_log.Debug( "Detection started" );

            DliItemInfo data = e.UserData as DliItemInfo;

            // Items detected earlier keep their stream definitions and go straight to download,
            // unless ReDetect forces a new detection.
            if( mode != Mode.ReDetect && data.ItemsReadyToDownload )
            {
                state = State.DetectionSucceeded;
                m_pauseEvent.Set();
                m_log.Debug( "Detection completed" );
                return;
            }

            // A new job is needed when the item has none yet or when re-detecting.
            if( ( data != null && data.Id == 0 ) || mode == Mode.ReDetect )
                DetectTask( e );

            DliItem item = new DliItem( e.Url );

            int mediaErr;
            try
            {
                m_log.Debug( "Entering dlhpr.getMediaUrlInfo_raw" );
                // Fills the shared m_sCurrentUrl buffer, up to MAX_URL_BUFFER_LEN, with the media
                // info text or with an error_text: message.
                mediaErr = dlhpr.getMediaUrlInfo_raw( data.Id, m_sCurrentUrl, MAX_URL_BUFFER_LEN );
                m_log.Debug( "Exit dlmgr getMediaUrlInfo_raw" );

                data.LastError = VssErrCodes.ComponentErrorToInternalError( (uint)mediaErr );

                if( mediaErr != 0 )
                {
                    m_log.Error( "getMediaUrlInfo_raw failed: " + mediaErr );

                    if( m_sCurrentUrl.ToString().Contains( sErrorPrefix ) )
                    {
                        // Removes leading characters that occur in the prefix, then trailing CR
                        // and LF, then surrounding double quotes. The result is converted from
                        // UTF-8 before being stored.
                        string sError = m_sCurrentUrl.ToString().TrimStart( sErrorPrefix.ToCharArray() ).TrimEnd( "\r\n".ToCharArray() );
                        sError = sError.TrimStart( new char[]{ '"' } ).TrimEnd( new char[]{ '"' } );
                        data.LastErrorMessage = AlnoZa.Utils.Functions.Utf8ToUnicode( sError );
                    }

                    ErrorEventHandler( (int)data.LastError );
                    m_pauseEvent.Set();
                    return;
                }
            }
            catch( Exception ex )
            {
                m_log.Error( "Error getting medialinfo: " + ex.ToString() );
                // Exceptions from the native call are reported with the fixed code 100.
                ErrorEventHandler( 100 );
                m_pauseEvent.Set();
                return;
            }

            // The Cc URL list arrives newline-separated in a 22000-character buffer. Empty lines
            // are dropped, and on a non-zero result CcUrls is left unchanged.
            UInt32 uiCcUrlsBufferLen = 22000;
            StringBuilder sCcUrls = new StringBuilder( (int)uiCcUrlsBufferLen );
            int ccUrlsResult = dlhpr.getCcUrls( data.Id, sCcUrls, uiCcUrlsBufferLen );
            if( ccUrlsResult == 0 )
                data.CcUrls = sCcUrls.ToString().Split( "\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries );

            // The detection job is removed once the media info and Cc URLs have been read; a
            // failure there is only logged.
            try { dlhpr.dlhpr_removeJob( data.Id ); }
            catch( Exception exc ) { m_log.Error( "Error while removing unfinished job: " + exc.ToString( ) ); }

            // Even a successful call can return an error_text: message, which is reported with
            // code 101.
            if( m_sCurrentUrl.ToString().Contains( sErrorPrefix ) )
            {
                string sError = m_sCurrentUrl.ToString().TrimStart( sErrorPrefix.ToCharArray() ).TrimEnd( "\r\n".ToCharArray() );
                sError = sError.TrimStart( new char[]{ '"' } ).TrimEnd( new char[]{ '"' } );
                data.LastErrorMessage = sError;

                ErrorEventHandler( 101 );
                m_pauseEvent.Set();
                return;
            }

            m_log.Debug( "Media info: " + m_sCurrentUrl.ToString() );

            try
            {
                // Writes each byte of the media info, in the system default encoding, as two hex
                // digits followed by a newline to mediainfo.dump in the app data folder. Any
                // failure is ignored.
                string sDumpFile = Path.Combine( FileUtils.GetDvsPath( FileUtils.DvsFolderType.AppData ), "mediainfo.dump" );
                FileStream fs = File.Create( sDumpFile, 2048, FileOptions.None );
                BinaryWriter writer = new BinaryWriter( fs );
                byte[] bytes = Encoding.Default.GetBytes( m_sCurrentUrl.ToString() );
                for( int i = 0; i < bytes.Length; i++ )
                {
                    writer.Write( bytes[ i ].ToString( "X2" ) );
                    writer.Write( '\n' );
                }
                writer.Close();
                fs.Close();
            }
            catch( Exception )
            {
            }

            String streamDef = m_sCurrentUrl.ToString();
            // The fields read below come from this provider after parse fills it. The
            // deserializer's m_vStreams holds the parsed streams.
            PropsProvider provider = new PropsProvider( (IPropsReader)null );
            VideoInfoDeserializer streamDefs = new VideoInfoDeserializer( provider );

            UInt32 iResult = streamDefs.parse( streamDef );
            if( iResult != 0 )
            {
                m_log.Error( "ItemStreamDef Json call failed: " + iResult.ToString() + ". Message: " + streamDefs.getLastError() );
                ErrorEventHandler( 103 );
                m_pauseEvent.Set();
                return;
            }

            int iDuration = 0;
            String sThumbnailUrl = "";
            String sTitle = "";
            String sUser = "";
            String sCookies = "";
            String sUploadDate = "";

            // Each field keeps its default when its key is absent. The value under
            // from_json_signature is used as the duration.
            if(provider.ContainsKey("from_json_signature"))
                iDuration = provider.Get<int>("from_json_signature", 0);

            if(provider.ContainsKey("from_json_thumbnail_url"))
                sThumbnailUrl = provider.Get<String>("from_json_thumbnail_url", "");

            if(provider.ContainsKey("from_json_title"))
                sTitle = provider.Get<String>("from_json_title", "");

            if(provider.ContainsKey("from_json_cookies"))
                sCookies = provider.Get<String>("from_json_cookies", "");

            if(provider.ContainsKey("from_json_user"))
                sUser = provider.Get<String>("from_json_user", "");

            // Line breaks are removed, every slash becomes a dash and every T becomes a space.
            if(provider.ContainsKey("from_json_upload_date_str"))
            {
                sUploadDate = provider.Get<String>("from_json_upload_date_str", "");
                sUploadDate = sUploadDate.Replace( "\r", "" );
                sUploadDate = sUploadDate.Replace( "\n", "" );
                sUploadDate = sUploadDate.Replace( "/", "-" );
                sUploadDate = sUploadDate.Replace( "T", " " );
            }

            data.UploadDateStr = sUploadDate;
            data.Cookies = sCookies;
            data.StreamDefs = streamDefs.m_vStreams;

            // JSON that parses but has no streams counts as a failed detection, with the same code
            // 103 as a parse failure.
            if( streamDefs.m_vStreams.Count == 0 )
            {
                m_log.Error( "No streams found" );
                ErrorEventHandler( 103 );
                m_pauseEvent.Set();
                return;
            }

            data.FullDownloadMode = true;

            // Streams are numbered 1, 2, 3 in list order, and GetStreamDefById later looks up
            // SelectedItemFileId among these Ids.
            UInt32 uiStreamIndex = 1;
            foreach( VssHelpers.StreamDef stream in data.StreamDefs )
            {
                stream.Id = uiStreamIndex++;
            }

            item.Title = sTitle;
            item.Duration = iDuration;
            item.User = sUser;
            item.ThumbnailUrl = sThumbnailUrl;
            item.UserData = data;

            // Marks the item so that a later pass skips detection unless the mode is ReDetect.
            data.ItemsReadyToDownload = true;

            // The thumbnail is fetched for the new item only when the source item has none.
            if( !m_bIsStopped && e.Thumbnail == null )
                DownloadHelpers.SharedTables.FetchThumbnail( item );

            if( detectCompletedEventHandler != null && !m_bIsStopped ) // sending this event to form
                detectCompletedEventHandler( m_iLastID, m_iLastIndex, item );

            state = State.DetectionSucceeded;
            m_pauseEvent.Set();
            m_log.Debug( "Detection completed" );
        }

        /// <summary>
        /// Continues a paused download through the latest native job, the audio job if one exists.
        /// It then finishes the same steps DownloadItem would: conversion, or fetching and joining
        /// separate audio.
        /// </summary>
        void ResumeDownload( DliItem e )
        {
            DliItemInfo data = e.UserData as DliItemInfo;
            int iRes = 0;
            UInt32 uiId;
            int iRetries = 7;

            // A positive result retries at once. With iRetries at 7 the call runs at most 8 times,
            // while 0 or a negative result ends the loop immediately.
            do
            {
                uiId = ( data.DownloadAudioId > 0 ) ? data.DownloadAudioId : data.DownloadVideoId;
                iRes = dlhpr.resumeDownload( uiId );
            }
            while( iRes > 0 && iRetries-- > 0 );

            // On failure the error is reported and no further step runs.
            if( iRes != 0 )
            {
                m_log.Debug( "Resuming: " + uiId + " result: " + iRes );

                if( !m_bIsStopped && errorEventHandler != null )
                    errorEventHandler( m_iLastID, iRes, m_iLastIndex );
                return;
            }

            data.StartDownloadTime = DateTime.Now;
            m_log.Debug( "Download resumed" );
            // A resumed audio job is monitored as the audio part of the download.
            if( data.DownloadAudioId > 0 )
                state = State.DownloadVideoSuccessful;
            // For a video job, state is still DetectionSucceeded here, so PMonitorTask tracks
            // DownloadVideoId and sets one of the DownloadVideo states.
            PMonitorTask( e );

            // Follow-up steps run only after a video job; a resumed audio job ends here.
            if( data.DownloadAudioId <= 0 )
            {
                VssHelpers.StreamDef stream = VssHelpers.GetStreamDefById( data.StreamDefs, data.SelectedItemFileId );
                m_bMultiThreadedDownload = stream.VideoFormat == AlnoZa.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY;

                if( !m_bNeedConvertAudioToM4a &&
                    state == State.DownloadVideoSuccessful &&
                    stream.VideoFormat == AlnoZa.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO )
                    iRes = DownloadMp3Audio( e );

                if( m_bIsStopped )
                    return;

                if( state == State.DownloadVideoSuccessful && m_bMultiThreadedDownload )
                    iRes = DownloadAudio( e );
            }

            if( !m_bIsStopped && !IsPaused( state ) && downloadCompletedEventHandler != null && iRes == 0 )
                downloadCompletedEventHandler( m_iLastID, m_iLastIndex );
        }
        
        /// <summary>
        /// Starts the native download of the selected stream into OutputFileNameAfterDownloading
        /// and blocks until PMonitorTask returns. The outcome is left in state.
        /// </summary>
        void DownloadUrl( DliItem e )
        {
            m_log.Debug( "Downloading selected url" );

            DliItemInfo data = e.UserData as DliItemInfo;
            VssHelpers.StreamDef stream = VssHelpers.GetStreamDefById( data.StreamDefs, data.SelectedItemFileId );
            String sUrl = stream.StreamUrl;

            data.DownloadVideoId = dlhpr.download( sUrl, Functions.UnicodeToByteArray( data.OutputFileNameAfterDownloading ), data.Cookies );
            data.StartDownloadTime = DateTime.Now;

            m_log.Debug( "Monitoring download" );
            PMonitorTask( e );
            m_log.Debug( "Download of selected url finished" );
        }

        /// <summary>
        /// Fetches the first audio-only stream into a temporary .m4a file, moves the video file
        /// aside to a .tmp name, and joins both into the original output name with
        /// mmconv.uniteStreams. Returns 0 without joining when there is no audio stream or the
        /// audio download fails, and the join result otherwise.
        /// </summary>
        int DownloadAudio( DliItem e )
        {
            m_log.Debug( "Downloading separate audio stream" );

            int iResult = 0;
            DliItemInfo data = e.UserData as DliItemInfo;
            string sAudioName = "";

            // A failure building the name is only logged and leaves sAudioName empty.
            try{ sAudioName = Path.ChangeExtension( FileUtils.GetTempFileName( e.Title, data.OutputFolder, "" ), ".m4a" ); }catch(Exception exc) { m_log.Debug("Exception when creating file: " + exc.ToString()); }

            List<VssHelpers.StreamDef> vsAudioOnlyStreams = data.GetAudioStreams();
            if( vsAudioOnlyStreams.Count <= 0 )
                return iResult;

            VssHelpers.StreamDef stream = vsAudioOnlyStreams[0];
            string sAudioUrl = stream.StreamUrl;

            // The audio stream is fetched with 2 download threads, not m_iConnections.
            dlmgr.dlmgr_setDownloadThreadCount( 2 );
            data.DownloadAudioId = dlhpr.download( sAudioUrl, Functions.UnicodeToByteArray( sAudioName ), data.Cookies );

            m_log.Debug( "Monitoring audio download" );
            // state is DownloadVideoSuccessful here, so PMonitorTask tracks DownloadAudioId and
            // ends with DownloadAudioSucceeded or DownloadAudioFailed.
            PMonitorTask( e );

            if( state != State.DownloadAudioSucceeded )
                return iResult;

            string sVideoName = Path.ChangeExtension( FileUtils.GetTempFileName( e.Title, data.OutputFolder, "" ), "tmp" );

            // The video file may still be locked, so the move is retried every 300 ms. After 800
            // retries, about 4 minutes, it gives up and the join is still attempted.
            uint uiTrys = 0;
            while( true )
            {
                try
                {
                    if( File.Exists( sVideoName ) )
                        File.Delete( sVideoName );
                    File.Move( data.OutputFileNameAfterDownloading, sVideoName );
                }
                catch( IOException exc )
                {
                    if( m_log != null )
                        m_log.Warning( "Cannot move file " + data.OutputFileNameAfterDownloading + ", retrying: " + exc.Message );

                    if( ++uiTrys > 800 )
                    {
                        if( m_log != null )
                            m_log.Error( "Giving up moving file " + data.OutputFileNameAfterDownloading + ": " + exc.Message );
                        break;
                    }

                    Thread.Sleep( 300 );
                    continue;
                }
                break;
            }

            iResult = mmconv.uniteStreams( sVideoName, sAudioName, data.OutputFileNameAfterDownloading );
            m_log.Debug( "Streams united" );

            if( iResult != 0 && !m_bIsStopped && errorEventHandler != null )
                errorEventHandler( m_iLastID, iResult, m_iLastIndex );

            // Both temporary files are deleted whatever the join result.
            try
            {
                if( File.Exists( sVideoName ) )
                    File.Delete( sVideoName );
                if( File.Exists( sAudioName ) )
                    File.Delete( sAudioName );
            }
            catch( IOException exc ) { if( m_log != null ) m_log.Error( "Cannot delete temporary file: " + exc.Message ); }

            return iResult;
        }

        /// <summary>
        /// Moves the downloaded file to a .tmp name, runs mmconv.audioConvRaw back into
        /// OutputFileNameAfterDownloading, then deletes the .tmp file. Returns the conversion
        /// result, which is also reported as an error when non-zero.
        /// </summary>
        int DownloadMp3Audio( DliItem e )
        {
            m_log.Debug( "Converting downloaded audio" );

            int iResult = 0;
            DliItemInfo data = e.UserData as DliItemInfo;
            string sTargetName = "";

            try{ sTargetName = Path.ChangeExtension( FileUtils.GetTempFileName( e.Title, data.OutputFolder, "" ), "tmp" ); }catch(Exception exc) { m_log.Debug("Exception when creating file: " + exc.ToString()); }

            try
            {
                if( File.Exists( sTargetName ) )
                    File.Delete( sTargetName );
                File.Move( data.OutputFileNameAfterDownloading, sTargetName );
                if( File.Exists( data.OutputFileNameAfterDownloading ) )
                    File.Delete( data.OutputFileNameAfterDownloading );
            }
            catch( IOException exc ) { if( m_log != null ) m_log.Error( "Cannot move file: " + exc.Message ); }

            iResult = mmconv.audioConvRaw( sTargetName, data.OutputFileNameAfterDownloading );
            m_log.Debug( "Audio conversion finished" );

            if( iResult != 0 )
            {
                if( m_log != null )
                    m_log.Error( "Audio conversion error: " + iResult );

                if( !m_bIsStopped && errorEventHandler != null )
                    errorEventHandler( m_iLastID, iResult, m_iLastIndex );
            }

            try
            {
                if( File.Exists( sTargetName ) )
                    File.Delete( sTargetName );
            }
            catch( IOException exc ) { if( m_log != null ) m_log.Error( "Cannot delete temporary file: " + exc.Message ); }

            return iResult;
        }

        /// <summary>
        /// Sets data.OutputFileNameAfterDownloading and returns 0. It returns -1 instead when
        /// SkipDownloading is on and the target file exists, after reporting the item completed
        /// with that file. BuildOutputFileName is called twice, differing only in its last
        /// argument: the false result becomes the download path and the true result is the file
        /// checked for skipping.
        /// </summary>
        int CreateOutputPath( DliItem e )
        {
            String sDownloadName = "";
            DliItemInfo data = e.UserData as DliItemInfo;
            String result;

            // Playlist sub-items pass the parent task's IndexToAddToFileName; other items pass -1.
            sDownloadName = DownloadHelpers.SharedTables.BuildOutputFileName( m_pendingData, e, m_sExtention,
                data.BelongsToPlaylist ? ( m_lastItem.UserData as DliItemInfo ).IndexToAddToFileName : -1, false );

            // An empty folder falls back to the OutputFolder preference.
            if( String.IsNullOrEmpty( data.OutputFolder ) )
                data.OutputFolder = m_pendingData.GetString( AlnoZa.AppFxApi.Defs.PN.OutputFolder.ToString() );

            if( !Directory.Exists( data.OutputFolder ) )
            {
                try
                {
                    Directory.CreateDirectory( data.OutputFolder );
                }
                catch(Exception exc)
                {
                    m_log.Debug("Exception when creating directory at 'CreateOutputPath" + data.OutputFolder + " " + exc.ToString());

                    // If the folder cannot be created, the preference folder is used without
                    // trying to create it.
                    data.OutputFolder = m_pendingData.GetString( AlnoZa.AppFxApi.Defs.PN.OutputFolder.ToString() );
                }
            }

            sDownloadName = Path.Combine( data.OutputFolder, sDownloadName );

            result = DownloadHelpers.SharedTables.BuildOutputFileName( m_pendingData, e, m_sExtention,
                data.BelongsToPlaylist ? ( m_lastItem.UserData as DliItemInfo ).IndexToAddToFileName : -1, true );
            result = Path.Combine( data.OutputFolder, result );

            if( m_pendingData.GetBool( Main.PrefNames.SkipDownloading.ToString() ) && File.Exists( result ) )
            {
                data.OutputFileNameAfterDownloading = result;
                data.OutputFileNameAfterConversion = result;

                if( !m_bIsStopped && downloadCompletedEventHandler != null )
                    downloadCompletedEventHandler( m_iLastID, m_iLastIndex );

                // DownloadItem treats any non-zero result as nothing left to do.
                return -1;
            }

            // Without OverrideExistingFiles, a name clash gets an index appended by
            // AppendIndexToFileName.
            if( !m_pendingData.GetBool( Main.PrefNames.OverrideExistingFiles.ToString() ) && File.Exists( sDownloadName ) )
                sDownloadName = FileUtils.AppendIndexToFileName( sDownloadName );

            data.OutputFileNameAfterDownloading = FileUtils.MakeCorrectPathLenght( sDownloadName );

            return 0;
        }

        /// <summary>
        /// Sets m_iConnections download threads, builds the output path and downloads the selected
        /// stream. It then either converts an audio stream or, for a video-only stream, fetches and
        /// joins separate audio. Items with no stream definitions are skipped silently, and
        /// exceptions are logged and swallowed.
        /// </summary>
        void DownloadItem( DliItem e )
        {
            m_log.Debug( "Starting download" );

            try
            {
                dlmgr.dlmgr_setDownloadThreadCount( m_iConnections );

                DliItemInfo data = e.UserData as DliItemInfo;

                if( data.StreamDefs != null && data.StreamDefs.Count > 0 )
                {
                    VssHelpers.StreamDef stream = VssHelpers.GetStreamDefById( data.StreamDefs, data.SelectedItemFileId );
                    m_bMultiThreadedDownload = stream.VideoFormat == AlnoZa.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY;

                    int res = CreateOutputPath( e );
                    if( res != 0 )
                        return;

                    DownloadUrl( e );

                    if( m_bIsStopped )
                        return;

                    // Audio-format streams are converted only when m_bNeedConvertAudioToM4a is
                    // false and state shows a finished video download.
                    if( !m_bNeedConvertAudioToM4a &&
                        state == State.DownloadVideoSuccessful &&
                        stream.VideoFormat == AlnoZa.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO )
                        res = DownloadMp3Audio( e );

                    // when the video stream has no audio, the audio stream is downloaded separately and united with it
                    if( state == State.DownloadVideoSuccessful && m_bMultiThreadedDownload )
                        res = DownloadAudio( e );

                    // Completion is reported only when not stopped, no step left a failure state,
                    // and the last step returned 0.
                    if( !m_bIsStopped && !IsPaused( state ) && downloadCompletedEventHandler != null && res == 0 )
                        downloadCompletedEventHandler( m_iLastID, m_iLastIndex );
                }
            }
            catch( Exception exc )
            {
                if( m_log != null )
                    m_log.Error( "Download failed: " + exc.ToString() );
            }

            m_log.Debug( "Download finished, stopped: " + m_bIsStopped );
        }

        /// <summary>
        /// True for the four failure states; the completion event is suppressed for these.
        /// </summary>
        bool IsPaused(State e)
        {
            return e == State.DownloadVideoFailed||
                   e == State.DetectionFailed ||
                   e == State.DownloadAudioFailed || 
                   e == State.ConversionFailed;

        }

        /// <summary>
        /// Polls the current native job every 300 ms until it finishes, fails or is stopped,
        /// sending progress events. The job is the audio job when state is DownloadVideoSuccessful
        /// and the video job otherwise. On return, DetectionSucceeded becomes
        /// DownloadVideoSuccessful or DownloadVideoFailed, and any other state becomes
        /// DownloadAudioSucceeded or DownloadAudioFailed.
        /// </summary>
        void PMonitorTask( object e )
        {
            DliItem item = e as DliItem;
            DliItemInfo data = item.UserData as DliItemInfo;

            Boolean isAudio = state == State.DownloadVideoSuccessful;
            Boolean isVideoOnly = VssHelpers.GetStreamDefById( data.StreamDefs, data.SelectedItemFileId ).VideoFormat == AlnoZa.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY;

            List<VssHelpers.StreamDef> vsList = data.GetAudioStreams();
            long lAudioSize = 0;
            if( vsList != null && vsList.Count > 0 )
                lAudioSize = (long)vsList[ 0 ].Size;

            long lVideoSize = (long)VssHelpers.GetStreamDefById( data.StreamDefs, data.SelectedItemFileId ).Size;

            // For video-only downloads the progress range is split between video and audio by
            // size, shifted 0.4 toward audio. With 20 MB audio and 80 MB video, dAudioPart is 0.2
            // + 0.4 = 0.6 and dVideoPart is 0.8 - 0.4 = 0.4, so the video fills 0 to 40 and the
            // audio 40 to 100.
            double dAudioPart = (double)lAudioSize / (double)( lAudioSize + lVideoSize ) + 0.4;
            double dVideoPart = (double)lVideoSize / (double)( lAudioSize + lVideoSize ) - 0.4;

            UInt32 iCurrId = isAudio ? data.DownloadAudioId : data.DownloadVideoId;

            while( item != null )
            {
                // A stop halts the native job and returns without changing state.
                if( m_bIsStopped )
                {
                    m_log.Debug( "Stopping download: " + iCurrId );
                    dlhpr.stop( iCurrId );
                    m_log.Debug( "Download stopped" );
                    return;
                }

                // While the item is marked Paused, progress is not polled.
                if( item.State == DliItem.ItemState.Paused )
                {
                    Thread.Sleep( 100 );
                    continue;
                }

                int iError = 0;
                long lDownloaded = 0;
                bool bFinished = false;

                dlhpr.getProgress( iCurrId, ref lDownloaded, ref iError, ref bFinished );

                // Any error is reported and ends monitoring with a failed state.
                if( iError != 0 )
                {
                    if( errorEventHandler != null )
                        errorEventHandler( m_iLastID, iError, m_iLastIndex );

                    state = ( state == State.DetectionSucceeded ) ? State.DownloadVideoFailed : State.DownloadAudioFailed;
                    return;
                }

                if( double.IsInfinity( lDownloaded ) )
                    lDownloaded = isAudio ? lAudioSize : lVideoSize;

                // Progress events are sent only while fewer bytes than the expected size have
                // arrived.
                if( lDownloaded < ( isAudio ? lAudioSize : lVideoSize ) )
                {
                    double dProgress;

                    // Halfway through the 80 MB video in the example above gives 40/80 * 100 * 0.4
                    // = 20. Halfway through the 20 MB audio gives 10/20 * 100 * 0.6 + 40 = 70.
                    // Downloads that are not video-only use the plain video percentage.
                    if( !isVideoOnly )
                        dProgress = (double)lDownloaded / (double)lVideoSize * 100;
                    else if( !isAudio )
                        dProgress = (double)lDownloaded / (double)lVideoSize * 100 * dVideoPart;
                    else
                        dProgress = (double)lDownloaded / (double)lAudioSize * 100 * dAudioPart + dVideoPart * 100;

                    if( progressEventHandler != null )
                        progressEventHandler( m_iLastID, dProgress, m_iLastIndex );
                }

                if( bFinished )
                {
                    // A finished video part of a video-only download sends no 100, since the audio
                    // part still follows.
                    if( ( isAudio || !isVideoOnly ) && progressEventHandler != null ) // sending this event to form
                        progressEventHandler( m_iLastID, 100, m_iLastIndex );

                    state = ( state == State.DetectionSucceeded ) ? State.DownloadVideoSuccessful : State.DownloadAudioSucceeded;
                    return;
                }

                Thread.Sleep( 300 );
            }
        }

        
    }
}

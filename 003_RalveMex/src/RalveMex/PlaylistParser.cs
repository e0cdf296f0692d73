/*
 * Queues playlist URLs and parses them one at a time on a background thread, reporting each
 * outcome through a completion callback. AddTask appends an entry under a lock and calls Start,
 * which launches a worker only when none is alive. The worker takes entries from the front of the
 * list, passes them to dlhpr.parsePlaylist with two reusable text buffers, removes the job and
 * raises completedEventHandler. RemoveTask, Stop and RemoveAllTasks cancel the entry being parsed
 * through dlhpr.stopParsingPlaylist and share the queue lock with the worker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AlnoZa.Utils;
using System.Threading;
using System.Windows.Forms;

namespace RalveMex
{
    public class PlaylistParser
    {
        /// <summary>
        /// RunThread passes the converted URL buffer as the third argument and the converted info
        /// buffer as the fourth, so handlers receive them in that order.
        /// </summary>
        public delegate void OnCompletedEventHandler(uint taskID, int nErrCode, string sInfo, string sPlaylistUrls);

        private ILogWriter m_log;
        private Thread m_thread;
        /// <summary>
        /// Both capacities are passed to parsePlaylist next to their buffers as the buffer lengths.
        /// </summary>
        private static uint m_nUrlBufLen = 5000;
        private static uint m_nInfoBufLen = 84000000;
        private StringBuilder sbPlaylistUrls;
        private class PlaylistEntry
        {
            public uint TaskId;
            /// <summary>
            /// Assigned from a string and cast back to string at every use.
            /// </summary>
            public object Url;
            public int OriginalUrlType;
            public int SubType;
            public PlaylistEntry(uint id, string sUrl, int iOriginalUrlType, int iSubType)
            {
                TaskId = id;
                Url = sUrl;
                OriginalUrlType = iOriginalUrlType;
                SubType = iSubType;
            }
        }

        private StringBuilder sbInfo;

        /// <summary>
        /// Linear search of the pending list that returns the first match, or null when the id is
        /// absent; callers hold the queue lock.
        /// </summary>
        private PlaylistEntry GetTaskInfo(uint taskId)
        {
            PlaylistEntry taskInfo=null;
            foreach (PlaylistEntry t in m_queueCommands)
            {
                if (t.TaskId == taskId)
                {
                    taskInfo = t;
                    break;
                }
            }
            return taskInfo;
        }

        public void AddTask(uint taskId, string sUrl, int nOriginalUrlType, int nSubType)
        {
            lock (m_lockQueueCommands)
            {
                m_queueCommands.Add(new PlaylistEntry(taskId, sUrl, nOriginalUrlType, nSubType));
                Start();
            }
        }

        public void RemoveTask(uint taskId)
        {
            lock (m_lockQueueCommands)
            {
                if (m_taskToProcess != null && m_taskToProcess.TaskId == taskId)
                {
                    // The task being parsed is no longer in the list, so it must be cancelled here
                    // rather than removed.
                    dlhpr.stopParsingPlaylist((string)m_taskToProcess.Url);
                    m_taskToProcess = null;
                }
                // For an unknown id GetTaskInfo returns null, and List.Remove(null) just returns
                // false.
                m_queueCommands.Remove(GetTaskInfo(taskId));
                if (m_queueCommands.Count > 0)
                    Start();
            }
        }

        public void RemoveAllTasks()
        {
            lock (m_lockQueueCommands)
            {
                // Setting the stop flag makes the worker leave its loop before the next entry and
                // skip restarting.
                Stop();
                m_taskToProcess = null;
                m_queueCommands.Clear();
            }
        }

        private PlaylistEntry GetNewTask()
        {
            PlaylistEntry task = null;
            lock (m_lockQueueCommands)
            {
                if (m_queueCommands.Count > 0)
                {
                    // Entries are taken first-in, first-out.
                    task = m_queueCommands[0];
                    m_queueCommands.Remove(task);
                }
            }
            return task;
        }

        public PlaylistParser(ILogWriter log = null)
        {
            SetLogger(log);
            sbPlaylistUrls = new StringBuilder((int)m_nUrlBufLen);
            sbInfo = new StringBuilder((int)m_nInfoBufLen);
            m_queueCommands = new List<PlaylistEntry>();
        }

        public void SetLogger(ILogWriter log)
        {
            m_log = log;
        }
        public bool Start()
        {
            // Only one worker thread at a time.
            if (m_thread != null && m_thread.IsAlive)
                return false;

            // Buffers are recreated because RunThread sets them to null when it finishes.
            sbInfo = new StringBuilder((int)m_nInfoBufLen);
            sbPlaylistUrls = new StringBuilder((int)m_nUrlBufLen);
            m_thread = new Thread(RunThread);
            m_thread.Start();

            return true;
        }

        public bool StopImmediatly()
        {
            Stop();
            if (m_thread != null && m_thread.IsAlive)
                m_thread.Abort();

            return true;
        }

        private bool stopCurrentTask = false;

        public bool Stop()
        {
            stopCurrentTask = true;
            if (m_taskToProcess != null)
                dlhpr.stopParsingPlaylist((string)m_taskToProcess.Url);
            return true;
        }

        private void RunThread()
        {
            int nRetCode = 0;

            if (m_log != null)
                m_log.Debug(@"parsing ends, deleting job ...");
            // Cleared on each run, so an earlier Stop does not block the next one.
            stopCurrentTask = false;

            while (m_queueCommands.Count > 0)
            {
                PlaylistEntry task = GetNewTask();
                // Published so that Stop and RemoveTask can cancel this entry.
                m_taskToProcess = task;
                if (task == null)
                    break;
                if (stopCurrentTask)
                    break;

                // Resetting Length empties the buffers but keeps their capacity for the next
                // entry.
                sbInfo.Length = 0;
                sbPlaylistUrls.Length = 0;

                nRetCode = (int)dlhpr.parsePlaylist((string)task.Url,
                    task.OriginalUrlType, task.SubType,
                    sbPlaylistUrls, m_nUrlBufLen, sbInfo, m_nInfoBufLen);

                dlhpr.dlhpr_removeJob(task.TaskId);

                if (this.completedEventHandler != null)
                    completedEventHandler((uint)task.TaskId, nRetCode,
                        AlnoZa.Utils.Functions.Utf8ToUnicode(sbPlaylistUrls.ToString()).ToString(),
                        AlnoZa.Utils.Functions.Utf8ToUnicode(sbInfo.ToString()));
            }

            sbInfo.Length = 0;
            sbPlaylistUrls.Length = 0;
            // Shrinking capacity before dropping the references releases the large info buffer
            // between runs.
            sbInfo.Capacity = 1;
            sbPlaylistUrls.Capacity = 1;
            sbInfo = null;
            sbPlaylistUrls = null;
            GC.Collect();

            lock (m_lockQueueCommands)
            {
                // Cleared first because Start refuses while m_thread is alive, and this thread is
                // still running.
                if (m_thread == Thread.CurrentThread)
                    m_thread = null;
                // Picks up entries added after the loop's last check of the queue count.
                if (m_queueCommands.Count > 0 && !stopCurrentTask)
                    Start();
            }

            if (m_log != null)
                m_log.Debug(@"parsing cycle ended");
        }
        private List<PlaylistEntry> m_queueCommands;
        private object m_lockQueueCommands = new object();
        /// <summary>
        /// The entry currently being parsed, or null.
        /// </summary>
        private PlaylistEntry m_taskToProcess;

        /// <summary>
        /// Invoked on the worker thread once per parsed entry.
        /// </summary>
        public OnCompletedEventHandler completedEventHandler;
    }
}

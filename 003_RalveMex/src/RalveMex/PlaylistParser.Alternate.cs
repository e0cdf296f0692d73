/*
 * Runs a first-in, first-out queue of playlist tasks on one background thread. AddTask queues a
 * task under lockObj and starts the worker if none is alive. DoWork takes each task from the head
 * of the queue and passes two shared buffers to dlhpr.parsePlaylist. It then reports the result
 * code and both buffers, decoded from UTF-8, through completedEventHandler. When the queue
 * empties, the worker clears thParser and releases the buffers. Stop sets a flag that DoWork
 * checks before each task.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using AlnoZa.Utils;
using AlnoZa.AppFxApi;
using AlnoZa.VideoUtils;

namespace RalveMex
{
	public class PlaylistParser
	{
		ILogWriter logWriter;
		Thread thParser = null;
		/// <summary>
		/// These fields are static, so every instance shares the same buffers. Start replaces them,
		/// and the playlist buffer reserves 84,000,000 characters up front.
		/// </summary>
		static UInt32 dwBufferSize = 5000;
		static uint MAX_PLAYLIST_LENGTH = 84000000;
		static StringBuilder sb = new StringBuilder((int)dwBufferSize);
		static StringBuilder sbPlaylist = new StringBuilder((int)MAX_PLAYLIST_LENGTH);
		List<PlaylistTask> lstTasks;
		object lockObj;
		PlaylistTask currentTask;
		public delegate void OnCompletedEventHandler(uint taskID, int nErrCode, string sInfo, string sPlaylistUrls);
		public OnCompletedEventHandler completedEventHandler;

		/// <summary>
		/// Performs a linear search and returns the first match, or null. It is called while
		/// lockObj is held.
		/// </summary>
		PlaylistTask GetTask(uint nTaskID)
		{
			if(lstTasks != null)
			{
				if(lstTasks.Count > 0)
				{
					foreach(PlaylistTask t in lstTasks)
					{
						if(t.TaskId == nTaskID)
							return t;
					}
				}
			}
			return null;
		}

		public void AddTask(uint taskId, string sUrl, int nOriginalUrlType, int nSubType)
		{
			lock(lockObj)
			{
				lstTasks.Add(new PlaylistTask(taskId, sUrl, nOriginalUrlType, nSubType));
				// After Stop, the flag stays true until a worker thread starts again, so a task
				// added in that state is queued without starting a thread.
				if(!stopRequested)
				{
					Start();
				}
			}
		}

		public void RemoveTask(uint taskId)
		{
			lock(lockObj)
			{
				if(currentTask != null && currentTask.TaskId == taskId)
				{
					dlhpr.stopParsingPlaylist((string)currentTask.Url);
					currentTask = null;
				}
				// When no task matches, Remove receives null and changes nothing.
				lstTasks.Remove(GetTask(taskId));

				if(lstTasks.Count > 0)
				{
					Start();
				}
			}
		}

		public void RemoveAllTasks()
		{
			lock(lockObj)
			{
				Stop();
				while(lstTasks.Count > 0)
				{
					lstTasks.Clear();
				}
				currentTask = null;
			}
		}

		/// <summary>
		/// DoWork calls this while already holding lockObj; C# locks are re-entrant, so the nested
		/// lock does not block.
		/// </summary>
		PlaylistTask GetNextTask()
		{
			PlaylistTask task = null;
			lock(lockObj)
			{
				if (lstTasks.Count > 0)
				{
					task = lstTasks[0];
					lstTasks.Remove(task);
				}
			}
			return task;
		}

		public PlaylistParser()
		{
			lstTasks = new List<PlaylistTask>();
			lockObj = new object();
		}

        public bool Start()
        {
            // Only one worker thread may run at a time, so a second call returns false.
            if (thParser != null && thParser.IsAlive) return false;

            // The buffers are recreated here because a finishing worker sets them to null.
            sbPlaylist = new StringBuilder((int)MAX_PLAYLIST_LENGTH);

            sb = new StringBuilder((int)dwBufferSize);

            thParser = new Thread(DoWork);

            thParser.Start();

            return true;
        }

		private bool stopRequested = false;
		public bool StopImmediatly()
		{
			Stop();
			if((thParser != null) && (thParser.IsAlive))
			{
				thParser.Abort();
			}
			return true;
		}

		public bool Stop()
		{
			stopRequested = true;
			if(currentTask != null)
				dlhpr.stopParsingPlaylist((string)currentTask.Url);
			return true;
		}

		void DoWork()
		{
			int nResult;
			stopRequested = false;
			while(true)
			{
				PlaylistTask task;
				lock(lockObj)
				{
					currentTask = GetNextTask();
					task = currentTask;
					if(task == null)
					{
						// Clearing thParser inside the lock lets a concurrent AddTask start a
						// fresh thread right away.
						thParser = null;
						break;
					}
				}
				if(stopRequested)
					break;

				// Setting Length to 0 clears the text and keeps the capacity for the next task.
				sbPlaylist.Length = 0;
				sb.Length = 0;

				nResult = dlhpr.parsePlaylist((string)task.Url, task.OriginalUrlType, task.SubType, sb, dwBufferSize, sbPlaylist, MAX_PLAYLIST_LENGTH);
				dlhpr.dlhpr_removeJob(task.TaskId);

				if(completedEventHandler != null)
					completedEventHandler(task.TaskId, nResult, Functions.Utf8ToUnicode(sb.ToString()), Functions.Utf8ToUnicode(sbPlaylist.ToString()));
			}

			lock(lockObj)
			{
				// If another thread was started meanwhile, it already owns new buffers, so this
				// older worker must not shrink or null them.
				if((thParser == null || thParser == Thread.CurrentThread) && sbPlaylist != null)
				{
					sbPlaylist.Length = 0;
					sb.Length = 0;
					// Setting Capacity to 1 drops the large allocation so that GC.Collect can
					// reclaim it.
					sbPlaylist.Capacity = 1;
					sb.Capacity = 1;

					sbPlaylist = null;

					sb = null;
					thParser = null;
				}
			}
			GC.Collect();
		}

		class PlaylistTask
		{
			public uint TaskId;
			/// <summary>
			/// Url holds the string passed to the constructor and is cast back to string where it
			/// is used.
			/// </summary>
			public object Url;
			public int OriginalUrlType;
			public int SubType;
			public PlaylistTask(uint taskId, string sUrl, int nOriginalUrlType, int nSubType)
			{
				TaskId = taskId;
				Url = sUrl;
				OriginalUrlType = nOriginalUrlType;
				SubType = nSubType;
			}
		}
	}
}

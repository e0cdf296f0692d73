// Stands in for the vendor's native converter engine: the preset conversion queue (AlnoZa.VideoUtils.MediaConverter), the
// stream muxer (AlnoZa.VideoUtils.mmconv) and their encoder (AlnoZa.AVConverter). The work is handed on to Debian's ffmpeg
// (`apt-get install ffmpeg`); without it every conversion ends with the error FfmpegMissing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using AlnoZa.AVConverter;
using AlnoZa.Utils;

namespace AlnoZa.AVConverter
{
    /// <summary>Runs ffmpeg and reads its progress from what it prints.</summary>
    internal static class Ffmpeg
    {
        /// <summary>The code when ffmpeg can't be started (not installed).</summary>
        public const int FfmpegMissing = 2;
        static readonly Regex DurationPattern = new Regex(@"Duration: (\d+):(\d+):(\d+\.\d+)");
        static readonly Regex TimePattern = new Regex(@"time=(\d+):(\d+):(\d+\.\d+)");

        /// <summary>Returns ffmpeg's exit code (0 when done), FfmpegMissing, or -1 when cancelled.</summary>
        public static int Run(IEnumerable<string> args, Action<double> progress = null, Func<bool> cancelled = null, ProcessPriorityClass priority = ProcessPriorityClass.Normal)
        {
            var info = new ProcessStartInfo("ffmpeg", "-nostdin -y " + string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                CreateNoWindow = true,
            };
            Process process;
            try
            {
                process = Process.Start(info);
            }
            catch (Win32Exception)
            {
                return FfmpegMissing;
            }
            using (process)
            {
                try { process.PriorityClass = priority; } catch (Exception) { }
                double duration = 0;
                string line;
                while ((line = process.StandardError.ReadLine()) != null)
                {
                    if (cancelled != null && cancelled())
                    {
                        try { process.Kill(); } catch (Exception) { }
                        process.WaitForExit();
                        return -1;
                    }
                    Match m = DurationPattern.Match(line);
                    if (m.Success)
                        duration = Seconds(m);
                    m = TimePattern.Match(line);
                    if (m.Success && duration > 0 && progress != null)
                        progress(Math.Min(100, Seconds(m) / duration * 100));
                }
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>Keeps only the stream of that number in the file, in the file's own container; 0 when done.</summary>
        public static int TakeStream(string path, string stream)
        {
            string taken = path + ".stream";
            int result = Run(new[] { "-i", path, "-map", "0:" + stream, "-c", "copy", "-f", MuxerOf(path), taken });
            if (result == 0)
            {
                File.Delete(path);
                File.Move(taken, path);
            }
            return result;
        }

        /// <summary>ffmpeg's muxer for the file's own container, read from its content: MP4 where that is one of its names.</summary>
        public static string MuxerOf(string path)
        {
            string[] names = FormatNames(path);
            return names.Contains("mp4") ? "mp4" : names[0];
        }

        /// <summary>The names ffprobe gives the file's format ("mov,mp4,m4a,..."); one empty name when it can't read it.</summary>
        public static string[] FormatNames(string path)
        {
            var info = new ProcessStartInfo("ffprobe", "-v error -show_entries format=format_name -of default=nw=1:nk=1 \"" + path + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true,
            };
            try
            {
                using (Process process = Process.Start(info))
                {
                    string names = process.StandardOutput.ReadToEnd().Trim();
                    process.WaitForExit();
                    return names.Split(',');
                }
            }
            catch (Win32Exception)
            {
                return new[] { "" };
            }
        }

        static double Seconds(Match m)
        {
            return int.Parse(m.Groups[1].Value) * 3600 + int.Parse(m.Groups[2].Value) * 60 + double.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
        }
    }
}

namespace AlnoZa.VideoUtils
{
    /// <summary>Joins downloaded streams and re-wraps audio without re-encoding.</summary>
    public static class mmconv
    {
        /// <summary>Muxes a video-only and an audio-only file into one, in the video file's container; 0 when done.</summary>
        public static int uniteStreams(string videoPath, string audioPath, string outputPath)
        {
            return Ffmpeg.Run(new[] { "-i", videoPath, "-i", audioPath, "-map", "0:v", "-map", "1:a", "-c", "copy", "-f", Ffmpeg.MuxerOf(videoPath), outputPath });
        }

        /// <summary>Copies the audio stream of a file into the file's own container, read from its content; 0 when done.</summary>
        public static int audioConvRaw(string inputPath, string outputPath)
        {
            return Ffmpeg.Run(new[] { "-i", inputPath, "-vn", "-c:a", "copy", "-f", Ffmpeg.MuxerOf(inputPath), outputPath });
        }
    }

    /// <summary>
    /// The conversion queue: each task converts a downloaded file with the current preset, one at a time on a worker thread,
    /// and reports start, progress, a changed output name, completion or error by the task's id.
    /// </summary>
    public class MediaConverter
    {
        public delegate void OnProgressEventHandler(ulong id, double progress);
        public delegate void OnCompletedEventHandler(ulong id);
        public delegate void OnErrorEventHandler(ulong id, int errorCode);
        public delegate void OnConversionStartEventHandler(ulong id, object userData);
        public delegate void OnOutputNameChangedEventHandler(ulong id, string newFileName);

        /// <summary>0 normal, below it lower, above it higher priority of the encoder process.</summary>
        public static int convPriority;
        /// <summary>1 asks for GPU encoding; this machine has none, so encoding stays on the CPU.</summary>
        public static int acceleratorActivated;
        static readonly List<string> presetArgs = new List<string>();
        static readonly List<string> audioArgs = new List<string>();
        /// <summary>ffmpeg's output formats by the preset's container number.</summary>
        static readonly string[] ContainerFormats = { "mp4", "webm", "mp3" };

        public OnProgressEventHandler progressEventHandler;
        public OnCompletedEventHandler completedEventHandler;
        public OnErrorEventHandler errorEventHandler;
        public OnConversionStartEventHandler conversionStartEventHandler;
        public event OnOutputNameChangedEventHandler outputNameChanged;
        public bool overrideExistingFiles;

        readonly ILogWriter log;
        readonly List<Task> tasks = new List<Task>();
        Task current;
        Thread worker;
        static long lastId;

        class Task
        {
            public ulong Id;
            public string Input, Output;
            public object UserData;
            public bool KeepSourceAudio, Cancelled;
        }

        public MediaConverter(ILogWriter log)
        {
            this.log = log;
        }

        /// <summary>Audio options of the preset (values of 0 or less keep the source's).</summary>
        public static void setAudioPreset(int format, int bitrate, int sampleRate, int channels)
        {
            lock (presetArgs)
            {
                audioArgs.Clear();
                if (bitrate > 0) audioArgs.AddRange(new[] { "-b:a", bitrate + "k" });
                if (sampleRate > 0) audioArgs.AddRange(new[] { "-ar", sampleRate.ToString() });
                if (channels > 0) audioArgs.AddRange(new[] { "-ac", channels.ToString() });
            }
        }

        /// <summary>
        /// Video options of the preset (values of 0 or less keep the source's). The container (0 MP4, 1 WebM, 2 MP3) names
        /// the output format, whatever the output file is called; codec 0 leaves the picture out.
        /// </summary>
        public static void setVideoPreset(int codec, int container, double frameRate, int bitrate, int width, int height, bool keepAspect)
        {
            lock (presetArgs)
            {
                presetArgs.Clear();
                if (container >= 0 && container < ContainerFormats.Length)
                    presetArgs.AddRange(new[] { "-f", ContainerFormats[container] });
                if (codec == 0)
                    presetArgs.Add("-vn");
                if (width > 0 && height > 0)
                    presetArgs.AddRange(new[] { "-vf", keepAspect ? string.Format("scale={0}:{1}:force_original_aspect_ratio=decrease", width, height) : string.Format("scale={0}:{1}", width, height) });
                if (bitrate > 0) presetArgs.AddRange(new[] { "-b:v", bitrate + "k" });
                if (frameRate > 0) presetArgs.AddRange(new[] { "-r", frameRate.ToString(CultureInfo.InvariantCulture) });
            }
        }

        /// <summary>Queues a conversion; it starts at once when startNow, else at the next start().</summary>
        public void addTask(string inputPath, string outputPath, object userData, bool keepSourceAudio, bool startNow)
        {
            lock (tasks)
                tasks.Add(new Task { Id = (ulong)Interlocked.Increment(ref lastId), Input = inputPath, Output = outputPath, UserData = userData, KeepSourceAudio = keepSourceAudio });
            if (startNow)
                start();
        }

        public void AddTask(string inputPath, string outputPath, object userData, bool startNow)
        {
            addTask(inputPath, outputPath, userData, false, startNow);
        }

        public bool isQueuedTasks()
        {
            lock (tasks)
                return tasks.Count > 0;
        }

        public bool isFinished
        {
            get { lock (tasks) return tasks.Count == 0 && current == null; }
        }

        /// <summary>Drops the task of this user data, stopping it if it runs.</summary>
        public void removeTask(object userData)
        {
            lock (tasks)
            {
                tasks.RemoveAll(t => t.UserData == userData);
                if (current != null && current.UserData == userData)
                    current.Cancelled = true;
            }
        }

        public void RemoveTask(object userData)
        {
            removeTask(userData);
        }

        public void removeTasks(IEnumerable<object> userData)
        {
            foreach (object o in userData)
                removeTask(o);
        }

        public void RemoveAllTasks()
        {
            removeAllTasks();
        }

        public void removeAllTasks()
        {
            lock (tasks)
            {
                tasks.Clear();
                if (current != null)
                    current.Cancelled = true;
            }
        }

        /// <summary>Starts the worker if it isn't running; it ends when the queue is empty.</summary>
        public void start()
        {
            lock (tasks)
            {
                if (worker != null && worker.IsAlive)
                    return;
                worker = new Thread(Work) { IsBackground = true };
                worker.Start();
            }
        }

        void Work()
        {
            while (true)
            {
                Task task;
                lock (tasks)
                {
                    if (tasks.Count == 0)
                    {
                        current = null;
                        return;
                    }
                    task = current = tasks[0];
                    tasks.RemoveAt(0);
                }
                Convert(task);
            }
        }

        void Convert(Task task)
        {
            if (conversionStartEventHandler != null)
                conversionStartEventHandler(task.Id, task.UserData);
            if (!overrideExistingFiles && File.Exists(task.Output))
            {
                task.Output = FreeName(task.Output);
                if (outputNameChanged != null)
                    outputNameChanged(task.Id, task.Output);
            }
            var args = new List<string> { "-i", task.Input };
            lock (presetArgs)
            {
                args.AddRange(presetArgs);
                args.AddRange(task.KeepSourceAudio ? new[] { "-c:a", "copy" } : audioArgs.ToArray());
            }
            args.Add(task.Output);
            ProcessPriorityClass priority = convPriority < 0 ? ProcessPriorityClass.BelowNormal : convPriority > 0 ? ProcessPriorityClass.AboveNormal : ProcessPriorityClass.Normal;
            int result = Ffmpeg.Run(args, p => { if (progressEventHandler != null) progressEventHandler(task.Id, p); }, () => task.Cancelled, priority);
            if (task.Cancelled)
                return;
            if (result == 0)
            {
                if (completedEventHandler != null)
                    completedEventHandler(task.Id);
                return;
            }
            if (log != null)
                log.Error("MediaConverter: converting " + task.Input + " failed with " + result);
            if (errorEventHandler != null)
                errorEventHandler(task.Id, result);
        }

        static string FreeName(string path)
        {
            string dir = Path.GetDirectoryName(path), name = Path.GetFileNameWithoutExtension(path), ext = Path.GetExtension(path);
            for (int i = 1; ; i++)
            {
                string candidate = Path.Combine(dir, name + " (" + i + ")" + ext);
                if (!File.Exists(candidate))
                    return candidate;
            }
        }
    }
}

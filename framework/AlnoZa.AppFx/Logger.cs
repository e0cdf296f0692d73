using System;
using System.IO;
using AlnoZa.Utils;

namespace AlnoZa.AppFx
{
    /// <summary>
    /// The programs' log: one file in the temporary folder named after the program, lines up to the level set.
    /// </summary>
    public class Logger : ILogWriter
    {
        public enum LogLevel
        {
            None,
            Error,
            Warning,
            Info,
            Debug,
            Trace,
        }

        /// <summary>The most detailed level written, for every logger: the suite's logging setting (LogLevel under its Logger key), Info when unset.</summary>
        public static LogLevel Level = (LogLevel)Regedit.ReadInt(false, Programs.DVS_REG_ROOT + AppFxApi.Defs.PN.Logger, AppFxApi.Defs.PN.LogLevel.ToString(), (int)LogLevel.Info);
        /// <summary>The file every logger appends to.</summary>
        public static string FilePath = Path.Combine(Path.GetTempPath(), AppDomain.CurrentDomain.FriendlyName + ".log");
        private static readonly object fileLock = new object();

        private readonly string name;

        private Logger(string name)
        {
            this.name = name;
        }

        public static ILogWriter GetLogger(string name)
        {
            return new Logger(name);
        }

        public bool IsErrorEnabled { get { return Level >= LogLevel.Error; } }
        public bool IsWarningEnabled { get { return Level >= LogLevel.Warning; } }
        public bool IsInfoEnabled { get { return Level >= LogLevel.Info; } }
        public bool IsDebugEnabled { get { return Level >= LogLevel.Debug; } }
        public bool IsTraceEnabled { get { return Level >= LogLevel.Trace; } }

        public void Error(string message) { Write(LogLevel.Error, message); }
        public void Warning(string message) { Write(LogLevel.Warning, message); }
        public void Info(string message) { Write(LogLevel.Info, message); }
        public void Debug(string message) { Write(LogLevel.Debug, message); }
        public void Trace(string message) { Write(LogLevel.Trace, message); }

        private void Write(LogLevel level, string message)
        {
            if (level > Level)
                return;
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " [" + name + "] " + message + Environment.NewLine;
            lock (fileLock)
            {
                try
                {
                    File.AppendAllText(FilePath, line);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}

namespace AlnoZa.Utils
{
    /// <summary>
    /// A log the programs write to; each level tells whether it is switched on before a message is built.
    /// </summary>
    public interface ILogWriter
    {
        bool IsDebugEnabled { get; }
        bool IsErrorEnabled { get; }
        bool IsWarningEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsTraceEnabled { get; }

        void Debug(string message);
        void Error(string message);
        void Warning(string message);
        void Info(string message);
        void Trace(string message);
    }

    public static class LogWriterExtensions
    {
        /// <summary>Debug for a message handed over as object.</summary>
        public static void Debug(this ILogWriter log, object message)
        {
            log.Debug(System.Convert.ToString(message));
        }
    }
}

namespace AlnoZa.Utils
{
    /// <summary>
    /// A log the programs write to; each level tells whether it is switched on before a message is built.
    /// </summary>
    public interface ILogWriter
    {
        bool IsDebugEnabled { get; }
        bool IsErrorEnabled { get; }

        void Debug(string message);
        void Error(string message);
    }
}

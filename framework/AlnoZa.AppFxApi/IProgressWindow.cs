using System.Drawing;

namespace AlnoZa.AppFxApi
{
    /// <summary>
    /// The progress window a background job reports to: two progress bars and a list of coloured lines telling what is done.
    /// </summary>
    public interface IProgressWindow
    {
        /// <summary>True once the window is shown and takes progress.</summary>
        bool Ready { get; }
        ProgressDisplayMode DisplayMode { get; set; }

        /// <summary>Progress of the current item, in percent.</summary>
        void SetProgress(double percent);
        /// <summary>Progress of the whole job, in percent.</summary>
        void SetTotalProgress(double percent);
        void AddProcessString(string text);
        /// <summary>Adds a line, or puts it in place of the last one.</summary>
        void AddProcessString(ProcessingString line, bool replaceLast);
        void RemoveLastProcessString();
        Color GetColor(ProgressColorKind kind);
        /// <summary>Hides the window and empties its lines and bars.</summary>
        void HideAndClear();
    }

    public enum ProgressColorKind
    {
        Title,
        Success,
        Error,
    }

    public enum ProgressDisplayMode
    {
        Progress,
        /// <summary>The job has ended: the bars are full and the window can be closed.</summary>
        Finished,
    }
}

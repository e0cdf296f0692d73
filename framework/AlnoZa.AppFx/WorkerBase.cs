using System;
using System.ComponentModel;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;

namespace AlnoZa.AppFx
{
    /// <summary>
    /// The base of the background jobs. The derived class's InitializeComponent creates its BackgroundWorker and wires it to
    /// OnDoWork and OnRunWorkerCompleted; the job itself overrides bgw_DoWork.
    /// </summary>
    public class WorkerBase : Component
    {
        /// <summary>The progress window the job reports to; the host sets it.</summary>
        public IProgressWindow iprogress;
        protected volatile bool cancelled;

        protected ILogWriter Log { get; set; }

        /// <summary>Raised when the background work has ended, whether it succeeded, failed or was cancelled.</summary>
        public event EventHandler<RunWorkerCompletedEventArgs> Complete;

        /// <summary>The job, run on the background thread; sender is this worker.</summary>
        protected virtual void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        protected void OnDoWork(object sender, DoWorkEventArgs e)
        {
            bgw_DoWork(this, e);
        }

        protected void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Complete?.Invoke(this, e);
        }

        public virtual void Cancel()
        {
            cancelled = true;
        }
    }
}

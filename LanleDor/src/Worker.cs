using System;
using System.Threading;
using LanleDor.Diagnostics;

namespace LanleDor
{
    /// <summary>
    /// Runs <see cref="OnRun"/> over and over on a thread of its own until stopped. A pause lasts
    /// until <see cref="Resume"/> is called or an item is added to the <see cref="DataStore"/>.
    /// </summary>
    /// <typeparam name="T">The type of the items that the worker processes.</typeparam>
    public abstract class Worker<T> where T : class
    {
        private readonly ManualResetEventSlim runSignal = new ManualResetEventSlim(true);
        private Thread thread;

        protected Worker()
        {
            this.DataStore = new WorkerDataStore<T>(this);
            this.State = WorkerState.NotStarted;
        }

        /// <summary>
        /// Gets the queue of items waiting to be processed.
        /// </summary>
        public WorkerDataStore<T> DataStore { get; private set; }

        /// <summary>
        /// Gets the object that subclasses lock on while they process an item.
        /// </summary>
        public object Synchronizer { get; } = new object();

        public WorkerState State { get; private set; }

        /// <summary>
        /// Starts the worker thread.
        /// </summary>
        public virtual void Start()
        {
            this.State = WorkerState.Running;
            this.runSignal.Set();
            this.thread = new Thread(this.Run) { IsBackground = true, Name = this.GetType().Name };
            this.thread.Start();
        }

        /// <summary>
        /// Stops the worker; the item being processed is finished first.
        /// </summary>
        public virtual void Stop()
        {
            lock (this.runSignal)
            {
                this.State = WorkerState.Stopped;
                this.runSignal.Set();
            }
        }

        /// <summary>
        /// Pauses the worker until it is resumed.
        /// </summary>
        public void Pause()
        {
            lock (this.runSignal)
            {
                if (this.State == WorkerState.Running && this.DataStore.IsEmpty)
                {
                    this.State = WorkerState.Paused;
                    this.runSignal.Reset();
                }
            }
        }

        /// <summary>
        /// Resumes a paused worker.
        /// </summary>
        public void Resume()
        {
            lock (this.runSignal)
            {
                if (this.State == WorkerState.Paused)
                {
                    this.State = WorkerState.Running;
                    this.runSignal.Set();
                }
            }
        }

        /// <summary>
        /// Processes one step of the work. An exception from a step is reported and the worker goes
        /// on with its next step; once the worker is stopped, it ends the worker quietly.
        /// </summary>
        protected abstract void OnRun();

        private void Run()
        {
            while (this.State != WorkerState.Stopped)
            {
                this.runSignal.Wait();
                if (this.State != WorkerState.Running)
                    continue;
                try
                {
                    this.OnRun();
                }
                catch (Exception ex)
                {
                    if (this.State != WorkerState.Stopped)
                        ErrorReporting.Report(ex);
                }
            }
        }
    }
}

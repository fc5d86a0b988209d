using System.Collections.Concurrent;

namespace LanleDor
{
    /// <summary>
    /// The queue of a <see cref="Worker{T}"/>: adding an item resumes the paused worker.
    /// </summary>
    public sealed class WorkerDataStore<T> where T : class
    {
        private readonly ConcurrentQueue<T> items = new ConcurrentQueue<T>();
        private readonly Worker<T> worker;

        internal WorkerDataStore(Worker<T> worker)
        {
            this.worker = worker;
        }

        public bool IsEmpty
        {
            get { return this.items.IsEmpty; }
        }

        public void Add(T item)
        {
            this.items.Enqueue(item);
            this.worker.Resume();
        }

        /// <summary>
        /// Takes the oldest item, or null when there is none.
        /// </summary>
        public T Next()
        {
            T item;
            return this.items.TryDequeue(out item) ? item : null;
        }
    }
}

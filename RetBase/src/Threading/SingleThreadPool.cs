/*
 * Runs queued actions one at a time on one background thread started by the constructor.
 * QueueUserTask adds a task, its callback and a new handle under a lock on _queue and wakes the
 * worker. Run takes them in order, runs the action, hands the outcome to the callback and raises
 * PoolQueryEmptyEvent when nothing is left. Dispose lets queued tasks finish before the loop
 * returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace RetBase.Threading
{
    /// <summary>
    /// Очередь задач, выполняемых по одной в собственном фоновом потоке
    /// </summary>
    public class SingleThreadPool
    {
        private readonly Queue<KeyValuePair<UserTask, Action<TaskStatus>>> _queue = new Queue<KeyValuePair<UserTask, Action<TaskStatus>>>();
        /// <summary>
        /// Kept in step with _queue: both are enqueued and dequeued together under the same lock,
        /// so the nth handle belongs to the nth task.
        /// </summary>
        private readonly Queue<ClientHandle> _handles = new Queue<ClientHandle>();
        private readonly Thread _thread;
        /// <summary>
        /// True from dequeue until the callback has run, so IsEmpty stays false while a task is in
        /// progress.
        /// </summary>
        private bool _isBusy;
        private bool _disposed;

        /// <summary>
        /// Очередь опустела (после выполнения последней задачи)
        /// </summary>
        public event EventHandler<CancelEventArgs> PoolQueryEmptyEvent;

        public SingleThreadPool()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = GetType().Name };
            _thread.Start();
        }

        /// <summary>
        /// Вызов из потока пула
        /// </summary>
        public bool IsTaskThread
        {
            get { return Thread.CurrentThread == _thread; }
        }

        /// <summary>
        /// Нет ни ожидающих, ни выполняемой задачи
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                lock (_queue)
                    return _queue.Count == 0 && !_isBusy;
            }
        }

        /// <summary>
        /// Ставит задачу в очередь; callback вызывается в потоке пула после её выполнения
        /// </summary>
        public ClientHandle QueueUserTask(UserTask task, Action<TaskStatus> callback)
        {
            ClientHandle handle = new ClientHandle();
            lock (_queue)
            {
                _queue.Enqueue(new KeyValuePair<UserTask, Action<TaskStatus>>(task, callback));
                _handles.Enqueue(handle);
                // Wakes the worker if it is waiting on an empty queue.
                Monitor.Pulse(_queue);
            }
            return handle;
        }

        /// <summary>
        /// Останавливает поток пула после уже поставленных задач
        /// </summary>
        public void Dispose()
        {
            lock (_queue)
            {
                _disposed = true;
                Monitor.PulseAll(_queue);
            }
        }

        private void Run()
        {
            while (true)
            {
                KeyValuePair<UserTask, Action<TaskStatus>> item;
                ClientHandle handle;
                lock (_queue)
                {
                    // The loop rechecks after each wakeup, because the PulseAll from Dispose
                    // arrives with nothing queued; the worker returns only once the queue is
                    // drained.
                    while (_queue.Count == 0)
                    {
                        if (_disposed)
                            return;
                        Monitor.Wait(_queue);
                    }
                    item = _queue.Dequeue();
                    handle = _handles.Dequeue();
                    _isBusy = true;
                }

                TaskStatus status = new TaskStatus { clientHandle = handle };
                // An exception from the action is stored in status instead of ending the worker
                // thread.
                try
                {
                    if (item.Key != null && item.Key.Action != null)
                        item.Key.Action();
                }
                catch (Exception ex)
                {
                    status.InnerException = ex;
                }
                // Callback exceptions are logged and swallowed, so later tasks still run.
                try
                {
                    if (item.Value != null)
                        item.Value(status);
                }
                catch (Exception ex)
                {
                    Log.Logging.LogWriteException(ex);
                }

                bool empty;
                lock (_queue)
                {
                    _isBusy = false;
                    empty = _queue.Count == 0;
                }
                // Raised outside the lock, so a handler can queue new tasks; Cancel on the
                // arguments is never read.
                if (empty)
                {
                    EventHandler<CancelEventArgs> handler = PoolQueryEmptyEvent;
                    if (handler != null)
                        handler(this, new CancelEventArgs());
                }
            }
        }
    }
}

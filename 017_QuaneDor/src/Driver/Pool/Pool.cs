using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections.Concurrent;

namespace QuaneDor.Driver.Pool
{
    /// <summary>
    /// Абстрактный класс пула
    /// </summary>
    public abstract class Pool<T>
    {
        /// <summary>
        /// One semaphore per pool instance, so pushes are serialized
        /// within this pool.
        /// </summary>
        readonly Semaphore _pool = new Semaphore(1,1);

        readonly ConcurrentQueue<PoolSlot<T>> _storage;
        readonly int _maxCapacity;
        private int _currentCount = 0;
        private object _lock = new object();  

        protected Pool(int maxCapacity)
        {
            if (maxCapacity < 1)
                throw new ArgumentOutOfRangeException("maxCapacity", "Max capacity must be greater than 0");

            _storage = new ConcurrentQueue<PoolSlot<T>>();
            _maxCapacity = maxCapacity;
        }

        /// <summary>
        /// Счетчик fifo
        /// </summary>
        public int CurrentCount
        {
            get
            {
                return _currentCount;
            }
        }

        /// <summary>
        /// Максимлаьный размер пула
        /// </summary>
        public int SizePool
        {
            get
            {
                return _maxCapacity;
            }
        }

        /// <summary>
        /// Получить слот
        /// </summary>
        /// <param name="waitSlot">Ожидать слот, если все слоты свободны</param>
        public PoolSlot<T> TakeSlot(bool waitSlot = false)
        {
            PoolSlot<T> slot;

            // if there some free objects in the pool
            if (TryPop(out slot))
            {
                return slot;
            }
            if (waitSlot)
            {
                return WaitPop();
            }
            return null;

            
        }

        /// <summary>
        /// Добавит слот
        /// </summary>
        public void PushSlot(T obj)
        {
            PoolSlot<T> slot = new PoolSlot<T>(obj, this);
            // With a full pool WaitPush spins while holding the semaphore, so other pushers block
            // until a slot is taken.
            _pool.WaitOne();

            if (TryPush(slot) == false)
            {
                WaitPush(slot);
            }

            _pool.Release();
        }

        /// <summary>
        /// Добавит слоты
        /// </summary>
        public void PushSlot(IEnumerable<T> objects)
        {
            _pool.WaitOne();
            foreach (T obj in objects)
            {
                
                PoolSlot<T> slot = new PoolSlot<T>(obj, this);
                
                if (TryPush(slot) == false)
                {
                    WaitPush(slot);
                }

            }
            _pool.Release();
        }


        /// <summary>
        /// Освободить слот
        /// </summary>
        public void Release(PoolSlot<T> slot)
        {
            if (slot == null)
                throw new ArgumentNullException("slot");
            // GetStatus reports true while the slot sits in the queue.
            if (slot.GetStatus(this))  // it's already free - no need to push it back again
                throw new InvalidOperationException("Specified object is already in the pool");

            // Returns the passed slot to the queue, waiting for room if needed.
            WaitPush(slot);
        }

        /// <summary>
        /// Ждать установки слота
        /// </summary>
        protected PoolSlot<T> WaitPop()
        {
            PoolSlot<T> slot;
            while (!TryPop(out slot))
            {
                Wait();
            }
            return slot;
        }

        /// <summary>
        /// Ждать, когда можно будет добавить слот
        /// </summary>
        protected void WaitPush(PoolSlot<T> slot)
        {
            while (!TryPush(slot))
            {
                Wait();
            }
        }

        /// <summary>
        /// Ждать, пока не освободится число потоков
        /// </summary>
        protected void Wait()
        {
            // Yields first and sleeps 100 ms only if no other thread was ready to run.
            if (!Thread.Yield())
                Thread.Sleep(100);
        }

        // Adds S to the storage if possible
        private bool TryPush(PoolSlot<T> slot)
        {
            bool success = false;
            lock (_lock)
            {
                // The capacity check and the enqueue happen under one lock, so the count never
                // exceeds _maxCapacity.
                if ((_maxCapacity - _currentCount) > 0)
                {
                    slot.SetStatus(true);
                    _storage.Enqueue(slot);
                    Interlocked.Increment(ref _currentCount);
                    success = true;
                }
            }
            return success;
        }

        // Pops S from the storage if possible
        private bool TryPop(out PoolSlot<T> slot)
        {
            lock (_lock)
            {
                if (_storage.TryDequeue(out slot))
                {
                    Interlocked.Decrement(ref _currentCount);
                    slot.SetStatus(false);
                    return true;
                }
            }
            slot = null;
            return false;
        }

        /// <summary>
        /// Очистка
        /// </summary>
        public void Clear()
        {
            PoolSlot<T> slot;
            lock (_lock)
            {
                // Capacity is restored by the count decrement; slot statuses are not reset.
                while (!_storage.IsEmpty)
                {
                    _storage.TryDequeue(out slot);
                    Interlocked.Decrement(ref _currentCount);
                }
            }
        }
    }
}

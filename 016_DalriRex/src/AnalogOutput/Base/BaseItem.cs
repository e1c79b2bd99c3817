/*
 * Base class for analog items that keeps the number of decimal digits shown for frequency, phase
 * and magnitude. It derives those counts from the step of each channel's selected range and raises
 * a change notification whenever one changes. Derived items can also run work on a calculation
 * pool shared by all items and wait for it. A task is queued, its completion callback and the
 * submitting thread reconcile the task's handle through two lists, and a caller outside the pool
 * then waits for the pool to drain. The pool is disposed when the application exits.
 */
using RetBase.Log;
using RetBase.NotifyPropertyChanged;
using RetBase.Sequencer;
using RetBase.Threading;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using QuaneDor.Info.Base;
using QuaneDor.Info.Model;
using QuaneDor.Info.ViewModel;
using DalriRex.Base.AnalogChanel;

namespace DalriRex.AnalogOutput.Base
{
    public class BaseItem : PropertyChangedBase, IDisposable
    {
        #region Protected data/fields

        /// <summary>
        /// Each count starts at three digits and keeps that value until SetFixedPonts or a setter
        /// changes it.
        /// </summary>
        private int _fixedPountForFreq = 3;

        private int _fixedPountForPhase = 3;

        private int _fixedPountForMagnitude = 3;

        /// <summary>
        /// Постоянная поправка для сдвига угла на 30 градусов
        /// </summary>
        protected const double Correct_AB_Phase = 30.0 * Math.PI / 180;

        /// <summary>
        /// Постоянная поправка для сдвига угла на -90 градусов
        /// </summary>
        protected const double Correct_BC_Phase = -90.0 * Math.PI / 180;

        /// <summary>
        /// Постоянная поправка для сдвига угла на 150 градусов
        /// </summary>
        protected const double Correct_CA_Phase = 150.0 * Math.PI / 180;

        /// <summary>
        /// Both lists are guarded by a lock on _clientHandleQueue. Whichever of the completion
        /// callback and the submitter runs second removes the handle the other side added. If the
        /// task finishes first, its handle waits in _complited for the submitter; otherwise it
        /// waits in _clientHandleQueue for the callback. After both have run, the handle is in
        /// neither list.
        /// </summary>
        public List<ClientHandle> _clientHandleQueue = new List<ClientHandle>();
        public List<ClientHandle> _complited = new List<ClientHandle>();

        /// <summary>
        /// One pool instance shared by every item.
        /// </summary>
        internal static CalculateSingleThreadPool thread_pool = CalculateSingleThreadPool.Instance;

        /// <summary>
        /// Queues the task with 5000 passed as the wait limit. A false result is logged, not
        /// thrown, and so is any exception raised inside the task.
        /// </summary>
        protected void WaitQueueUserTask(UserTask task)
        {
            if (thread_pool == null) return;
            ClientHandle clientHandle;
            bool res = thread_pool.WaiteQueueUserTask(task, (ts) =>
                   {
                       lock (_clientHandleQueue)
                       {
                           if (!_clientHandleQueue.Remove(ts.clientHandle))
                               _complited.Add(ts.clientHandle);
                       }
                       if(ts.InnerException != null)
                           Logging.LogWriteException<BaseItem>(ts.InnerException);
                   }, 5000, out clientHandle);
            if (clientHandle != null)
                lock (_clientHandleQueue)
                {
                    if (!_complited.Remove(clientHandle))
                        _clientHandleQueue.Add(clientHandle);
                }
            if (!res)
                Logging.LogWriteException<BaseItem>(new Exception("Не дождались завершения расчета потока!"));
            // When called from outside the pool while tasks remain, the caller waits on
            // PoolQueryEmptyEvent. The counter starts at 10 and is pre-decremented, so the loop
            // makes at most nine passes. Each pass sleeps briefly and then waits on the event with
            // no time limit.
            if (!thread_pool.IsTaskThread && !thread_pool.IsEmpty)
            {
                System.Threading.AutoResetEvent complite = new System.Threading.AutoResetEvent(false);
                EventHandler<System.ComponentModel.CancelEventArgs> handler = (s, e) =>
                   {
                       complite.Set();
                   };
                thread_pool.PoolQueryEmptyEvent += handler;
                int count = 10;
                while (!thread_pool.IsEmpty && --count > 0)
                {
                    System.Threading.Thread.Yield();
                    System.Threading.Thread.Sleep(10);
                    complite.WaitOne();
                }
                // The handler is removed once the wait ends, whether or not the pool drained.
                lock (thread_pool)
                {
                    thread_pool.PoolQueryEmptyEvent -= handler;
                }
            }
        }

        protected bool IsTaskThread
        {
            get
            {
                return thread_pool.IsTaskThread;
            }
        }

        /// <summary>
        /// Runs once, when the class is first used, and subscribes so that the shared pool is
        /// disposed at application exit.
        /// </summary>
        static BaseItem()
        {
            System.Windows.Application.Current.Exit += (sender, e) =>
                {
                    thread_pool.Dispose();
                };
        }

        /// <summary>
        /// Определяет количество десятичных знаков для диапазона аналоговых данных. 
        /// </summary>
        internal static int GetFixedPont(AnalogRangeBase rangeBase, bool isPhase = false)
        {
            if(rangeBase == null)
                return 3;
            int fixedPoint = 0;
            double delta = isPhase ? rangeBase.StepValue * 180 / Math.PI : rangeBase.StepValue;
            while(Math.Pow(10,-fixedPoint) > delta)
            {
                fixedPoint++;
            }
            return fixedPoint;
        }

        /// <summary>
        /// Reads a public instance property by name through reflection. A null source or a missing
        /// property gives null.
        /// </summary>
        internal static object GetPropValue(object src, string propName)
        {
            if (src == null) return null;
            PropertyInfo prop = src.GetType().GetProperty(propName);
            if (prop == null) return null;
            return prop.GetValue(src, null);
        }

        /// <summary>
        /// Определяет параметры округления для коллекции каналов.
        /// </summary>
        protected void SetFixedPonts(IEnumerable<IAnalogChanel> chanels)
        {
            if (chanels == null) return;
            AnalogInfo analogInfo;
            foreach (var chanel in chanels)
            {
                if(chanel == null) continue;
                analogInfo = (AnalogInfo)GetPropValue(chanel, "AnalogInfo");
                if (analogInfo != null && analogInfo.Count > 0)
                {
                    int? freq = null;
                    int? phase = null;
                    int? mag = null;
                    foreach (IAnalogInfo info in analogInfo.Where(x => (x.SelectedRange != null)))
                    {
                        freq = freq.HasValue ? Math.Min(freq.Value, GetFixedPont(info.SelectedRange.Freq, false)) : GetFixedPont(info.SelectedRange.Freq, false);
                        phase = phase.HasValue ? Math.Min(phase.Value, GetFixedPont(info.SelectedRange.Phase, true)) : GetFixedPont(info.SelectedRange.Phase, true);
                        mag = mag.HasValue ? Math.Min(mag.Value, GetFixedPont(info.SelectedRange.Magnitude, false)) : GetFixedPont(info.SelectedRange.Magnitude, false);
                    }
                    // A channel whose ranges all lack a SelectedRange leaves the current counts
                    // unchanged.
                    if (freq.HasValue)
                        FixedPointForFreq = freq.Value;
                    if (phase.HasValue)
                        FixedPointForPhase = phase.Value;
                    if (mag.HasValue)
                        FixedPointForMagnitude = mag.Value;
                }
            }
        }

        /// <summary>
        /// Количество знаков для частоты
        /// </summary>
        public int FixedPointForFreq
        {
            get { return _fixedPountForFreq; }
            set
            {
                // The notification is raised only when the value actually changes; the same holds
                // for the phase and magnitude setters.
                if (_fixedPountForFreq != value)
                {
                    _fixedPountForFreq = value;
                    RaisePropertyChanged(nameof(FixedPointForFreq));
                }
            }
        }

        /// <summary>
        /// Количество знаков для фазы
        /// </summary>
        public int FixedPointForPhase
        {
            get { return _fixedPountForPhase; }
            set
            {
                if (_fixedPountForPhase != value)
                {
                    _fixedPountForPhase = value;
                    RaisePropertyChanged(nameof(FixedPointForPhase));
                }
            }
        }

        /// <summary>
        /// Количество знаков для величины
        /// </summary>
        public int FixedPointForMagnitude
        {
            get { return _fixedPountForMagnitude; }
            set
            {
                if (_fixedPountForMagnitude != value)
                {
                    _fixedPountForMagnitude = value;
                    RaisePropertyChanged(nameof(FixedPointForMagnitude));
                }
            }
        }

        #endregion

        /// <summary>
        /// Set only after Dispose(true) returns, so the first call runs the cleanup. A later
        /// Dispose call reaches Dispose(bool) with this flag already set, and the base version
        /// returns at once.
        /// </summary>
        private bool disposed;

        public void Dispose()
        {
            // Do cleanup.
            Dispose(true);
            // Prevent finalization code for this object
            // from executing a second time.
            disposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;
        }

    }
}

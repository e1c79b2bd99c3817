/*
 * Runs a subclass's Run method on its own thread and lets other threads stop, suspend or resume
 * it. Each control method stores a command in _signal under lock(this) and sets _signalEvent. It
 * then waits briefly for the worker to confirm through _suspendedEvent, _runingEvent or
 * _stopedEvent. If no confirmation arrives, it falls back to Thread.Suspend, Resume or Abort. The
 * worker receives commands only while inside WaitSignal. Suspend, Resume and StopProcess return at
 * once unless the IsRunning or IsSuspended flags show an active run.
 */
using System;
using System.Linq;
using System.Threading;
using QuaneDor.Info;
namespace QuaneDor.Threading
{
    public abstract class RetomThread : IDisposable
    {
        private AutoResetEvent _stopedEvent = new AutoResetEvent(false);
        private AutoResetEvent _suspendedEvent = new AutoResetEvent(false);
        private AutoResetEvent _runingEvent = new AutoResetEvent(false);
        private AutoResetEvent _signalEvent = new AutoResetEvent(false);
        private Thread _runningThread = null;
        private Info.Info _retom_info;
        /// <summary>
        /// Holds the latest pending command. Controllers write it and WaitSignal reads and clears
        /// it, both under lock(this), so a second command set before the worker reads it replaces
        /// the first.
        /// </summary>
        protected SignalEnum _signal;
        private Action<RetomThread> _retomCommand;
        private Action<RetomThread> _compliteAction;
        protected RetomThread()
        {
            _retom_info = Info.Info.GetInfo();
        }
        protected enum SignalEnum
        {
            None = 0,
            TimeOut = 1,
            Stop = 2,
            Suspend = 3,
            Resume = 4,
            RetomExecuted = 5
        }
        public abstract void Run();
        protected virtual Action<RetomThread> StopCommand { get; set; }
        public Boolean IsRunning { get; set; }
        public Boolean IsSuspended { get; set; }
        public virtual Boolean BeginRun()
        {
            return BeginRun(null, null);
        }
        public virtual Boolean BeginRun(Action<RetomThread> RetomCommand)
        {
            return BeginRun(RetomCommand, null);
        }
        /// <summary>
        /// Returns false while IsRunning. A leftover thread object gets one second to signal it has
        /// stopped before it is aborted. RetomCommand runs on the new thread before Run, and
        /// CompliteAction runs after the stopped event is raised.
        /// </summary>
        public virtual Boolean BeginRun(Action<RetomThread> RetomCommand, Action<RetomThread> CompliteAction)
        {
            if (IsRunning)
                return false;

            if (_runningThread != null)
            {
                if (!_stopedEvent.WaitOne(1000))
                    _runningThread.Abort();
                _runningThread = null;
            }
            _retomCommand = RetomCommand;
            _compliteAction = CompliteAction;

            if (_runningThread == null)
                _runningThread = new Thread(new ThreadStart(RunThread));
            if (_runningThread == null)
                return false;
            // Clears any set left over from an earlier run, so a later wait on this event does not
            // return at once.
            _stopedEvent.Reset();
            _runningThread.Start();
            return true;
        }
        public virtual void EndRun()
        {
        }
        public virtual void Suspend()
        {
            if (!IsRunning || _runningThread == null)
                return;
            lock (this)
                _signal = SignalEnum.Suspend;
            _signalEvent.Set();
            // Gives the worker 100 ms to reach WaitSignal and confirm; otherwise the thread is
            // suspended by force.
            if (!_suspendedEvent.WaitOne(100))
                _runningThread.Suspend();
            IsRunning = false;
            IsSuspended = true;
        }
        public virtual void Resume()
        {
            if (!IsSuspended || _runningThread == null)
                return;
            lock (this)
                _signal = SignalEnum.Resume;
            // Runs on the calling thread before the worker is signalled to continue.
            _retom_info.RetomCommands.PowerOnCommand();
            _signalEvent.Set();
            if (!_runingEvent.WaitOne(100))
                _runningThread.Resume();
            IsSuspended = false;
            IsRunning = true;
        }
        public virtual void StopProcess()
        {
            if ((!IsRunning && !IsSuspended) || _runningThread == null)
                return;
            lock (this)
                _signal = SignalEnum.Stop;
            _signalEvent.Set();
            if (!_stopedEvent.WaitOne(100))
            {
                System.Console.WriteLine(" Warning RetomThread.cs: RetomThread can not stop from signal. 'Харакири' detected!");
                _runningThread.Abort();
            }
            // Runs whether the worker stopped on its own or was aborted. A subclass can set
            // StopCommand to replace the default stop command.
            if (StopCommand == null)
                _retom_info.RetomCommands.StopProcessCommand();
            else
                StopCommand.Invoke(this);
            IsRunning = false;
            IsSuspended = false;
        }
        /// <summary>
        /// Clears IsRunning and sets _stopedEvent before the completion callback runs, so threads
        /// waiting on a stop are released before CompliteAction executes.
        /// </summary>
        private void RunThread()
        {
            IsRunning = true;
            if (_retomCommand != null)
                _retomCommand(this);
            Run();
            EndRun();
            IsRunning = false;
            _stopedEvent.Set();
            if (_compliteAction != null)
                _compliteAction(this);
            _runningThread = null;
        }
        protected virtual SignalEnum WaitSignal()
        {
            return WaitSignal(-1);
        }
        /// <summary>
        /// Returns TimeOut if nothing arrives within milleseconds, where -1 waits without limit. On
        /// Suspend it confirms and then blocks again, so the caller never receives Suspend. For
        /// example, Suspend followed by Resume returns Resume after setting _runingEvent.
        /// </summary>
        protected virtual SignalEnum WaitSignal(int milleseconds)
        {
            SignalEnum intSignal = SignalEnum.None;
            if (!_signalEvent.WaitOne(milleseconds))
                intSignal = SignalEnum.TimeOut;
            else
            lock (this)
            {
                intSignal = _signal;
                _signal = SignalEnum.None;
            }
            switch (intSignal)
            {
                case SignalEnum.Resume:
                    _runingEvent.Set();
                    break;
                case SignalEnum.Suspend:
                    _suspendedEvent.Set();
                    intSignal = WaitSignal(-1);
                    break;
                case SignalEnum.Stop:
                    break;
            }
            return intSignal;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }
        ~RetomThread()
        {
            Dispose(false);
        }
        /// <summary>
        /// Stops an active run before closing the events. The disposing flag is not checked, so the
        /// finalizer takes the same path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsRunning || IsSuspended)
                StopProcess();
            _stopedEvent.Close();
            _suspendedEvent.Close();
            _runingEvent.Close();
            _signalEvent.Close();
        }
    }
}

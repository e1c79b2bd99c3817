/*
 * Process-wide singleton of SingleThreadPool that adds blocking submission. Each
 * WaiteQueueUserTask queues a task. When called off the pool's task thread, it then waits on an
 * AutoResetEvent, which the completion callback sets after running the caller's ts. On the task
 * thread it only queues and returns at once.
 */
using RetBase.Threading;
using System.Threading      ;   

namespace DalriRex.AnalogOutput.Base
{
    public  class CalculateSingleThreadPool:SingleThreadPool
    {
        /// <summary>
        /// Created once by the static constructor, so every caller of Instance shares one queue.
        /// </summary>
        private static CalculateSingleThreadPool _instance;

        static CalculateSingleThreadPool()
        {
            _instance = new CalculateSingleThreadPool();
        }

        public static CalculateSingleThreadPool Instance
            {
                get => _instance;
            }
        public  void WaiteQueueUserTask(UserTask task, System.Action<TaskStatus> ts)
        {
            if(IsTaskThread)
            {
                QueueUserTask(task,ts);
                return;
            }


            var  taskCompliteEvent = new AutoResetEvent(false);
            // The wrapper runs ts before it signals, so the waiter wakes only after ts has
            // returned.
            QueueUserTask(task, ats=> {ts(ats); taskCompliteEvent.Set();});
            taskCompliteEvent.WaitOne();
            return;
        }

        public  bool WaiteQueueUserTask(UserTask task, System.Action<TaskStatus> ts,int millisecondsTimeout)
        {
            // On the task thread this returns true without waiting, so true here does not mean the
            // task has finished.
            if(IsTaskThread)
            {
                QueueUserTask(task, ts);
                return true;
            }
            var  taskCompliteEvent = new AutoResetEvent(false);
            QueueUserTask(task, ats=> {ts(ats); taskCompliteEvent.Set();});
            // False means the wait ran out before the task completed; no cancel is issued here.
            return taskCompliteEvent.WaitOne(millisecondsTimeout);
        }

        public bool WaiteQueueUserTask(UserTask task, System.Action<TaskStatus> ts, int millisecondsTimeout,out ClientHandle clientHandle)
        {
            if (IsTaskThread)
            {
                clientHandle = QueueUserTask(task, ts);
                return true;
            }
            var taskCompliteEvent = new AutoResetEvent(false);
            // clientHandle is set on both paths, so a caller that waits can still track the task.
            clientHandle = QueueUserTask(task, ats=> { ts(ats); taskCompliteEvent.Set(); });
            return taskCompliteEvent.WaitOne(millisecondsTimeout);
        }

    }
}

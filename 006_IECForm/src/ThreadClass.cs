/*
 * Runs a delegate in a loop on its own thread, with pause and resume through a manual-reset event
 * and stopping through a volatile flag. Start creates the thread on its first call and only
 * releases a pause after that. Stop sets the flag, releases the event so a paused loop can exit,
 * waits up to 500 ms, then drops the thread reference.
 */
using System.Linq;
using System.Threading;

namespace IECForm
{
    public class ThreadClass
    {
        public delegate void ThreadDelegate();
        private volatile bool boEndThread = false;

        ThreadDelegate threadDelegate;
        Thread thread = null;

        public ThreadClass(ThreadDelegate thDelegate)
        {
            threadDelegate = thDelegate;
        }

        public void DoWork()
        {
            while (!boEndThread)
            {
                // Blocks while Suspend has reset the event; the delegate runs again after Start or
                // Resume sets it.
                evContinueThread.WaitOne(); // задержка при нажатии паузыы
                threadDelegate();
            }
        }

        public ManualResetEvent evContinueThread = new ManualResetEvent(true);

        public void Start()
        {
            if (thread == null)
            {
                boEndThread = false;
                thread = new Thread(DoWork);
                thread.Start();
                // Spins until the new thread reports alive before returning.
                do
                {
                }
                while (!thread.IsAlive);
            }
            else
                evContinueThread.Set();
        }
        public void Stop()
        {
            
            try
            {
                boEndThread = true; // флаг конца потока
                evContinueThread.Set();
                if (thread != null)
                {
                    thread.Join(500);
                    thread = null;
                }
            }
            catch { }
        }

        public void Suspend()
        {
            evContinueThread.Reset();
        }
        public void Resume()
        {
            evContinueThread.Set();
        }

    }
}

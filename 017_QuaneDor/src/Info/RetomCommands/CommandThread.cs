/*
 * Subclasses RetomThread with a constructor that only calls the base one and a Run override whose
 * body is empty.
 */
using QuaneDor.Threading;

namespace QuaneDor.Info.RetomCommands
{
    class CommandThread : RetomThread
    {
        #region Constructor

        public CommandThread() : base()
        {
        }

        #endregion

        #region Run

        public override void Run()
        {
        }

        #endregion
    }
}

using System;
using QuaneDor.Info.Base;

namespace QuaneDor.Info
{
    /// <summary>
    /// Event arguments for info model change event
    /// </summary>
    public class InfoModelEventArg : EventArgs
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="infomodel">New value</param>
        public InfoModelEventArg(IInfo infomodel)
        {
            // The reference is stored as passed without a null check, so subscribers may receive a
            // null Value.
            Value = infomodel;
        }

        /// <summary>
        /// Get the new value
        /// </summary>
        public IInfo Value { get; private set; }
    }
}

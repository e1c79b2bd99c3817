/*
 * Event data carrying a single result string, fixed at construction and read-only afterwards.
 */
using System;

namespace QuaneDor.Driver
{
    public class RetomEventResultArgs : EventArgs
    {
        #region Свойства

        public RetomEventResultArgs(string result)
        {
            Result = result;
        }

        public string Result { get; private set; }
        #endregion
    }
}

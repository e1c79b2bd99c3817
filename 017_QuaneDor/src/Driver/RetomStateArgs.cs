/*
 * Event data carrying one string value, writable after construction, so handlers may replace it.
 */
using System;

namespace QuaneDor.Driver
{
    public class RetomStateArgs : EventArgs
    {
        #region Свойства

        public RetomStateArgs(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
        #endregion
    }
}

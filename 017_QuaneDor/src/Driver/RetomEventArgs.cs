/*
 * Event data pairing a status signal with an arbitrary value; only Handled can be changed
 * afterwards, so handlers can mark the event as dealt with.
 */
using System;


namespace QuaneDor.Driver
{
    public class RetomEventArgs : EventArgs
    {

        #region Constuctor

        /// <summary>
        /// Defaults to NotConnected with no value.
        /// </summary>
        public RetomEventArgs() : this(RetomStatusEnum.NotConnected, null)
        {
          
        }

        public RetomEventArgs(RetomStatusEnum signal, object value)
        {
            Value = value;
            Signal = signal;
            Handled = false;
        }

        #endregion

        #region Свойства

        public object Value { get; private set; }

        public RetomStatusEnum Signal { get; private set; }
        public bool Handled { get; set; }

        #endregion
    }
}

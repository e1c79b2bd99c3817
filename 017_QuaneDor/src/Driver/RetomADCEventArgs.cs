/*
 * Event data carrying a query string and, from the two-argument constructor, a file path; both are
 * fixed at construction.
 */
using System;

namespace QuaneDor.Driver
{
    public class RetomADCEventArgs :EventArgs
    {
        #region Свойства

        /// <summary>
        /// Here ComtradeFile stays null.
        /// </summary>
        public RetomADCEventArgs(string value)
        {
            XQuery = value;
        }
        public RetomADCEventArgs(string value, string comtradeFile)
        {
            this.XQuery = value;
            this.ComtradeFile = comtradeFile;
        }

        public string XQuery { get; private set; }
        public string ComtradeFile { get; private set; }
        #endregion

    }
}

/*
 * Event data carrying one configuration XElement, set in the constructor and read-only to outside
 * code afterwards.
 */
using System;
using System.Xml.Linq;

namespace QuaneDor.Server
{
    public class RetomConfigEventArg : EventArgs
    {
        public XElement XConfig { get; private set; }

        public RetomConfigEventArg(XElement xconfig)
        {
            XConfig = xconfig;
        }
    }
}

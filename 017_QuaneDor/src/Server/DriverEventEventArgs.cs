/*
 * Carries a driver event name, its raw result text and an optional XML query, plus a Handled flag
 * that handlers can set.
 */
using System;
using System.Xml.Linq;

namespace QuaneDor.Server
{
  public class DriverEventEventArgs : EventArgs
  {
    public DriverEventEventArgs()
    {
    }

    public DriverEventEventArgs(string eventname, string result)
    {
      EventName = eventname;
      // Result stays a string here, unlike the command args, which parse it to an integer.
      Result = result;
    }

    public DriverEventEventArgs(string eventname, string result, XElement query)
    {
      EventName = eventname;
      Result = result;
      Query = query;
    }

    public string EventName { get; private set; }

    public XElement Query { get; private set; }

    public string Result { get; private set; }

    public bool Handled { get; set; }
  }
}

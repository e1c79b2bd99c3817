/*
 * Carries a command, an optional XML query and an integer result to event handlers, with Handled
 * support inherited from EventArgsHandled.
 */
using System;
using System.Xml.Linq;
using RetBase.Threading;
using RetBase.Threading.PipePool;

namespace QuaneDor.Server
{
  public class CommandEventArgs : EventArgsHandled, ICommandEventArgs
  {
    public CommandEventArgs()
    {
    }

    public CommandEventArgs(Enum command, string result)
    {
      Command = command;
      int res = -1;
      // If the result text is not an integer, Result keeps its default of 0; the -1 seed is never
      // stored.
      if (int.TryParse(result, out res))
        Result = res;
    }

    public CommandEventArgs(Enum command, string result, XElement query)
    {
      Command = command;
      Query = query;
      int res = -1;
      if (int.TryParse(result, out res))
        Result = res;
    }

    public Enum Command { get; private set; }

    public XElement Query { get; private set; }

    public int Result { get; private set; }

    public bool IsPostAction { get; private set; }

    public bool IsCommandResive { get; private set; }
  }
}

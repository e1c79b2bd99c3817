/*
 * Has the same shape as CommandEventArgs for driver commands. It adds a four-argument constructor
 * that also sets IsPostAction, which the other constructors leave false.
 */
using System;
using System.Xml.Linq;
using RetBase.Threading;
using RetBase.Threading.PipePool;

namespace QuaneDor.Server
{
  public class DriverCommandEventArgs : EventArgsHandled, ICommandEventArgs
  {
    public DriverCommandEventArgs()
    {
    }

    public DriverCommandEventArgs(Enum command, string result)
    {
      Command = command;
      int res = -1;
      // A non-integer result text skips the assignment, leaving Result at 0.
      if (int.TryParse(result, out res))
        Result = res;
    }

    public DriverCommandEventArgs(Enum command, string result, XElement query)
    {
      Command = command;
      Query = query;
      int res = -1;
      if (int.TryParse(result, out res))
        Result = res;
    }
    /// <summary>
    /// Only this constructor sets IsPostAction.
    /// </summary>
    public DriverCommandEventArgs(Enum command, string result, XElement query, bool isPostAction)
    {
      Command = command;
      Query = query;
      IsPostAction = isPostAction;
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

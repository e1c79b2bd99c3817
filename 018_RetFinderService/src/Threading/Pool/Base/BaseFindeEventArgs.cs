/*
 * Carries a command, an optional XML query, a numeric result and two flags. Each value is set only
 * by a constructor, since every setter is private.
 */
using System;
using System.Xml.Linq;
using RetBase.Threading;
using RetBase.Threading.PipePool;

namespace RetFinderService.Threading.Pool.Base {
  public class BaseFindeEventArgs : EventArgsHandled, ICommandEventArgs {
    public BaseFindeEventArgs() {}
    public BaseFindeEventArgs(Enum command, string result) {
      Command = command;
      var _result = -1;
      // Result is assigned only when parsing succeeds, so a non-integer leaves it at its default
      // of 0, not -1: "42" gives 42, while "abc" or null gives 0.
      if (int.TryParse(result, out _result)) {
        Result = _result;
      }
    }

    public BaseFindeEventArgs(Enum command, string result, XElement query) {
      Command = command;
      Query = query;
      var _result = -1;
      if (int.TryParse(result, out _result)) {
        Result = _result;
      }
    }

    /// <summary>
    /// Chains to the full constructor with isCommandResive set to false.
    /// </summary>
    public BaseFindeEventArgs(Enum command, string result, XElement query, bool isPostAction) : this(command, result, query, isPostAction, false) { }

    public BaseFindeEventArgs(Enum command, string result, XElement query, bool isPostAction, bool isCommandResive) {
      Command = command;
      Query = query;
      IsPostAction = isPostAction;
      IsCommandResive = isCommandResive;
      var _result = -1;
      if (int.TryParse(result, out _result)) {
        Result = _result;
      }
    }

    public Enum Command { get; private set; }

    public XElement Query { get; private set; }

    public int Result { get; private set; }

    public bool IsPostAction { get; private set; }
    public bool IsCommandResive { get; private set; }
  }
}

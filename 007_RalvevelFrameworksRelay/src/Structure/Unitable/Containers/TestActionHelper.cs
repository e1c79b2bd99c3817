/*
 * Works out which action containers must run their before actions when moving from one test to the
 * next. It also works out which must run their after actions when a test ends. Containers whose
 * action data is empty are left out.
 */
using System.Collections.Generic;
using System.Linq;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
  public static class TestActionHelper
  {
    public static IActionContainer[] GetBeginActions(ITestContainer previousTest, ITestContainer currentTest)
    {
      Stack<IActionContainer> firstActions = new Stack<IActionContainer>();

      IActionContainer[] previousActions = NodeHelper.EnumerateParents(previousTest as Node, true).OfType<IActionContainer>().ToArray();

      foreach (IActionContainer action in NodeHelper.EnumerateParents(currentTest as Node, true).OfType<IActionContainer>())
      {
        // Action containers shared with the previous test's chain were already entered, so the
        // walk stops at the first shared one.
        if (previousActions.Contains(action))
          break;

        if (!action.ActionBefore.ValueOut.Data.IsEmpty)
          firstActions.Push(action);
      }

      // Stack.ToArray yields the last pushed item first, so the array reverses the order in which
      // EnumerateParents gave the actions.
      return firstActions.ToArray();
    }

    public static IActionContainer[] GetFinishActions(ITestContainer currentTest, bool finilize = false)
    {
      Stack<IActionContainer> lastActions = new Stack<IActionContainer>();

      // Without finilize, only the current test itself is checked. With it, every action container
      // returned for the false flag is collected.
      if (!finilize)
      {
        IActionContainer action = currentTest as IActionContainer;

        if (action != null && !action.ActionAfter.ValueOut.Data.IsEmpty)
          lastActions.Push(action);
      }
      else
      {
        foreach (IActionContainer action in NodeHelper.EnumerateParents(currentTest as Node, false).OfType<IActionContainer>())
        {
          if (!action.ActionAfter.ValueOut.Data.IsEmpty)
            lastActions.Push(action);
        }
      }

      return lastActions.ToArray();
    }
  }
}

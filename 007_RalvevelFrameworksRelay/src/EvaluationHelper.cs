/*
 * Runs a caller's delegate and turns any exception it throws into a plain result: false for an
 * action, or a default value for a function.
 */
using System;
namespace Ralvevel.Frameworks.Relay
{
    public static class EvaluationHelper
    {
        public static bool Try(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch
            {
                return false;
            }
        }
        public static T TryGet<T>(Func<T> function)
        {
            try
            {
                return function();
            }
            catch
            {
                // The fallback comes from TypesHelper.GetDefault for T and is then cast to T.
                return (T)TypesHelper.GetDefault(typeof(T));
            }
        }
    }
}

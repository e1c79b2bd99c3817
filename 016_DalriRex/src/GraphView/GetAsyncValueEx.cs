/*
 * Reads a dependency property from another thread by queuing the read on the object's dispatcher
 * and blocking until that delegate stores the value and sets the event.
 */
using System;
using System.Threading;
using System.Windows;

using DalriRex.GraphView;

namespace DalriRex.GraphView
{
    static class GetAsyncValueEx
    {
        public static object GetAsyncValue(this DependencyObject obj, DependencyProperty prop)
        {
            if (obj == null || prop == null)
            {
                return null;
            }

            var waiteEvent = new AutoResetEvent(false);
            object result = null;

            obj.Dispatcher.BeginInvoke(
                new Action(
                    delegate
                        {
                            result = obj.GetValue(prop);
                            waiteEvent.Set();
                        }));
            Thread.Yield();
            waiteEvent.WaitOne();

            return result;
        }

        public static T GetAsyncValue<T>(this DependencyObject obj, DependencyProperty prop)
        {
            object value = obj.GetAsyncValue(prop);

            // A null result, from a null object or property, cannot be unboxed to a value type
            // such as bool.
            return (T)value;
        }
    }
}

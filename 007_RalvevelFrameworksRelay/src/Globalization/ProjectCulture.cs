/*
 * Holds a process-wide culture for the project: a settable current culture that falls back to a
 * fixed ru-RU default, a modified invariant culture, and an event raised when the current culture
 * is assigned. Evaluate swaps the current culture for the duration of a callback without raising
 * the event. Event subscriptions are added and removed with compare-and-swap loops, so concurrent
 * subscribers do not overwrite each other.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Ralvevel.Frameworks.Relay.Globalization
{
    public static class ProjectCulture
    {
        private static readonly CultureInfo _Default = new CultureInfo("ru-RU");

        /// <summary>
        /// Numbers format with '.' as the decimal separator and no group separator, so 1234.5
        /// prints as "1234.5" rather than "1,234.5".
        /// </summary>
        private static readonly CultureInfo _Invariant = GetInvariantCulture();

        private static CultureInfo _Current;

        private static CultureChangedEventHandler _CurrentChanged;

        private static CultureInfo GetInvariantCulture()
        {
            // The built-in invariant culture is read-only, and the clone is writable, which the
            // two assignments below need.
            CultureInfo invariant = CultureInfo.InvariantCulture.Clone() as CultureInfo;
            invariant.NumberFormat.NumberDecimalSeparator = ".";
            invariant.NumberFormat.NumberGroupSeparator = String.Empty;
            return invariant;
        }

        public static CultureInfo Invariant
        {
            get { return _Invariant; }
        }

        public static CultureInfo Current
        {
            // Until a culture is assigned, or after null is assigned, the default culture is
            // returned.
            get { return _Current ?? _Default; }
            set
            {
                _Current = value;
                // The event fires on every assignment, even when the value is unchanged. It
                // carries the value as assigned, which may be null rather than the effective
                // default.
                OnCurrentChanged(value);
            }
        }

        public static void Evaluate(CultureInfo culture, Action action)
        {
            // Saves the raw field rather than Current, so an unset (null) state is restored as
            // null. No event is raised on entry or on exit.
            CultureInfo cached = _Current;
            _Current = culture;
            try
            {
                action();
            }
            finally
            {
                // In a finally block, so an exception from the action still restores the previous
                // culture.
                _Current = cached;
            }
        }

        private static void OnCurrentChanged(CultureInfo culture)
        {
            // Handlers receive a null sender because the event belongs to a static class.
            if (_CurrentChanged != null)
            {
                _CurrentChanged.Invoke(null, new CultureChangedArgs(culture));
            }
        }

        public static event CultureChangedEventHandler CurrentChanged
        {
            add
            {
                CultureChangedEventHandler handler = _CurrentChanged;
                CultureChangedEventHandler changed;
                // Builds the combined delegate from a snapshot and publishes it only if the field
                // still holds that snapshot. Otherwise it retries with the value another thread
                // stored.
                do
                {
                    changed = handler;
                    CultureChangedEventHandler computed = (CultureChangedEventHandler)Delegate.Combine(changed, value);
                    handler = Interlocked.CompareExchange(ref _CurrentChanged, computed, changed);
                } while (handler != changed);
            }
            remove
            {
                CultureChangedEventHandler handler = _CurrentChanged;
                CultureChangedEventHandler changed;
                // Same loop using Delegate.Remove. Removing a handler that was never added leaves
                // the list unchanged.
                do
                {
                    changed = handler;
                    CultureChangedEventHandler computed = (CultureChangedEventHandler)Delegate.Remove(changed, value);
                    handler = Interlocked.CompareExchange(ref _CurrentChanged, computed, changed);
                } while (handler != changed);
            }
        }
    }
}

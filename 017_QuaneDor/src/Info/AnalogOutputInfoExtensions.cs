/*
 * Adds chainable setup helpers for analog output and input descriptions: each writes limits or a
 * value into the Magnitude, Phase or Freq component, or appends ranges, and then returns the same
 * object so calls can be strung together in one expression.
 */
using System.Collections.Generic;
using QuaneDor.Info.ViewModel;
using QuaneDor.Info.Base;
using RetBase.Tools.Extensions;

namespace QuaneDor.Info
{
    public static class AnalogOutputInfoExtensions
    {
        /// <summary>
        /// If Magnitude is not an AnalogData, or is null, the cast yields null and nothing is
        /// written, with no error; the same holds for every helper here that uses this cast.
        /// </summary>
        public static AnalogOutputInfo InitMagnitudeMinMax(this AnalogOutputInfo parent, double Min, double Max)
        {
            (parent.Magnitude as AnalogData)?.With(x => x.Min = Min).With(x => x.Max = Max);
            return parent;
        }
        public static AnalogOutputInfo InitPhaseMinMax(this AnalogOutputInfo parent, double Min, double Max)
        {
            (parent.Phase as AnalogData)?.With(x => x.Min = Min).With(x => x.Max = Max);
            return parent;
        }
        public static AnalogOutputInfo InitFreqMinMax(this AnalogOutputInfo parent, double Min, double Max)
        {
            (parent.Freq as AnalogData)?.With(x => x.Min = Min).With(x => x.Max = Max);
            return parent;
        }
        public static AnalogOutputInfo SetMagnitudeValue(this AnalogOutputInfo parent, double Value)
        {
            (parent.Magnitude as AnalogData)?.With(x => x.Value = Value);
            return parent;
        }
        public static AnalogOutputInfo SetFreqValue(this AnalogOutputInfo parent, double Value)
        {
            (parent.Freq as AnalogData)?.With(x => x.Value = Value);
            return parent;

        }
        /// <summary>
        /// Ranges are appended, not replaced, so a second call adds its items after the first; a
        /// null list throws when the foreach enumerates it.
        /// </summary>
        public static AnalogInputInfo InitRange(this AnalogInputInfo parent,IEnumerable<AnalogRange> rangList)
        {
            foreach (var r in rangList)
                parent.RangeList.Add(r);         
            return parent;
        }
        public static AnalogInputInfo InitPhaseMinMax(this AnalogInputInfo parent, double Min, double Max)
        {
            (parent.Phase as AnalogData)?.With(x => x.Min = Min).With(x => x.Max = Max);
            return parent;
        }
        public static AnalogInputInfo InitFreqMinMax(this AnalogInputInfo parent, double Min, double Max)
        {
            (parent.Freq as AnalogData)?.With(x => x.Min = Min).With(x => x.Max = Max);
            return parent;
        }

    }
}

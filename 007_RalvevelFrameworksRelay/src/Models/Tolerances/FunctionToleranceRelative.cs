/*
 * Exports a formula function that gives a tolerance's absolute deviation at a value as a fraction
 * of that value, with a default for ranges that do not fit.
 */
using System;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Formula.Functions;

namespace Ralvevel.Frameworks.Relay.Models.Tolerances
{

    using Numeric;

    using Ranges;

    [Export(typeof(Function))]
    public sealed class FunctionToleranceRelative : Function<Tolerance, Double, Double>
    {
        public FunctionToleranceRelative()
            : base("Tolerance.Relative", FunctionLocalization.Tolerance.Relative())
        {
        }

        protected override IOut EvaluateGeneric(Tolerance tolerance, Double value, Double defaultValue)
        {                                               
            var deviationRange = tolerance.GetAbsoluteDeviationRange(value);
            
            double start = deviationRange.Min;
            double end = deviationRange.Max;

            // A symmetric, finite, non-zero range gives end divided by value, so ±0.5 at 10 gives
            // 0.05. Any other range returns |defaultValue|, so -0.1 becomes 0.1.
            var result = start == -end && end != 0 && !double.IsInfinity(end)
                             ? end.DecimalDivide(value)
                             : Math.Abs(defaultValue);

            return new Out<Double>(result);
        }
    }
}

/*
 * Exports a formula function that reduces a tolerance at a value to one absolute deviation, capped
 * by the magnitude of a maximum.
 */
using System;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Formula.Functions;

namespace Ralvevel.Frameworks.Relay.Models.Tolerances
{

    using Numeric;

    using Ranges;

    [Export(typeof(Function))]
    public sealed class FunctionToleranceAbsolute : Function<Tolerance, Double, Double>
    {
        public FunctionToleranceAbsolute()
            : base("Tolerance.Absolute", FunctionLocalization.Tolerance.Absolute())
        {
        }

        protected override IOut EvaluateGeneric(Tolerance tolerance, Double value, Double maxValue)
        {
            var deviationRange = tolerance.GetAbsoluteDeviationRange(value);

            double start = deviationRange.Min;
            double end = deviationRange.Max;

            maxValue = Math.Abs(maxValue);

            // Only a symmetric, finite, non-zero range is used: ±0.3 with maxValue 1 gives 0.3. An
            // asymmetric range such as -0.1..0.3 falls back to |maxValue|/5, so maxValue -1 gives
            // 0.2.
            var result = start == -end && end != 0 && !double.IsInfinity(end)
                             ? Math.Min(maxValue, Math.Abs(end))
                             : maxValue/5;

            return new Out<Double>(result);
        }
    }    
}

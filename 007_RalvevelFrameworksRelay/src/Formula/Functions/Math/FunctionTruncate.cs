/*
 * Registers through MEF a one-argument formula function, "Math.Truncate", that drops the
 * fractional part, rounding toward zero.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
    [Export(typeof(Function))]
    public sealed class FunctionTruncate : Function1Numeric
    {
        public FunctionTruncate()
            : base("Math.Truncate", FunctionLocalization.Math.Truncate())
        {
        }

        protected override IOut EvaluateDecimal(decimal p1)
        {
            // Returns a decimal, so -2.7m becomes -2m, not -3m, and the type is kept.
            return new Out<object>(System.Math.Truncate(p1));
        }

        protected override IOut EvaluateGeneric(double p1)
        {
            // Returns a double; infinities and NaN come back unchanged.
            return new Out<object>(System.Math.Truncate(p1));
        }
    }
}

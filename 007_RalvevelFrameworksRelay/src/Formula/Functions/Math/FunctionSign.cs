/*
 * Registers through MEF a one-argument formula function, "Math.Sign", that returns -1, 0 or 1 and
 * has separate decimal and double paths.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
    [Export(typeof(Function))]
    public sealed class FunctionSign : Function1Numeric
    {
        public FunctionSign()
            : base("Math.Sign", FunctionLocalization.Math.Sign())
        {
        }

        protected override IOut EvaluateDecimal(decimal p1)
        {
            // Decimal input keeps full precision, so a value such as -0.0000001m still gives -1.
            return new Out<object>(System.Math.Sign(p1));
        }

        protected override IOut EvaluateGeneric(double p1)
        {
            // System.Math.Sign throws ArithmeticException when given double.NaN.
            return new Out<object>(System.Math.Sign(p1));
        }
    }
}

/*
 * Registers through MEF a two-argument formula function, "Math.Atan2", that hands both doubles to
 * System.Math.Atan2 and wraps the angle as an untyped Out.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
    [Export(typeof(Function))]
    public sealed class FunctionAtan2 : Function2Double
    {
        public FunctionAtan2()
            : base("Math.Atan2", FunctionLocalization.Math.Atan2())
        {
        }

        protected override IOut EvaluateGeneric(double p1, double p2)
        {
            // p1 is the y and p2 the x argument; for example (1, 1) gives about 0.785, which is
            // pi/4 radians.
            return new Out<object>(System.Math.Atan2(p1, p2));
        }
    }
}

/*
 * Registers through MEF a two-argument formula function, "Math.Log", that returns the logarithm of
 * its first argument in the base given by the second.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
    [Export(typeof(Function))]
    public sealed class FunctionLog : Function2Double
    {
        public FunctionLog()
            : base("Math.Log", FunctionLocalization.Math.Log())
        {
        }

        protected override IOut EvaluateGeneric(double p1, double p2)
        {
            // p1 is the value and p2 the base, so (8, 2) returns 3 wrapped as an untyped Out.
            return new Out<object>(System.Math.Log(p1, p2));
        }
    }
}

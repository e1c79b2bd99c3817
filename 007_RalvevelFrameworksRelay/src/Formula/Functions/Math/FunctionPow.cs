/*
 * Exported to MEF as a Function named "Math.Pow"; it returns System.Math.Pow of its two arguments
 * as doubles, so (2, 10) gives 1024.0.
 */
using System.ComponentModel.Composition;
namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
    [Export(typeof(Function))]
    public sealed class FunctionPow : Function2Double
    {
        public FunctionPow()
            : base("Math.Pow", FunctionLocalization.Math.Pow())
        {
        }

        protected override IOut EvaluateGeneric(double p1, double p2)
        {
            return new Out<object>(System.Math.Pow(p1, p2));
        }
    }
}

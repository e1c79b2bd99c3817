/*
 * Exports a formula function that multiplies two NumericRange values bound by bound, using the
 * first argument as the result's step.
 */
using System.Linq;
using Ralvevel.Frameworks.Relay.Formula.Functions;
using Ralvevel.Frameworks.Relay.Formula;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Numeric
{
  [Export(typeof (Function))]
  public sealed class FunctionNumericRangeMul : Function<double, NumericRange, NumericRange>
  {
    public FunctionNumericRangeMul()
      : base("NumericRange.Mul", FunctionLocalization.NumericRange.Mul())
    { }

    protected override IOut EvaluateGeneric(double step, NumericRange tA, NumericRange tB)
    {
      // A null range reports parameter 2 for tA, which is checked first, or 3 for tB.
      if (tA == null || tB == null)
        return new Out<NumericRange>(null, new FunctionParameterTypeError(Name, tA == null ? 2 : 3));
      // Low bound times low bound and high times high, so [2,3] by [4,5] gives 8 to 15.
      var min = NumericHelper.DecimalMultiply(tA.Min, tB.Min);
      var max = NumericHelper.DecimalMultiply(tA.Max, tB.Max);
      return new Out<NumericRange>(new NumericRange(min, max, step));
    }
  }
}

/*
 * Exports a formula function that divides one NumericRange by another and uses the first argument
 * as the result's step.
 */
using System.Linq;
using Ralvevel.Frameworks.Relay.Formula.Functions;
using Ralvevel.Frameworks.Relay.Formula;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Numeric
{
  [Export(typeof (Function))]
  public sealed class FunctionNumericRangeDiv : Function<double, NumericRange, NumericRange>
  {
    public FunctionNumericRangeDiv()
      : base("NumericRange.Div", FunctionLocalization.NumericRange.Div())
    { }

    protected override IOut EvaluateGeneric(double step, NumericRange tA, NumericRange tB)
    {
      if (tA == null || tB == null)
        return new Out<NumericRange>(null, new FunctionParameterTypeError(Name, tA == null ? 2 : 3));
      // The low end divides by tB.Max and the high end by tB.Min, so [2,10] over [1,5] gives 0.4
      // to 10.
      var min = NumericHelper.DecimalDivide(tA.Min, tB.Max);
      var max = NumericHelper.DecimalDivide(tA.Max, tB.Min);
      return new Out<NumericRange>(new NumericRange(min, max, step));
    }
  }
}

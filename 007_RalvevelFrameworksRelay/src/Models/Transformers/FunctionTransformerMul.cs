/*
 * Exports a formula function that multiplies two AnalogTransformer values part by part and names
 * the result with the first argument.
 */
using Ralvevel.Frameworks.Relay.Formula.Functions;
using Ralvevel.Frameworks.Relay.Formula;
using Ralvevel.Frameworks.Relay.Numeric;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Models.Transformers
{
  [Export(typeof(Function))]
  public sealed class FunctionTransformerMul : Function<string, AnalogTransformer, AnalogTransformer>
  {
    public FunctionTransformerMul()
      : base("Transformer.Mul", FunctionLocalization.Transformer.Mul())
    { }

    protected override IOut EvaluateGeneric(string description, AnalogTransformer tA, AnalogTransformer tB)
    {
      // A null input reports a type error at parameter 2 for tA or 3 for tB, position 1 being the
      // description; when both are null, 2 is reported.
      if (tA == null || tB == null)
        return new Out<AnalogTransformer>(null, new FunctionParameterTypeError(Name, tA == null ? 2 : 3));
      var primary = tA.Primary.DecimalMultiply(tB.Primary);
      var secondary = tA.Secondary.DecimalMultiply(tB.Secondary);
      // The result is nominal only when both inputs are.
      var nominal = tA.IsNominal && tB.IsNominal;
      return new Out<AnalogTransformer>(new AnalogTransformer(description, primary, secondary, nominal));
    }
  }
}

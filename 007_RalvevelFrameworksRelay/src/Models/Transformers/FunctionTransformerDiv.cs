/*
 * Exports a formula function that divides two AnalogTransformer values part by part and names the
 * result with the first argument.
 */
using Ralvevel.Frameworks.Relay.Formula;
using Ralvevel.Frameworks.Relay.Formula.Functions;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Numeric;

namespace Ralvevel.Frameworks.Relay.Models.Transformers
{
  [Export(typeof (Function))]
  public sealed class FunctionTransformerDiv : Function<string, AnalogTransformer, AnalogTransformer>
  {
    public FunctionTransformerDiv()
      : base("Transformer.Div", FunctionLocalization.Transformer.Div())
    { }

    protected override IOut EvaluateGeneric(string description, AnalogTransformer tA, AnalogTransformer tB)
    {
      // A null input reports a type error at parameter 2 for tA or 3 for tB, position 1 being the
      // description; when both are null, 2 is reported.
      if (tA == null || tB == null)
        return new Out<AnalogTransformer>(null, new FunctionParameterTypeError(Name, tA == null ? 2 : 3));
      var primary = tA.Primary.DecimalDivide(tB.Primary);
      var secondary = tA.Secondary.DecimalDivide(tB.Secondary);
      // The result is nominal only when both inputs are.
      var nominal = tA.IsNominal && tB.IsNominal;
      return new Out<AnalogTransformer>(new AnalogTransformer(description, primary, secondary, nominal));
    }
  }
}

/*
 * Registers through MEF the formula function "Result.IsEmpty", which is true when there is no
 * Result or when its IsValid flag has no value.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Formula.Functions;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    [Export(typeof(Function))]
    public sealed class FunctionResultIsEmpty : Function<Result>
    {
        public FunctionResultIsEmpty()
            : base("Result.IsEmpty", FunctionLocalization.Result.IsEmpty())
        {
        }

        protected override IOut EvaluateGeneric(Result result)
        {
            // A result marked either valid or invalid counts as non-empty; only the null state of
            // IsValid counts as empty.
            return new Out<bool>((result == null) || !result.IsValid.HasValue);
        }
    }
}

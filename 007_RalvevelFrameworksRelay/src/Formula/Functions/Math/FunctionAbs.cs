/*
 * Math.Abs export: decimal arguments return a decimal absolute value and anything else is
 * converted to double, so the result type follows the input.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionAbs : Function1Numeric
	{
		public FunctionAbs() : base("Math.Abs", FunctionLocalization.Math.Abs()) { }

		protected override IOut EvaluateDecimal(decimal p1)
		{
			return new Out<object>(System.Math.Abs(p1));
		}

		protected override IOut EvaluateGeneric(double p1)
		{
			return new Out<object>(System.Math.Abs(p1));
		}
	}
}

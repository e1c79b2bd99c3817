/*
 * Math.Asin export taking one double; inputs outside -1 to 1 give NaN inside a normal Out, not an
 * error result.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionAsin : Function1Double
	{
		public FunctionAsin() : base("Math.Asin", FunctionLocalization.Math.Asin()) { }

		protected override IOut EvaluateGeneric(double p1)
		{
			return new Out<object>(System.Math.Asin(p1));
		}
	}
}

/*
 * Math.Tan export taking one angle in radians; NaN or infinite input yields NaN rather than an
 * error result.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionTan : Function1Double
	{
		public FunctionTan() : base("Math.Tan", FunctionLocalization.Math.Tan()) { }

		protected override IOut EvaluateGeneric(double p1)
		{
			return new Out<object>(System.Math.Tan(p1));
		}
	}
}

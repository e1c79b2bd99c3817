/*
 * Math.Cos export taking one angle in radians; NaN or infinite input yields NaN rather than an
 * error.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionCos : Function1Double
	{
		public FunctionCos() : base("Math.Cos", FunctionLocalization.Math.Cos()) { }

		protected override IOut EvaluateGeneric(double p1)
		{
			return new Out<object>(System.Math.Cos(p1));
		}
	}
}

/*
 * Math.Sin export taking one angle in radians; NaN or infinite input yields NaN rather than an
 * error.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionSin : Function1Double
	{
		public FunctionSin() : base("Math.Sin", FunctionLocalization.Math.Sin()) { }

		protected override IOut EvaluateGeneric(double p1)
		{
			return new Out<object>(System.Math.Sin(p1));
		}
	}
}

/*
 * Math.Atan export taking one double and returning an angle in radians between -π/2 and π/2.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionAtan : Function1Double
	{
		public FunctionAtan() : base("Math.Atan", FunctionLocalization.Math.Atan()) { }

		protected override IOut EvaluateGeneric(double p1)
		{
			return new Out<object>(System.Math.Atan(p1));
		}
	}
}

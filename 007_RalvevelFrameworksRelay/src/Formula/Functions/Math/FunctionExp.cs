/*
 * Math.Exp export taking one double; large inputs overflow to positive infinity instead of
 * producing an error.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionExp : Function1Double
	{
		public FunctionExp() : base("Math.Exp", FunctionLocalization.Math.Exp()) { }

		protected override IOut EvaluateGeneric(double p1)
		{
			return new Out<object>(System.Math.Exp(p1));
		}
	}
}

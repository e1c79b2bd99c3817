/*
 * Math.Log10 export taking one double; zero gives negative infinity and negative input gives NaN,
 * and both are returned as values.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionLog10 : Function1Double
	{
		public FunctionLog10() : base("Math.Log10", FunctionLocalization.Math.Log10()) { }

		protected override IOut EvaluateGeneric(double p1)
		{
			return new Out<object>(System.Math.Log10(p1));
		}
	}
}

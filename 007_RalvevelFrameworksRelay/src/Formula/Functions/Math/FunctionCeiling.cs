/*
 * Math.Ceiling export that rounds up, keeping decimals as decimal and doubles as double: 2.1m
 * gives 3m and -2.1 gives -2.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionCeiling : Function1Numeric
	{
		public FunctionCeiling() : base("Math.Ceiling", FunctionLocalization.Math.Ceiling()) { }

		protected override IOut EvaluateDecimal(decimal p1)
		{
			return new Out<object>(System.Math.Ceiling(p1));
		}

		protected override IOut EvaluateGeneric(double p1)
		{
			return new Out<object>(System.Math.Ceiling(p1));
		}
	}
}

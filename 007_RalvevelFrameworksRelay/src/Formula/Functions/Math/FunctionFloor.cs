/*
 * Math.Floor export that rounds down, keeping decimals as decimal and doubles as double: 2.9m
 * gives 2m and -2.1 gives -3.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionFloor : Function1Numeric
	{
		public FunctionFloor() : base("Math.Floor", FunctionLocalization.Math.Floor()) { }

		protected override IOut EvaluateDecimal(decimal p1)
		{
			return new Out<object>(System.Math.Floor(p1));
		}

		protected override IOut EvaluateGeneric(double p1)
		{
			return new Out<object>(System.Math.Floor(p1));
		}
	}
}

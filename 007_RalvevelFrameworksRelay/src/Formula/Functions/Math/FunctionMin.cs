/*
 * Math.Min export with decimal and double overloads, each returning the smaller argument in its
 * own type; in the double overload a NaN argument yields NaN.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionMin : Function2Numeric
	{
		public FunctionMin() : base("Math.Min", FunctionLocalization.Math.Min()) { }

		protected override IOut EvaluateDecimal(decimal p1, decimal p2)
		{
			return new Out<object>(System.Math.Min(p1, p2));
		}

		protected override IOut EvaluateGeneric(double p1, double p2)
		{
			return new Out<object>(System.Math.Min(p1, p2));
		}
	}
}

/*
 * Math.Acos export taking one double; inputs outside -1 to 1 give NaN, returned as a normal value
 * rather than an error.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionAcos : Function1Double
	{
		public FunctionAcos() : base("Math.Acos", FunctionLocalization.Math.Acos()) { }

		protected override IOut EvaluateGeneric(double p1)
		{
			return new Out<object>(System.Math.Acos(p1));
		}
	}
}

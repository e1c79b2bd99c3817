/*
 * Math.PI export that accepts no arguments, or one null, and returns the double constant π.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionPI : FunctionEmpty
	{
		public FunctionPI() : base("Math.PI", FunctionLocalization.Math.PI()) { }

		protected override IOut EvaluateGeneric()
		{
			return new Out<object>(System.Math.PI);
		}
	}
}

/*
 * Math.E export that accepts no arguments, or one null, and returns the double constant e.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Formula.Functions.Math
{
	[Export(typeof(Function))]
	public sealed class FunctionE : FunctionEmpty
	{
		public FunctionE() : base("Math.E", FunctionLocalization.Math.E()) { }

		protected override IOut EvaluateGeneric()
		{
			return new Out<object>(System.Math.E);
		}
	}
}

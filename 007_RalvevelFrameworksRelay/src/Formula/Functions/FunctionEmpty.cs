/*
 * Base for formula functions that take no arguments; Evaluate calls EvaluateGeneric once it has
 * checked that nothing meaningful was passed.
 */
using System;
namespace Ralvevel.Frameworks.Relay.Formula.Functions
{
	public abstract class FunctionEmpty : Function
	{
		readonly Type[] _Parameters = new Type[0];
		protected abstract IOut EvaluateGeneric();

		public FunctionEmpty(string name, LocalString description) : base(name, description) { }

		public override Type[] Parameters { get { return _Parameters; } }

		public override IOut Evaluate(params object[] parameters)
		{
			int length = parameters == null ? 0 : parameters.Length;

			// вдруг случайно функция передаст параметр NULL
			if (length != 0 && !(
					length == 1 && parameters[0] == null
				))
			{
				// Reached for input such as [0] or [null, null]; a null array, an empty array or a
				// single null element all pass.
				return new Out<object>(null, new FunctionParametersCountError(Name, 0));
			}

			return EvaluateGeneric();
		}
	}
}

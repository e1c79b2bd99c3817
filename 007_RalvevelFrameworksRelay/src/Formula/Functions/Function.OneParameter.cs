/*
 * Adapter for one-argument formula functions: it checks the untyped argument count, converts the
 * single argument to P1 and passes it to the typed EvaluateGeneric. Problems come back as Out
 * results rather than exceptions.
 */
using System;
namespace Ralvevel.Frameworks.Relay.Formula.Functions
{
	public abstract class Function<P1> : Function
	{
		readonly Type[] _Parameters;
		protected abstract IOut EvaluateGeneric(P1 p1);

		public Function(string name, LocalString description) : base(name, description)
		{
			// Built once, so Parameters returns the same array on every call.
			_Parameters = new[] { typeof(P1) };
		}

		public override Type[] Parameters { get { return _Parameters; } }

		public override IOut Evaluate(params object[] parameters)
		{
			P1 p1;

			if (parameters == null || parameters.Length != 1)
			{
				return new Out<object>(null, new FunctionParametersCountError(Name, 1));
			}

			if (!ConvertionHelper.TryConvert(parameters[0], out p1, null))
			{
				return new Out<object>(null, new FunctionParameterTypeError(Name, 1));
			}

			return EvaluateGeneric(p1);
		}
	}
}

/*
 * Adapter for three-argument formula functions: it checks the argument count, converts each
 * argument to its declared type and calls the typed EvaluateGeneric, returning errors in an Out
 * instead of throwing.
 */
using System;
namespace Ralvevel.Frameworks.Relay.Formula.Functions
{
	public abstract class Function<P1, P2, P3> : Function
	{
		readonly Type[] _Parameters;
		protected abstract IOut EvaluateGeneric(P1 p1, P2 p2, P3 p3);

		public Function(string name, LocalString description) : base(name, description)
		{
			_Parameters = new[] { typeof(P1), typeof(P2), typeof(P3) };
		}

		public override Type[] Parameters { get { return _Parameters; } }

		public override IOut Evaluate(params object[] parameters)
		{
			P1 p1;
			P2 p2;
			P3 p3;

			if (parameters == null || parameters.Length != 3)
			{
				return new Out<object>(null, new FunctionParametersCountError(Name, 3));
			}

			// Conversions run left to right and stop at the first failure, whose 1-based position
			// is reported: if only the second fails, the error carries index 2.
			if (!ConvertionHelper.TryConvert(parameters[0], out p1, null))
			{
				return new Out<object>(null, new FunctionParameterTypeError(Name, 1));
			}

			if (!ConvertionHelper.TryConvert(parameters[1], out p2, null))
			{
				return new Out<object>(null, new FunctionParameterTypeError(Name, 2));
			}

			if (!ConvertionHelper.TryConvert(parameters[2], out p3, null))
			{
				return new Out<object>(null, new FunctionParameterTypeError(Name, 3));
			}

			return EvaluateGeneric(p1, p2, p3);
		}
	}
}

/*
 * Base for one-argument double functions: decimal arguments are cast straight to double before any
 * general conversion, and the double then goes to EvaluateGeneric.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Functions
{
	public abstract class Function1Double : Function<double>
	{
		public Function1Double(string name, LocalString description) : base(name, description) { }

		public sealed override IOut Evaluate(params object[] parameters)
		{
			if (parameters == null || parameters.Length != 1)
			{
				return new Out<object>(null, new FunctionParametersCountError(Name, 1));
			}

			object value = parameters[0];

			// Example: 2.5m becomes 2.5 by cast, without going through ConvertionHelper.
			if (value is decimal)
			{
				return EvaluateGeneric((double)(decimal)value);
			}

			double p1;

			if (!ConvertionHelper.TryConvert(value, out p1, null))
			{
				return new Out<object>(null, new FunctionParameterTypeError(Name, 1));
			}

			return EvaluateGeneric(p1);
		}
	}
}

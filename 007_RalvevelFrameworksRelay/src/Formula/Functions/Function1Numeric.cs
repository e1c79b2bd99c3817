/*
 * Base for one-argument numeric functions: decimal arguments stay decimal through EvaluateDecimal,
 * and anything else is converted to double for EvaluateGeneric, so the result type follows the
 * input.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Functions
{
	public abstract class Function1Numeric : Function<double>
	{
		protected abstract IOut EvaluateDecimal(decimal p1);

		public Function1Numeric(string name, LocalString description) : base(name, description) { }

		public sealed override IOut Evaluate(params object[] parameters)
		{
			if (parameters == null || parameters.Length != 1)
			{
				return new Out<object>(null, new FunctionParametersCountError(Name, 1));
			}

			object value = parameters[0];

			// Example: -2.5m reaches EvaluateDecimal, while a double -2.5 reaches EvaluateGeneric.
			if (value is decimal)
			{
				return EvaluateDecimal((decimal)value);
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

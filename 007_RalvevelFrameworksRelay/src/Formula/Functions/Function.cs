/*
 * Base classes for named formula functions that take untyped arguments and return an IOut result.
 * Function holds a name, a LocalString description and the expected parameter types.
 * Function<P1,P2> requires exactly two arguments, converts each with ConvertionHelper.TryConvert
 * and passes the typed values to EvaluateGeneric. Bad input is returned as Out<object> with a null
 * value and an error naming the function and the expected count or the 1-based argument position,
 * rather than thrown. Function2Double adds direct paths for decimal and double arguments before
 * falling back to that conversion.
 */
using System;
namespace Ralvevel.Frameworks.Relay.Formula.Functions
{
    public abstract class Function
    {
        private readonly string _Name;
        private readonly LocalString _Description;

        public string Name { get { return _Name; } }

        public string Description { get { return _Description.GetValue(null, false); } }

        public abstract Type[] Parameters { get; }
        public abstract IOut Evaluate(params object[] parameters);

        public Function(string name, LocalString description)
        {
            _Name = name;
            _Description = description;
        }
    }

    public abstract class Function<P1, P2> : Function
    {
        private readonly Type[] _Parameters;

        public Function(string name, LocalString description)
            : base(name, description)
        {
            // Built once per instance; Parameters returns this same array on every call.
            _Parameters = new[] { typeof(P1), typeof(P2) };
        }

        public override Type[] Parameters { get { return _Parameters; } }

        public override IOut Evaluate(params object[] parameters)
        {
            // A null argument array is treated as the wrong count.
            if (parameters == null || parameters.Length != 2)
            {
                return new Out<object>(null, new FunctionParametersCountError(this.Name, 2));
            }
            P1 p1;
            if (!ConvertionHelper.TryConvert(parameters[0], out p1))
            {
                return new Out<object>(null, new FunctionParameterTypeError(this.Name, 1));
            }
            P2 p2;
            if (!ConvertionHelper.TryConvert(parameters[1], out p2))
            {
                return new Out<object>(null, new FunctionParameterTypeError(this.Name, 2));
            }

            return EvaluateGeneric(p1, p2);
        }

        protected abstract IOut EvaluateGeneric(P1 p1, P2 p2);
    }

    public abstract class Function2Double : Function<double, double>
    {
        public Function2Double(string name, LocalString description)
            : base(name, description)
        {
        }

        /// <summary>
        /// Sealed so subclasses supply only EvaluateGeneric. For example, (3m, 2.5) goes through
        /// the direct path as EvaluateGeneric(3.0, 2.5).
        /// </summary>
        public sealed override IOut Evaluate(params object[] parameters)
        {

            if (parameters == null || parameters.Length != 2)
            {
                return new Out<object>(null, new FunctionParametersCountError(this.Name, 2));
            }
            object p1 = parameters[0];
            object p2 = parameters[1];

            // Only pure decimal/double pairs take the direct path; a mixed pair such as decimal
            // with int falls through to TryConvert below.
            if (p1 is decimal)
            {
                if (p2 is decimal)
                {
                    return EvaluateGeneric((double)(decimal)p1, (double)(decimal)p2);
                }
                else if (p2 is double)
                {
                    return EvaluateGeneric((double)(decimal)p1, (double)p2);
                }
            }
            else if (p1 is double)
            {
                if (p2 is decimal)
                {
                    return EvaluateGeneric((double)p1, (double)(decimal)p2);
                }
                else if (p2 is double)
                {
                    return EvaluateGeneric((double)p1, (double)p2);
                }
            }
            double x1;

            if (!ConvertionHelper.TryConvert(p1, out x1))
            {
                return new Out<object>(null, new FunctionParameterTypeError(this.Name, 1));
            }
            double x2;
            if (!ConvertionHelper.TryConvert(p2, out x2))
            {
                return new Out<object>(null, new FunctionParameterTypeError(this.Name, 2));
            }

            return EvaluateGeneric(x1, x2);
        }
    }
}

/*
 * FunctionUniversal is the base for functions with any number of declared parameter types. It
 * checks the argument count, converts each argument with ConvertionHelper.TryConvertType to its
 * declared Type and passes the converted values to EvaluateFunc. Function2Numeric is a
 * two-argument base that keeps decimal precision: a pair containing a decimal and a decimal or
 * double goes to EvaluateDecimal, a double pair goes to EvaluateGeneric, and any other pair is
 * converted to doubles for EvaluateGeneric. Errors come back as Out<object> values, as in
 * Function.
 */
using System;
namespace Ralvevel.Frameworks.Relay.Formula.Functions
{


    public abstract class FunctionUniversal : Function
    {
        public readonly Type[] _Parameters;
        /// <summary>
        /// One buffer per instance, reused by every Evaluate call.
        /// </summary>
        private object[] _ParsedParameters;

        public FunctionUniversal(string name, LocalString description, params Type[] parameters)
            : base(name, description)
        {
            this._Parameters = parameters;
            this._ParsedParameters = new object[parameters.Length];
        }

        public override Type[] Parameters { get { return this._Parameters; } }

        public override IOut Evaluate(params object[] parameters)
        {
            int lenE = this._Parameters.Length;
            int lenA = parameters == null ? 0 : parameters.Length;
            // A function with no parameters also accepts a single null argument; for example, lenE
            // 0 with [null] passes, while lenE 2 with [x] returns a count error reporting 2.
            if (lenE != lenA &&!(lenE == 0 && lenA == 1 && parameters[0] == null))
            {
                return new Out<object>(null, new FunctionParametersCountError(this.Name, lenE));
            }
            // Stops at the first argument that fails to convert and reports its 1-based position;
            // slots filled before that point keep the new values.
            for (int i = 0; i < lenE; i++)
            {
                object parameterParced;
                if (ConvertionHelper.TryConvertType(this.Parameters[i], parameters[i], out parameterParced))
                {
                    this._ParsedParameters[i] = parameterParced;
                }
                else
                {
                    return new Out<object>(null, new FunctionParameterTypeError(this.Name, i + 1));
                }
            }
            // EvaluateFunc receives the shared buffer itself, so it must not keep the array,
            // because the next Evaluate overwrites it.
            return EvaluateFunc(this._ParsedParameters);
        }

        protected abstract IOut EvaluateFunc(params object[] parameters);


    }

    public abstract class Function2Numeric : Function<double, double>
    {
        public Function2Numeric(string name, LocalString description)
            : base(name, description)
        {
        }

        public sealed override IOut Evaluate(params object[] parameters)
        {
            if (parameters == null || parameters.Length != 2)
            {
                return new Out<object>(null, new FunctionParametersCountError(this.Name, 2));
            }
            object p1 = parameters[0];
            object p2 = parameters[1];

            if (p1 is decimal)
            {
                if (p2 is decimal)
                {
                    return EvaluateDecimal((decimal)p1, (decimal)p2);
                }
                else if (p2 is double)
                {
                    // new decimal(double) throws OverflowException for NaN, infinities or values
                    // outside decimal range, so this path can throw instead of returning an error.
                    return EvaluateDecimal((decimal)p1, new decimal((double)p2));
                }
            }
            else if (p1 is double)
            {
                if (p2 is decimal)
                {
                    return EvaluateDecimal(new decimal((double)p1), (decimal)p2);
                }
                else if (p2 is double)
                {
                    return EvaluateGeneric((double)p1, (double)p2);
                }
            }

            // Any other combination, such as int with int, is converted to double and loses the
            // decimal path.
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

        protected abstract IOut EvaluateDecimal(decimal p1, decimal p2);
    }
}

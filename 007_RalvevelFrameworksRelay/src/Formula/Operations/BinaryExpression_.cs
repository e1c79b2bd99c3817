/*
 * Defines the binary operators of the formula language as single instances that register
 * themselves, when created, in a public list and in lookup tables keyed by their one- or
 * two-character symbol. A parser calls TryParse at a position in the input to get the operator
 * there. It later calls Evaluate on that operator with the two operand values, which are already
 * computed. Evaluate first tries exact decimal arithmetic on numeric operands of the arithmetic
 * operators, then double arithmetic, then the operator's general delegate, which mixes typed fast
 * paths with dynamic dispatch. Any failure comes back as an Out carrying a
 * BinaryExpressionEvaluationError instead of an exception.
 */
using System;
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.Numeric;

// ReSharper disable once CheckNamespace
namespace Ralvevel.Frameworks.Relay.Formula.Operations
{
    public class BinaryExpression : OperationExpression
    {
        /// <summary>
        /// The constructor fills this list in the order the operator fields below are declared. It
        /// and the three dictionaries must stay declared above those fields, because static
        /// initializers run top to bottom and the constructor would otherwise meet null
        /// collections.
        /// </summary>
        public static readonly List<OperationExpression> All = new List<OperationExpression>();

        /// <summary>
        /// Single-character symbols, looked up first, such as + - * / % ^.
        /// </summary>
        private static readonly Dictionary<char, DataExpression> CharDictionary = new Dictionary<char, DataExpression>();

        /// <summary>
        /// Two-character symbols such as &lt;=, !=, &amp;&amp; and ||.
        /// </summary>
        private static readonly Dictionary<string, DataExpression> StringDictionary = new Dictionary<string, DataExpression>();

        /// <summary>
        /// Single-character symbols that also begin a two-character symbol (&lt; and &gt;). They
        /// are checked only after StringDictionary, so "&lt;=" is not read as "&lt;".
        /// </summary>
        private static readonly Dictionary<char, DataExpression> CharAdvancedDictionary = new Dictionary<char, DataExpression>();

        public static bool TryParse(string input, int index, int length, out DataExpression result)
        {
            // The lookup order settles ambiguity: at index 1 of "a<=b", CharDictionary has no '<',
            // the two-character check finds "<=", and the advanced table is never reached. The
            // length guard keeps Substring inside the string, and at or past the end the method
            // fails with a null result.
            if (index < length)
                if (CharDictionary.TryGetValue(input[index], out result)
                    || index + 1 < length && StringDictionary.TryGetValue(input.Substring(index, 2), out result)
                    || CharAdvancedDictionary.TryGetValue(input[index], out result))
                    return true;
            result = null;
            return false;
        }

        /// <summary>
        /// Priority numbers rank ^ (16) above * / % (15), + - (14), comparisons (13), equality (12)
        /// and &amp;&amp; || (11). Operators given both a decimal and a double delegate get the
        /// numeric fast path in Evaluate, and the others use only their first delegate.
        /// </summary>
        public static readonly BinaryExpression Plus = new BinaryExpression(14, "+", PlusCalculate, (a, b) => decimal.Add(a, b), (a, b) => a + b);

        public static readonly BinaryExpression Minus = new BinaryExpression(14, "-", (a, b) => a - b, (a, b) => decimal.Subtract(a, b), (a, b) => a - b);

        /// <summary>
        /// Division by a decimal zero goes through DivDecimalCalculate instead of throwing.
        /// </summary>
        public static readonly BinaryExpression Div = new BinaryExpression(15, "/", (a, b) => a / b, DivDecimalCalculate, (a, b) => a / b);

        public static readonly BinaryExpression Mul = new BinaryExpression(15, "*", (a, b) => a * b, (a, b) => decimal.Multiply(a, b), (a, b) => a * b);

        public static readonly BinaryExpression Pow = new BinaryExpression(16, "^", PowCalculate);

        public static readonly BinaryExpression NotEqual = new BinaryExpression(12, "!=", NotEqualCalculate);

        public static readonly BinaryExpression Equal = new BinaryExpression(12, "==", EqualCalculate);

        public static readonly BinaryExpression LesserOrEqual = new BinaryExpression(13, "<=", LesserOrEqualCalculate);

        public static readonly BinaryExpression GreaterOrEqual = new BinaryExpression(13, ">=", GreaterOrEqualCalculate);

        public static readonly BinaryExpression Lesser = new BinaryExpression(13, "<", LesserCalculate, lowPriorityParser: true);

        public static readonly BinaryExpression Greater = new BinaryExpression(13, ">", GreaterCalculate, lowPriorityParser: true);

        public static readonly BinaryExpression And = new BinaryExpression(11, "&&", AndCalculate);

        public static readonly BinaryExpression Or = new BinaryExpression(11, "||", OrCalculate);

        public static readonly BinaryExpression Modulo = new BinaryExpression(15, "%", (a, b) => a % b, (a, b) => decimal.Remainder(a, b),(a, b) => a % b);

        private static object PlusCalculate(object a, object b)
        {
            // If either operand is a string, + becomes concatenation of both sides' string forms.
            // Otherwise dynamic + applies, and any exception it throws for unsupported pairs is
            // reported by Evaluate as an error.
            return a is string || b is string 
                ? ConvertionHelper.ConvertToString(a) + ConvertionHelper.ConvertToString(b) 
                : PlusDynamicCalculate(a, b);
        }

        private static dynamic PlusDynamicCalculate(dynamic a, dynamic b)
        {
            return a + b;
        }

        private static object DivDecimalCalculate(decimal a, decimal b)
        {
            // Replaces the DivideByZeroException of decimal division with a double chosen by the
            // dividend's sign: 5/0 gives +∞, -3/0 gives -∞, and 0/0 gives NaN.
            return b != 0M 
              ? decimal.Divide(a, b) 
              : (a > 0) ? double.PositiveInfinity
              : (a < 0) ? double.NegativeInfinity
                          : double.NaN;
        }

        private static object PowCalculate(object a, object b)
        {
            // Pow has no decimal or double delegate, so every operand pair reaches here and is
            // computed in double, with decimals cast and anything else converted. For example, 2 ^
            // 0.5 gives about 1.4142 as a double.
            return Math.Pow(
                a is decimal
                    ? (double)(decimal)a
                    : ConvertionHelper.ConvertTo<double>(a),
                b is decimal
                    ? (double)(decimal)b
                    : ConvertionHelper.ConvertTo<double>(b));
        }

        private static object NotEqualCalculate(object a, object b)
        {
            // Shares all the coercion rules of EqualCalculate, so int 1 != decimal 1.0M is false.
            return !(bool)EqualCalculate(a, b);
        }

        private static object EqualCalculate(object a, object b)
        {
            // Boxed value types take a numeric-aware path. The same runtime type uses Equals, and
            // different numeric types are compared as doubles, so int 1 equals 1.0M. A numeric
            // value against a non-numeric one, or two different non-numeric value types, are
            // unequal.
            var valueA = a as ValueType;
            var valueB = b as ValueType;
            if (valueA != null && valueB != null)
            {
                if (a.GetType() == b.GetType())
                    return Equals(a, b);
                if (!NumericHelper.IsNumericObject(valueA) || !NumericHelper.IsNumericObject(valueB))
                    return false;
                try
                {
                    // A conversion failure counts as inequality, not as an error.
                    return Convert.ToDouble(a) == Convert.ToDouble(b);
                }
                catch
                {
                    return false;
                }
            }
            // Two strings compare by ordinal content.
            if (a is string && b is string)
                return (string)a == (string)b;
            if (EqualsHelper.IsEqualsUniversal(a, b) 
                || Equals(a, b)) 
                return true;
            // As a last resort, two values are equal when both string conversions succeed and give
            // the same text.
            string sa;
            string sb;
            return ConvertionHelper.TryConvertToString(a, out sa)
                   && ConvertionHelper.TryConvertToString(b, out sb)
                   && sa == sb;
        }

        private static object LesserCalculate(object a, object b)
        {
            int result;
            // TryCompare covers comparables of the same type and mixed numeric types. Anything
            // else falls back to dynamic <, and Evaluate turns a failure there into an error.
            return TryCompare(a, b, out result) ? result < 0 : LesserDynamicCalculate(a, b);
        }

        private static dynamic LesserDynamicCalculate(dynamic a, dynamic b)
        {
            return a < b;
        }

        private static object LesserOrEqualCalculate(object a, object b)
        {
            int result;
            return TryCompare(a, b, out result) ? result <= 0 : LesserOrEqualDynamicCalculate(a, b);
        }

        private static dynamic LesserOrEqualDynamicCalculate(dynamic a, dynamic b)
        {
            return a <= b;
        }

        private static object GreaterCalculate(object a, object b)
        {
            int result;
            return TryCompare(a, b, out result) ? result > 0 : GreaterDynamicCalculate(a, b);
        }

        private static dynamic GreaterDynamicCalculate(dynamic a, dynamic b)
        {
            return a > b;
        }

        private static object GreaterOrEqualCalculate(object a, object b)
        {
            int result;
            return TryCompare(a, b, out result) ? result >= 0 : GreaterOrEqualDynamicCalculate(a, b);
        }

        private static dynamic GreaterOrEqualDynamicCalculate(dynamic a, dynamic b)
        {
            return a >= b;
        }

        private static object AndCalculate(object a, object b)
        {
            // Both operands are already evaluated when this runs, so there is no short-circuiting.
            // Operands that are not both bool go through dynamic && or ||, which follows C# rules
            // for the runtime types.
            return a is bool && b is bool ? (bool)a && (bool)b : AndDynamicCalculate(a, b);
        }

        private static dynamic AndDynamicCalculate(dynamic a, dynamic b)
        {
            dynamic result = a;
            return result && b;
        }

        private static object OrCalculate(object a, object b)
        {
            return a is bool && b is bool ? (bool)a || (bool)b : OrDynamicCalculate(a, b);
        }

        private static dynamic OrDynamicCalculate(dynamic a, dynamic b)
        {
            dynamic result = a;
            return result || b;
        }

        /// <summary>
        /// Registration happens here, so creating an instance is enough to make it parseable. A
        /// second operator with the same symbol in the same table would make Dictionary.Add throw
        /// during type initialization.
        /// </summary>
        private BinaryExpression(int priority, string descriptor, Func<dynamic, dynamic, dynamic> evaluator, Func<decimal, decimal, object> evaluatorDecimal = null, 
            Func<double, double, object> evaluatorDouble = null, bool lowPriorityParser = false) : base(priority, descriptor)
        {
            this.evaluator = evaluator;
            this.evaluatorDecimal = evaluatorDecimal;
            this.evaluatorDouble = evaluatorDouble;
            All.Add(this);
            AddToDictionary(this, lowPriorityParser);
        }

        private readonly Func<dynamic, dynamic, dynamic> evaluator;
        private readonly Func<decimal, decimal, object> evaluatorDecimal;
        private readonly Func<double, double, object> evaluatorDouble;

        public Out<object> Evaluate(object a, object b)
        {
          // Only operators with both numeric delegates (Plus, Minus, Mul, Div, Modulo) take this
          // path, and only when both operands are numeric.
          if (evaluatorDecimal != null 
                && evaluatorDouble != null)
                        {
              var isDecimal1 = a is decimal;
              var isDecimal2 = b is decimal;
              var isDouble1 = !isDecimal1 && a is double;
              var isDouble2 = !isDecimal2 && b is double;

              if (isDecimal1 || isDouble1 || NumericHelper.IsNumericObject(a))
                {
                    if (isDecimal2 || isDouble2 || NumericHelper.IsNumericObject(b))
                    {
                        try
                    {
                        // Decimal is tried first for exact results: the doubles 0.1 + 0.2 become
                        // 0.1M + 0.2M = 0.3M. An infinite or NaN double has no decimal form and
                        // skips to the double attempt, as does any overflow from conversion or
                        // computation, which the catch swallows.
                        if (!isDouble1 || !double.IsInfinity((double)a) && !double.IsNaN((double)a))
                            if (!isDouble2 || !double.IsInfinity((double)b) && !double.IsNaN((double)b))
                            return new Out<object>(evaluatorDecimal(isDecimal1 ? (decimal)a 
                                        : isDouble1 ? (decimal)(double)a 
                                                     : Convert.ToDecimal(a),
                                                 isDecimal2 ? (decimal)b
                                        : isDouble2 ? (decimal)(double)b 
                                                   : Convert.ToDecimal(b)));
             }
                        catch
                        {
             }

                        try
                  {
                      // This is the double fallback. For example, ∞ + 1 gives ∞, and 1e30 * 1e30,
                      // whose decimal conversion overflows, is computed here as 1e60.
                      return new Out<object>(evaluatorDouble(Convert.ToDouble(a), Convert.ToDouble(b)));
                  }
                        catch
                        {
                    }
                    }
                }
            }

            try
            {
                // General path for non-numeric operands, for operators without numeric delegates,
                // and for cases where both numeric attempts threw. Any exception becomes a null
                // value plus an error naming the operator symbol and both operands.
                return new Out<object>(evaluator(a, b));
            }
            catch
            {
                return new Out<object>(null,
                    new BinaryExpressionEvaluationError(expression, ConvertParameter(a), ConvertParameter(b)));
            }
        }

        private void AddToDictionary(OperationExpression operation, bool lowPriorityParser)
        {
            var expr = operation.expression;
            var length = expr.Length;
            // Symbols longer than two characters are not stored, so TryParse can never find them.
            if (length == 1)
                if (!lowPriorityParser)
                    CharDictionary.Add(expr[0], operation);
                else CharAdvancedDictionary.Add(expr[0], operation);
            else if (length == 2)
                StringDictionary.Add(expr, operation);
        }

        private static bool TryCompare(object a, object b, out int result)
        {
            var compA = a as IComparable;
            // Two operands of the same IComparable runtime type use that type's own order.
            // Otherwise two numeric values of different types compare as doubles, so int 2 against
            // 2.5M gives a negative result. A false return leaves result at 0 and tells the caller
            // to use dynamic comparison.
            if (compA != null && a.GetType() == b.GetType())
            {
                result = compA.CompareTo(b);
                return true;
            }
            if (NumericHelper.IsNumericObject(a) && NumericHelper.IsNumericObject(b))
            {
                result = Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
                return true;
            }
            result = 0;
            return false;
        }
    }

    public class BinaryExpressionEvaluationError : ObjectError
    {
        /// <summary>
        /// Passes the operator symbol and the two operand strings as the arguments of the localized
        /// template.
        /// </summary>
        public BinaryExpressionEvaluationError(string operation, string a, string b) : base(new object[] { operation, a, b }, null, TemplateString, null)
        {

        }

        private static readonly LocalString TemplateString = ErrorLocalization.BinaryExpressionEvaluation();
    }
}

/*
 * Prefix operators '!' (Not) and '-' (Negate), each a shared instance holding its evaluator
 * delegate. Evaluate calls the delegate and turns any exception into
 * UnaryExpressionEvaluationError, with the operator text and the converted operand, so a bad
 * operand yields an error result rather than a throw.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Operations
{
	using System;
	using System.Collections.Generic;

	public class UnaryExpression : OperationExpression
	{
		private readonly Func<Object, Object> evaluator;

		public static Boolean TryParse(String input, Int32 index, Int32 length, out DataExpression result)
		{
			if (index < length)
			{
				Char currentChar = input[index];
				if (currentChar == '!')
				{
					result = Not;
					return true;
				}
				if (currentChar == '-')
				{
					result = Negate;
					return true;
				}
			}
			result = null;
			return false;
		}

		private static Object NotCalculate(Object a)
		{
			// Booleans are inverted directly; any other type goes through dynamic dispatch, which
			// throws when the type has no '!' operator, and Evaluate catches that.
			if (a is Boolean)
				return !((Boolean)a);
			return NotDynamicCalculate(a);
		}

		private static dynamic NotDynamicCalculate(dynamic a)
		{
			return !a;
		}

		private static Object NegateCalculate(Object a)
		{
			// Decimal and Double, the types NumberExpression produces, are negated without dynamic
			// binding; any other type uses the runtime unary minus.
			if (a is Decimal)
				return Decimal.Negate((Decimal)a);
			if (a is Double)
				return -((Double)a);
			return NegateDynamicCalculate(a);
		}

		private static dynamic NegateDynamicCalculate(dynamic a)
		{
			return -a;
		}

		private UnaryExpression(Int32 priority, String descriptor, Func<Object, Object> evaluator)
			: base(priority, descriptor)
		{
			this.evaluator = evaluator;
			All.Add(this);
		}

		public Out<Object> Evaluate(Object a)
		{
			try
			{
				return new Out<Object>(evaluator(a));
			}
			catch
			{
				return new Out<Object>(null, new UnaryExpressionEvaluationError(expression.ToString(), ConvertParameter(a)));
			}
		}

		public static readonly List<OperationExpression> All = new List<OperationExpression>();

		public static readonly UnaryExpression Not = new UnaryExpression(100, "!", NotCalculate);
		public static readonly UnaryExpression Negate = new UnaryExpression(101, "-", NegateCalculate);
	}
}

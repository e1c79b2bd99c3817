/*
 * Evaluates a formula by handing it to FormulaParser, which returns the token list and, when
 * parsing succeeds, the tokens in postfix order. CalculateExpressionFunc then runs that postfix
 * list on a stack. Links are resolved through the caller's LinkParser, and functions through
 * FuncParser, which falls back to FunctionFactory.Default. A parse failure comes back as the first
 * token error found by GetError. An evaluation failure stops at once and returns its error. The
 * Calculate and Separate paths write errors onto tokens; CalculateExpression does not, so a parsed
 * postfix list can be evaluated again and again.
 */
namespace Ralvevel.Frameworks.Relay.Formula
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using Ralvevel.Frameworks.Relay.Formula.Functions;
	using Ralvevel.Frameworks.Relay.Formula.Operations;
	using Ralvevel.Frameworks.Relay.Formula.Values;

	public static class FormulaEvaluator
	{
		/// <summary>
		/// Returns FormulaExpectedDataError for an empty list, otherwise the error of the first
		/// token in list order that has one, or null when no token has one.
		/// </summary>
		public static ObjectError GetError(List<Out<DataExpression>> separatedData)
		{
			int count = separatedData.Count;
			if (count == 0)
				return FormulaExpectedDataError.Default;
			for (int i = 0; i < count; ++i)
				if (separatedData[i].ErrorField != null)
					return separatedData[i].ErrorField;
			return null;
		}

		public static IOut GetErrorOut(List<Out<DataExpression>> separatedData)
		{
			ObjectError error = GetError(separatedData);
			// Wraps the error in a result with a null value, so callers get the same IOut shape as
			// from an evaluation.
			return error == null ? null : new Out<Object>(null, error);
		}

		/// <summary>
		/// Evaluates as well as tokenizes, with setPrefixData on, and throws the result away; only
		/// the token list is returned.
		/// </summary>
		public static List<Out<DataExpression>> Separate(String Formula, Func<String, IOut> LinkParser = null, Func<String, Object[], IOut> FuncParser = null)
		{
			List<Out<DataExpression>> separatedData;
			Calculate(Formula, out separatedData, LinkParser, FuncParser);
			return separatedData;
		}

		public static IOut Calculate(String Formula, Func<String, IOut> LinkParser = null, Func<String, Object[], IOut> FuncParser = null)
		{
			List<Out<DataExpression>> separatedData;
			return Calculate(Formula, out separatedData, LinkParser, FuncParser);
		}

		private static IOut Calculate(String Formula, out List<Out<DataExpression>> separatedData, Func<String, IOut> LinkParser, Func<String, Object[], IOut> FuncParser)
		{
			List<Out<DataExpression>> prefixData;
			separatedData = FormulaParser.Separate(Formula, out prefixData);
			// prefixData is null whenever the parser flagged an error, and then no evaluation is
			// attempted.
			return prefixData == null ? GetErrorOut(separatedData) : CalculateExpressionFunc(prefixData, LinkParser, FuncParser, true);
		}

		public static IOut CalculateExpression(List<Out<DataExpression>> prefixData, Func<String, IOut> LinkParser = null, Func<String, Object[], IOut> FuncParser = null)
		{
			return CalculateExpressionFunc(prefixData, LinkParser, FuncParser, false);
		}

		/// <summary>
		/// Runs the postfix list on calc. ifCondition counts while skipping a false condition's
		/// branch up to its '#'. ifValues counts while skipping the else branch after a true
		/// branch, up to its ':'. A nested '?' raises the counter, so inner markers are not taken
		/// for the outer ones. For c ? x : y the list is c ? x # y :, so a false c skips x, and a
		/// true c evaluates x and then skips y.
		/// </summary>
		private static IOut CalculateExpressionFunc(List<Out<DataExpression>> prefixData, Func<String, IOut> LinkParser, Func<String, Object[], IOut> FuncParser, Boolean setPrefixData = true)
		{
			Int32 ifCondition = 0;
			Int32 ifValues = 0;
			Dictionary<String, IOut> links = null;
			ObjectError linksNullException = null;
			Int32 prefixCount = prefixData.Count;
			Stack calc = new Stack();
			Int32 prefixIndex = 0;
			if (prefixCount == 0)
				return new Out<Object>(null, FormulaExpectedDataError.Default);
			while (prefixIndex < prefixCount)
			{
				Out<DataExpression> dataExpression = prefixData[prefixIndex++];
				var expression = dataExpression.DataField;
				if (ifCondition > 0)
				{
					if (ReferenceEquals(expression, IfExpression.IfCondition))
						ifCondition++;
					else if (ReferenceEquals(expression, IfExpression.IfSeparator))
						ifCondition--;
				}
				else if (ifValues > 0)
				{
					if (ReferenceEquals(expression, IfExpression.IfCondition))
						ifValues++;
					else if (ReferenceEquals(expression, IfExpression.IfValues))
						ifValues--;
				}
				else
				{
					IOut evaluateOut = null;
					var value = expression as ValueExpression;
					if (value != null)
					{
						var link = value as LinkExpression;
						if (link == null)
							calc.Push(value.GetValue());
						else
						{
							var key = link.GetPath();
							IOut linkOut = null;
							if (links == null)
								links = new Dictionary<String, IOut>();
							if (!links.TryGetValue(key, out linkOut))
							{
								// Each distinct path is resolved only once per call; with no
								// LinkParser the value is null and the error is ObjectError.Empty.
								linkOut = LinkParser == null ? new Out<Object>(null, ObjectError.Empty) : LinkParser(key);
								links.Add(key, linkOut);
							}
							if (setPrefixData)
								dataExpression.Error = linkOut.Error;
							// Only the first link error is kept; it does not stop evaluation but
							// is carried on the final result.
							linksNullException = linksNullException ?? linkOut.Error;
							calc.Push(linkOut.Data);
						}
					}
					else
					{
						var binary = expression as BinaryExpression;
						if (binary != null)
						{
							// The right operand is on top, so b is popped before a.
							var b = calc.Pop();
							var a = calc.Pop();
							evaluateOut = binary.Evaluate(a, b);
						}
						else
						{
							var unary = expression as UnaryExpression;
							if (unary != null)
								evaluateOut = unary.Evaluate(calc.Pop());
							else
							{
								var @if = expression as IfExpression;
								if (@if != null)
								{
									if (@if == IfExpression.IfCondition)
									{
										var a = calc.Pop();
										if (a is Boolean)
										{
											if ((Boolean)a == false)
												ifCondition = 1;
											// The continue skips the evaluateOut check below,
											// which would otherwise dereference null; a true
											// condition simply lets the true branch that follows
											// run.
											continue;
										}
										else
										{
											evaluateOut = new Out<Object>(null, IfExpressionConditionEvaluationError.Default);
										}
									}
									else
									{
										// A '#' is reached in normal mode only after the true
										// branch ran, so the else branch is skipped; a ':' reached
										// here ends an else branch and does nothing.
										if (@if == IfExpression.IfSeparator)
											ifValues = 1;
										continue;
									}
								}
								else if (expression is ArraySeparatorExpression)
								{
									// Trace for 1, 2, 3 (postfix 1 2 3 , ,): 3 is pushed, then 2
									// for the first separator and 1 for the second. The loop stops
									// on the item after them, and prefixIndex-- gives that item
									// back. Read from the top, values gives [1, 2, 3].
									Stack values = new Stack();
									values.Push(calc.Pop());
									while (expression is ArraySeparatorExpression)
									{
										values.Push(calc.Pop());
										expression = prefixIndex < prefixCount ? prefixData[prefixIndex].DataField : null;
										prefixIndex++;
									}
									prefixIndex--;

									evaluateOut = new Out<Object>(values.ToArray());
								}
								else if (expression is FunctionExpression)
								{
									if (FuncParser == null)
										FuncParser = FunctionFactory.Default.Evaluate;
									Object b = calc.Pop();
									// An array built by the separator branch becomes the argument
									// list; any other value is wrapped as a single argument.
									evaluateOut = FuncParser(expression.expression, b as Object[] ?? new[] { b });
								}
							}
						}
						if (evaluateOut.IsValid)
							calc.Push(evaluateOut.Data);
						else
						{
							// The first failing operation ends evaluation, and its error is also
							// stored on the token when setPrefixData is set.
							if (setPrefixData)
								dataExpression.ErrorField = evaluateOut.Error;
							return new Out<Object>(null, evaluateOut.Error);
						}
					}
				}
			}
			// The value left on top is the result, returned with the first link error if there was
			// one.
			return new Out<Object>(calc.Pop(), linksNullException);
		}
	}
}

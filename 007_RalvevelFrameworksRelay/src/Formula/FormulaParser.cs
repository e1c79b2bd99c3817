/*
 * Tokenizes a formula string and converts it to postfix order with an operator stack in
 * shunting-yard style. Separate walks the input once, and the previous non-whitespace token
 * decides whether an operator or an operand is expected. Operands go straight to the postfix list.
 * Operators wait on the stack until a lower-priority operator, ')' or the end of input moves them
 * out. Every token, whitespace included, is recorded in the returned list, but the postfix list is
 * handed out only when no error was flagged. After the first error the rest of the input is still
 * cut into tokens, so GetLinks can report links anywhere in a broken formula.
 */
namespace Ralvevel.Frameworks.Relay.Formula
{
	using System;
	using System.Collections.Generic;

	using Ralvevel.Frameworks.Relay.Formula.Functions;
	using Ralvevel.Frameworks.Relay.Formula.Operations;
	using Ralvevel.Frameworks.Relay.Formula.Values;

	public static class FormulaParser
	{
		/// <summary>
		/// If UndefinedExpression finds no text before a link at index, a link starts exactly
		/// there, so one of the two parsers yields a token whenever index is inside the input.
		/// </summary>
		private static void ParseErrorPart(String input, Int32 index, Int32 length, out DataExpression expression)
		{
			if (!UndefinedExpression.TryParse(input, index, length, out expression))
				LinkExpression.TryParse(input, index, length, out expression);
		}

		public static IEnumerable<String> GetLinks(IEnumerable<Out<DataExpression>> expression)
		{
			foreach (var expressionItem in expression)
			{
				var link = expressionItem.Data as LinkExpression;
				if (link != null)
					yield return link.GetPath();
			}
		}

		public static IEnumerable<String> GetLinks(String formula)
		{
			// Separate returns the token list even when parsing fails, so links are reported for
			// invalid formulas too.
			return GetLinks(Separate(formula));
		}

		public static List<Out<DataExpression>> Separate(String input)
		{
			List<Out<DataExpression>> postNotation;
			return Separate(input, out postNotation);
		}

		public static List<Out<DataExpression>> Separate(String input, out List<Out<DataExpression>> postNotation)
		{
			Int32 inputLength = input == null ? 0 : input.Length;
			if (inputLength == 0)
			{
				postNotation = null;
				// Empty or null input yields one empty UndefinedExpression token carrying
				// FormulaExpectedDataError, and no postfix list.
				return new List<Out<DataExpression>>(1) { new Out<DataExpression>(UndefinedExpression.Default, FormulaExpectedDataError.Default) };
			}
			else
			{
				List<Out<DataExpression>> postNotationList = new List<Out<DataExpression>>(16);
				List<Out<DataExpression>> dataExpression = new List<Out<DataExpression>>(16);
				Stack<Out<DataExpression>> stack = new Stack<Out<DataExpression>>(8);
				DataExpression previous = null;
				DataExpression current = null;
				Boolean hasErrors = false;
				Boolean wasWhitechar = false;
				Int32 index = 0;
				while (index < inputLength)
				{
					Out<DataExpression> token = new Out<DataExpression>(null, null);
					// Once an error is flagged, the rest is tokenized only as undefined text and
					// links, each marked ObjectError.Empty.
					if (hasErrors)
					{
						ParseErrorPart(input, index, inputLength, out current);
						token.Error = ObjectError.Empty;
					}
					else if (!wasWhitechar && WhitespaceExpression.TryParse(input, index, inputLength, out current))
						wasWhitechar = true;
					else
					{
						wasWhitechar = false;
						// After a value or ')' only an operator may follow; anywhere else an
						// operand is expected, which is why a '-' in that position is read as
						// unary Negate.
						if (previous != null && (previous is ValueExpression || previous == GroupExpression.Closed))
						{
							if (BinaryExpression.TryParse(input, index, inputLength, out current))
							{
								var priority = (current as OperationExpression).priority;
								// Operators of equal or higher priority are moved out first, so
								// binaries of equal priority group left to right.
								while (stack.Count > 0 && priority <= (stack.Peek().Data as OperationExpression).priority)
									postNotationList.Add(stack.Pop());
								stack.Push(token);
							}
							else if (GroupExpression.TryParse(input, index, inputLength, out current))
							{
								// Pops operators to the output until '(' is found and dropped;
								// meeting a '?' first, or emptying the stack, means the
								// parentheses do not pair.
								if (stack.Count > 0)
								{
									var tmp = stack.Pop();
									while (tmp.Data != GroupExpression.Open)
									{
										if (tmp.Data == IfExpression.IfCondition)
										{
											tmp.Error = IfExpressionUnpairedOpenError.Default;
											hasErrors = true;
											break;
										}
										postNotationList.Add(tmp);
										if (stack.Count > 0)
											tmp = stack.Pop();
										else
										{
											token.Error = GroupExpressionUnpairedCloseError.Default;
											hasErrors = true;
											break;
										}
									}
								}
								else
								{
									token.Error = GroupExpressionUnpairedCloseError.Default;
									hasErrors = true;
								}
							}
							else if (OperationExpression.TryParse(IfExpression.IfValues, input, index, inputLength, out current))
							{
								// Moves operators out until the matching '?', which is dropped and
								// replaced in the output by the '#' marker IfSeparator. The ':'
								// token itself is pushed and emitted later, closing the else
								// branch.
								while (true)
								{
									if (!hasErrors)
									{
										if (stack.Count == 0)
										{
											token.Error = IfExpressionUnpairedCloseError.Default;
											hasErrors = true;
											break;
										}

										var tmp = stack.Pop();
										var data = tmp.Data;
										if (data == IfExpression.IfCondition)
										{
											postNotationList.Add(new Out<DataExpression>(IfExpression.IfSeparator));
											break;
										}
										else if (data == GroupExpression.Open)
										{
											tmp.Error = GroupExpressionUnpairedOpenError.Default;
											hasErrors = true;
											break;
										}
										else
											postNotationList.Add(tmp);
									}
								}
								stack.Push(token);
							}
							else if (OperationExpression.TryParse(IfExpression.IfCondition, input, index, inputLength, out current))
							{
								var priority = (current as OperationExpression).priority;
								// Strict < keeps operators of equal priority on the stack, so
								// nested conditionals stay open. The '?' goes to the output right
								// after its condition and also stays on the stack to pair with its
								// ':'.
								while (stack.Count > 0 && priority < (stack.Peek().Data as OperationExpression).priority)
									postNotationList.Add(stack.Pop());
								if (current == IfExpression.IfCondition)
									postNotationList.Add(token);
								stack.Push(token);
							}
							else if (ArraySeparatorExpression.TryParse(input, index, inputLength, out current))
							{
								// Separators also use strict <, so in 1, 2, 3 both ',' stay
								// stacked and leave together, giving 1 2 3 , , which the evaluator
								// reads as one array.
								var priority = (current as OperationExpression).priority;
								while (stack.Count > 0 && priority < (stack.Peek().Data as OperationExpression).priority)
									postNotationList.Add(stack.Pop());
								if (current == IfExpression.IfCondition)
									postNotationList.Add(token);
								stack.Push(token);
							}
							else
							{
								// Text that is no operator is still consumed as one token, so the
								// token list covers the whole input.
								ParseErrorPart(input, index, inputLength, out current);
								token.Error = FormulaExpectedOperatorError.Default;
								hasErrors = true;
							}
						}
						else if (LinkExpression.TryParse(input, index, inputLength, out current)
									|| NumberExpression.TryParse(input, index, inputLength, out current)
									|| StringExpression.TryParse(input, index, inputLength, out current)
									|| BooleanExpression.TryParse(input, index, inputLength, out current)
									|| NullExpression.TryParse(input, index, inputLength, out current)
						)
						{
							// The first operand parser that matches wins, with links tried before
							// numbers, strings, booleans and null.
							postNotationList.Add(token);
						}
						else if (OperationExpression.TryParse(GroupExpression.Open, input, index, inputLength, out current))
							stack.Push(token);
						else if (UnaryExpression.TryParse(input, index, inputLength, out current) || FunctionExpression.TryParse(input, index, inputLength, out current))
						{
							// A prefix operator comes before its operand, so no operator on the
							// stack has its operands yet: nothing is moved out.
							stack.Push(token);
						}
						else if (previous != null && ReferenceEquals(previous, GroupExpression.Open) && OperationExpression.TryParse(GroupExpression.Closed, input, index, inputLength, out current))
						{
							// An empty pair '()' drops the '(' and yields a null value; previous
							// becomes Closed, so an operator must follow.
							stack.Pop();
							postNotationList.Add(new Out<DataExpression>(NullExpression.Default));
						}
						else
						{
							// Since a link would have matched above, ParseErrorPart yields
							// undefined text up to the next link.
							ParseErrorPart(input, index, inputLength, out current);
							token.Error = FormulaExpectedDataError.Default;
							hasErrors = true;
						}
					}
					token.Data = current;
					dataExpression.Add(token);
					// The scan advances by each token's text length, so every token consumes at
					// least one character.
					index += current.expression.Length;
					if (!(current is WhitespaceExpression))
						previous = current;
				}
				// previous is still null only when the input held nothing but whitespace.
				if (previous == null)
				{
					dataExpression[0].Error = FormulaExpectedDataError.Default;
					hasErrors = true;
				}
				else if (!(previous is ValueExpression) && previous != GroupExpression.Closed)
				{
					// A formula ending in an operator or '(' gets FormulaExpectedEndError on its
					// last non-whitespace token.
					var lastIndex = dataExpression.Count - 1;
					while (lastIndex >= 0)
					{
						if (dataExpression[lastIndex].Data is WhitespaceExpression)
							lastIndex -= 1;
						else
						{
							dataExpression[lastIndex].Error = FormulaExpectedEndError.Default;
							break;
						}
					}
					hasErrors = true;
				}
				else if (!hasErrors)
				{
					// Remaining operators are emitted; a leftover '(' or '?' has no partner and
					// fails the parse.
					Int32 count = stack.Count;
					while (count-- > 0)
					{
						Out<DataExpression> element = stack.Pop();
						var data = element.Data;
						if (data == GroupExpression.Open)
						{
							element.Error = GroupExpressionUnpairedOpenError.Default;
							hasErrors = true;
							break;
						}
						if (data == IfExpression.IfCondition)
						{
							element.Error = IfExpressionUnpairedOpenError.Default;
							hasErrors = true;
							break;
						}
						postNotationList.Add(element);
					}
				}
				// Any error voids the postfix list, but the token list is always returned.
				postNotation = hasErrors ? null : postNotationList;
				return dataExpression;
			}
		}
	}
}

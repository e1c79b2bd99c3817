/*
 * Recognizes a run of whitespace starting at a given index of a formula string and wraps the exact
 * whitespace text as an expression token. If the character at that index is not whitespace, the
 * result is null and the method returns false.
 */
using System;

namespace Ralvevel.Frameworks.Relay.Formula
{
    public class WhitespaceExpression : DataExpression
    {
        public static bool TryParse(string input, int index, int length, out DataExpression result)
        {
            if (Char.IsWhiteSpace(input, index))
            {
                int start = index + 1;
                // The scan stops at length, not at the string's end, so length bounds the token.
                // For example, input "a  b" at index 1 with length 4 gives start 3 and a two-space
                // token.
                while (start < length && Char.IsWhiteSpace(input, start))
                {
                    start++;
                }

                result = new WhitespaceExpression(input.Substring(index, start - index));
                return true;
            }

            result = null;
            return false;
        }

        private WhitespaceExpression(string expression) :
            base(expression)
        {
        }
    }
}

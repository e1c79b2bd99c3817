/*
 * Represents the comma that separates array items in a formula as one shared operation expression,
 * and recognizes it in the input text.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Operations
{
    public class ArraySeparatorExpression : OperationExpression
    {
        /// <summary>
        /// Private, so Separator is the only instance and every match yields the same reference.
        /// </summary>
        private ArraySeparatorExpression()
            : base(6, ",")
        {
        }

        public static readonly ArraySeparatorExpression Separator = new ArraySeparatorExpression();

        /// <summary>
        /// Looks only at the character at index and does not move past it; an index at or beyond
        /// length returns false with a null result instead of throwing.
        /// </summary>
        public static bool TryParse(string input, int index, int length, out DataExpression result)
        {
            if ((index < length) && (input[index] == ','))
            {
                result = Separator;
                return true;
            }
            else
            {
                result = null;
                return false;
            }
        }
    }
}

/*
 * Recognises the literals true and false at a position in the input and turns each into a constant
 * expression whose value is the matching bool.
 */
using Ralvevel.Frameworks.Relay.Text;

namespace Ralvevel.Frameworks.Relay.Formula.Values
{
    public class BooleanExpression : ValueExpression
    {
        public static bool TryParse(string input, int index, int length, out DataExpression result)
        {
            // "true" is tried before "false". If neither matches, result is null and the method
            // returns false.
            if (input.Include("true", index, length)) 
                result = new BooleanExpression("true");

            else if (input.Include("false", index, length)) 
                result = new BooleanExpression("false");

            else result = null;
            return result != null;
        }

        private BooleanExpression(string expression) : base(expression)
        {
        }

        public override object GetValue()
        {
            return expression == "true";
        }
    }
}

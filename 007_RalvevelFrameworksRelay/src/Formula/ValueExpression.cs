// ReSharper disable once CheckNamespace
namespace Ralvevel.Frameworks.Relay.Formula
{
    public abstract class ValueExpression : DataExpression
    {
        /// <summary>
        /// Yields the constant this expression stands for; BooleanExpression, for instance, returns
        /// a bool.
        /// </summary>
        public abstract object GetValue();

        protected ValueExpression(string expression) : base(expression)
        {
        }
    }
}

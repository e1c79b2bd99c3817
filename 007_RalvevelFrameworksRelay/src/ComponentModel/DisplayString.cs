/*
 * Wraps one string in a value type, exposed read-only as Data.
 */
namespace Ralvevel.Frameworks.Relay.ComponentModel
{

    public struct DisplayString
    {
        public readonly string Data;

        public DisplayString(string data)
        {
            this.Data = data;
        }
    }
}

/*
 * A contract for an equality check against any object, kept separate from Equals.
 */
namespace Ralvevel.Frameworks.Relay
{
    public interface IEqualsUniversal
    {
        bool EqualsUniversal(object obj);
    }
}

/*
 * A contract for objects that can be closed and that report whether they are closed.
 */
namespace Ralvevel.Frameworks.Relay
{
    public interface IClosable
    {
        bool Closed { get; }
        void Close();
    }
}

/*
 * Outcome states of a result; Success is an alias sharing OK's value 0.
 */
namespace Ralvevel.Frameworks.Relay.Models.Results
{
    public enum ResultState
    {
        OK, NotOK, Empty, Error, ExtendError,
        Success = OK
    }
}

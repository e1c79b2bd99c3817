/*
 * A two-value action selector; None is listed first and so is the default zero value.
 */
namespace Ralvevel.Frameworks.Relay.Models.ExternalEvaluators
{
    public enum ExternalActionEnum
    {
        None, Process
    }
}

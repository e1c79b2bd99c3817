namespace Ralvevel.Frameworks.Relay.Models.ExternalEvaluators
{
    /// <summary>
    /// Engine that carries out an external action of one ExternalActionEnum kind.
    /// </summary>
    public interface IExternalActionEngine
    {
    }
}

namespace Ralvevel.Frameworks.Relay.Models.Connectors
{
    /// <summary>
    /// The node within which connectors are joined to each other.
    /// </summary>
    public interface IConnectionRoot
    {
    }
}

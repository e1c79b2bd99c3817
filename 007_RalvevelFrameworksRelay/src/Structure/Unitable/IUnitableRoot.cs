namespace Ralvevel.Frameworks.Relay.Structure.Unitable
{
    /// <summary>
    /// A container that is the root of a unitable tree (a terminal or a group of defences).
    /// </summary>
    public interface IUnitableRoot : IUnitable
    {
    }
}

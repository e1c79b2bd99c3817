namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    /// <summary>
    /// A protection (defence) container: the item type of a defence collection.
    /// </summary>
    public interface IDefendContainer : IUnitable
    {
    }
}

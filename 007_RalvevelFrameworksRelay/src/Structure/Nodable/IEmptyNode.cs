namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    /// <summary>
    /// Marks "no type": Node.EmptyNodeType stands for a node without a derived parent type.
    /// </summary>
    public interface IEmptyNode : INode
    {
    }
}

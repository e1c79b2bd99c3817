namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    /// <summary>
    /// Represents any <see cref="Node"/>
    /// in internal or external for <see cref="Node"/>
    /// structures, that contains in childs any nodes in
    /// any level deep
    /// </summary>
    /// <example>
    /// External structure e.g. <see cref="IconNode"/> as icon
    /// for engine instance, engine items nodes as variables
    /// will be has <see cref="ContextTarget"/> with any icon.
    /// Advanced case in using internal and external icons
    /// for engine or another internal childs nodes</example>
    public interface INodeContext
    {
        /// <summary>
        /// Get a target node, where that node is contains
        /// </summary>
        Node ContextTarget { get; }
    }
}

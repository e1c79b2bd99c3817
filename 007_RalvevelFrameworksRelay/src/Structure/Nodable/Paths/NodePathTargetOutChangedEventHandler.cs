/*
 * An event delegate for a node path target's output change, carrying NodePathTargetOutChangedArgs.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable.Paths
{
    public delegate void NodePathTargetOutChangedEventHandler(object sender, NodePathTargetOutChangedArgs e);
}

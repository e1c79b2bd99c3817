/*
 * Event argument types raised when a node's description, identifier, parent, path or path target
 * changes. Each class only copies its constructor arguments into public readonly fields, so a
 * payload cannot be altered after it is built and handlers read the values as they were when the
 * event was raised.
 */
using System;


using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Frameworks.Relay.Structure.Nodable.Paths;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    public class NodeDescriptionChangedArgs : EventArgs
    {
        public readonly string Description;

        public NodeDescriptionChangedArgs(string description)
        {
            Description = description;
        }
    }
    public class NodeIdenfiterChangedArgs : EventArgs
    {
        public readonly string Id;

        public NodeIdenfiterChangedArgs(string id)
        {
            Id = id;
        }
    }
    /// <summary>
    /// Carries both the old and the new parent, letting a handler undo links to the old one as well
    /// as set up links to the new one.
    /// </summary>
    public class NodeParentChangedArgs : EventArgs
    {
        public readonly Node OldParent;
        public readonly Node NewParent;

        public NodeParentChangedArgs(Node oldParent, Node newParent)
        {
            OldParent = oldParent;
            NewParent = newParent;
        }
    }
}

namespace Ralvevel.Frameworks.Relay.Structure.Nodable.Paths
{
    /// <summary>
    /// Pairs the old and new path strings so listeners can find and replace text that was built
    /// from the old path.
    /// </summary>
    public class NodePathChangedArgs : EventArgs
    {
        public readonly string PreviousPath;
        public readonly string Path;

        public NodePathChangedArgs(string previousPath, string path)
        {
            PreviousPath = previousPath;
            Path = path;
        }
    }
    public class NodePathTargetOutChangedArgs : EventArgs
    {
        public readonly IOut<Node> PreviousTargetOut;
        public readonly IOut<Node> TargetOut;

        public NodePathTargetOutChangedArgs(IOut<Node> previousTargetOut, IOut<Node> targetOut)
        {
            PreviousTargetOut = previousTargetOut;
            TargetOut = targetOut;
        }
    }
}

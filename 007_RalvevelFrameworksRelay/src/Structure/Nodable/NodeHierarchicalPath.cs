using System;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    /// <summary>
    /// Value out args
    /// </summary>
    public class ValueOutArgs : EventArgs
    {
        /// <summary>
        /// Node value out
        /// </summary>
        public readonly IOut ValueOut;

        /// <summary>
        /// Value out args
        /// </summary>
        /// <param name="valueOut">Node value out</param>
        public ValueOutArgs(IOut valueOut)
        {
            // Holds the untyped result that was current when the event was raised. Handlers must
            // not expect it to match the value's later output.
            ValueOut = valueOut;
        }
    }
    /// <summary>
    /// Node hierarchical position changed args
    /// </summary>
    public class NodeHierarchicalPositionChangedArgs : EventArgs
    {
        /// <summary>
        /// Item who changed position
        /// </summary>
        public readonly Node Source;

        /// <summary>
        /// Is added
        /// </summary>
        public readonly bool Added;

        /// <summary>
        /// Node hierarchical path position changed
        /// </summary>
        /// <param name="added">True - added or False - remouved</param>
        /// <param name="source">Node to change</param>
        public NodeHierarchicalPositionChangedArgs(bool added, Node source)
        {
            // Added is true when the node was added and false when it was removed.
            Source = source;

            Added = added;
        }
    }
    /// <summary>
    /// Node hierarchical args
    /// </summary>
    public class NodeHierarchicalIdentiferChangedArgs : EventArgs
    {
        /// <summary>
        /// Source
        /// </summary>
        public readonly Node Source;
        /// <summary>
        /// Final
        /// </summary>
        public readonly bool Final;

        /// <summary>
        /// Note hierarchical mpath args
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="final">Final</param>
        public NodeHierarchicalIdentiferChangedArgs(Node source, bool final)
        {
            // Only stored here; the meaning of Final is defined by the code that raises the event.
            Source = source;
            Final = final;
        }
    }
}

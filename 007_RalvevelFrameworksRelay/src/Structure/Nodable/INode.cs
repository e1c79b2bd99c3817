using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    public delegate void NodeIdenfiterChangedEventHandler(object sender, NodeIdenfiterChangedArgs e);
    public delegate void NodeDescriptionChangedEventHandler(object sender, NodeDescriptionChangedArgs e);
    public delegate void NodeParentChangedEventHandler(object sender, NodeParentChangedArgs e);
    public delegate void NodeHierarchicalIdentiferChangedEventHandler(object sender, NodeHierarchicalIdentiferChangedArgs e);
    public delegate void NodeHierarchicalPositionChangedEventHandler(object sender, NodeHierarchicalPositionChangedArgs e);

    /// <summary>
    /// The core tree node. Content and Properties hold its child nodes, HierarchicalId and
    /// HierarchicalDescription are built from the path through its parents, and the events report
    /// changes to its identity and its place in the tree.
    /// </summary>
    public interface INode : INodeContext, INotifyCollectionChanged, INotifyPropertyChanged, IXSerializable, ICloneable, ILocalizable
    {
        /// <summary>
        /// Get or Set the Namespace of Node's User-View Manager instance
        /// </summary>
        string ViewManagerNamespace { get; set; }
        /// <summary>
        /// Get or Set the extension manager for special view options on data templates
        /// </summary>
        IViewExtensionManager ViewManager { get; set; }
        /// <summary>
        /// Try get on active node and get value from manager
        /// </summary>
        /// <returns></returns>
        IStructureExtensionManager GetActiveExtensionManager();
        /// <summary>
        /// Get or Set the Namespace of Node's import data manager instance
        /// </summary>
        string ImportManagerNamespace { get; set; }
        /// <summary>
        /// Get or Set the extension object for import
        /// </summary>
        IStructureImportExtensionManager ImportManager { get; set; }
        /// <summary>
        /// Get or Set the extension manager for special data templates
        /// </summary>
        string ExtensionManagerNamespace { get; set; }
        /// <summary>
        /// Get or Set the extension manager instance
        /// </summary>
        IStructureExtensionManager ExtensionManager { get; set; }

        string TemplateXml { get; set; }
        IList<Node> Content { get; }
        IList<Node> Properties { get; }
        /// <summary>
        /// Child nodes as an enumeration, separate from the Content and Properties lists.
        /// </summary>
        IEnumerable<Node> ChildNodes { get; }
        string HierarchicalId { get; }
        string Id { get; }
        Node Parent { get; }
        string HierarchicalDescription { get; }
        string Description { get; }
        string DescriptionExtended { get; }
        Type DerivedParentType { get; }
        /// <summary>
        /// DerivedParent and DerivedParentType are separate from Parent and have their own change
        /// event, DerivedParentChanged.
        /// </summary>
        Node DerivedParent { get; }
        Type[] NodesType { get; }

        event NodeIdenfiterChangedEventHandler IdentiferChanged;
        event NodeDescriptionChangedEventHandler DescriptionChanged;
        event NodeParentChangedEventHandler ParentChanged;
        event NodeParentChangedEventHandler DerivedParentChanged;
    }
}

using System;
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable
{
    /// <summary>
    /// This interface for general unit entity
    /// </summary>
    public interface IUnitable: INode
    {
        /// <summary>
        /// Property that fill Template Node's list for any place in structure.
        /// Was designed for using by Plug-Ins only
        /// </summary>
        IList<Node> NodeTemplates { get; }
        /// <summary>
        /// Whether the content can be switched; see IsEditableContent.
        /// </summary>
        bool CanSwitchContent { get; }
        /// <summary>
        /// Get or Set a property value
        /// that be witch on or off
        /// a editability of this instance content 
        /// </summary>
        bool? IsEditableContent { get; set; }
        /// <summary>
        /// This will use in run-mode for inline dynamic context
        /// for conventional test guide way
        /// Make testable container enabled for any mode
        /// </summary>
        bool IsActive { get; set; }
        /// <summary>
        /// Read-only flags that go with IsActive and editability.
        /// </summary>
        BooleanProperty IsActiveDisabled { get; }
        NullableBooleanProperty IsEditable { get; }
        UnitableManagerObject Mode { get; }
        /// <summary>
        /// The constructor flag tells whether the reset is running during construction.
        /// </summary>
        void ResetData(bool constructor);
        void GenerateDefault(bool setData = true);
        event EventHandler IsActiveChanged;
    }
}

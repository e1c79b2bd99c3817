/*
 * A writable node collection with a fixed identifier, whose members must all be exactly of one
 * node type chosen by the overridable GetNodeType. It exposes a one-item, read-only template list
 * holding an instance of that type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Limiters
{
    public class EnumLimiter : Node
    {
        public EnumLimiter(string id, 
            LocalString description = null, 
            LocalString descriptionExtended = null)
            : base(id, description, descriptionExtended)
        {
            _IsReadOnly = false;
            _IsReadOnlyIdentifer = true;

            // GetNodeType is virtual and runs here, so an override such as SchemeGroup's runs
            // before the subclass constructor body. The returned type needs a public parameterless
            // constructor for Activator.
            NodeTemplates = new List<Node> { (Node)Activator.CreateInstance(GetNodeType()) }.AsReadOnly();
        }       

        #region Properties

        public IList<Node> NodeTemplates { get; private set; }

        #endregion        

        #region Node Overrides
        
        protected override string ValidateOperation(Node[] oldItems, Node[] newItems)
        {           
            var value = base.ValidateOperation(oldItems, newItems);
            if (value == null)
                if (newItems.Any(x => !Equals(GetNodeType(), x.GetType())))
                    value = "Коллекция может содержать только элементы типа " + GetNodeType().Name;

            return value;
        }

        #endregion

        #region Virtual Members   

        protected virtual Type GetNodeType()
        {
            return typeof(Models.Enums.EnumItem);
        }

        #endregion
    }
}

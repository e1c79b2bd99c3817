/*
 * Exported unit container for parameters that defaults to no content switching and no content
 * editing and always reports IsAdvanced as true.
 */
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
    [Export(typeof(Node))]
    public class ParametersContainer : UnitContainer
    {
        public ParametersContainer()
            : this("Parameters") { }
        public ParametersContainer(string id, LocalString description = null, LocalString descriptionExtended = null, bool canSwitchContent = false, bool? isEditableContent = false, Type[] nodesType = null, bool isAlwaysSwitchable = false)
            : base(id, description ?? BaseLocalization.Containers.Parameters(), descriptionExtended, canSwitchContent, isEditableContent, nodesType)
        {
            // IsAlwaysSwitchable is kept in this class rather than passed to the base, and its
            // setter goes through SetProperty like the other settable flags here.
            _IsAlwaysSwitchable = isAlwaysSwitchable;
        }

        private bool _IsAlwaysSwitchable;

        public override bool IsAdvanced
        {
            get { return true; }
        }

        public bool IsAlwaysSwitchable
        {
            get { return _IsAlwaysSwitchable; }
            set { SetProperty("IsAlwaysSwitchable", value, ref _IsAlwaysSwitchable); }
        }
    }
}

/*
 * Base for an element, a unitable container whose FillTemplate adds three fixed sub-containers in
 * order: Settings, Inputs and Outputs, each created closed. Settings gets null as its editability
 * while Inputs and Outputs get false. Each is exposed through a property with a private setter, so
 * only this template sets it.
 */
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Elements
{
    public abstract class ElementContainer : UnitableContainer
    {
        public ElementContainer() : this(null)
        { }

        public ElementContainer(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description, descriptionExtended, false, false, false, null, null)
        {
        }

        public SettingsContainer Settings { get; private set; }

        public InputsContainer Inputs { get; private set; }

        public OutputsContainer Outputs { get; private set; }

        protected override void FillTemplate()
        {
            base.FillTemplate();
            Settings = new SettingsContainer("Settings", null, null, false, false, null, false);
            Settings.IsEditable.SetData(null);
            Settings.IsOpen = false;
            Add(Settings);

            Inputs = new InputsContainer("Inputs");
            Inputs.IsEditable.SetData(false);
            Inputs.IsOpen = false;
            Add(Inputs);

            Outputs = new OutputsContainer("Outputs");
            Outputs.IsEditable.SetData(false);
            Outputs.IsOpen = false;
            Add(Outputs);            
        }
    }
}

/*
 * Container for input connector units. The default constructor uses the id "Inputs", a missing
 * description falls back to the localized inputs text, and the only type given to the base as the
 * allowed node type is IInputConnectorUnit.
 */
using System;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
  [Export(typeof(Node))]
  public class InputsContainer : SettingsContainer
  {
    public InputsContainer() : this("Inputs")
    {
    }

    public InputsContainer(string id, LocalString description = null, LocalString descriptionExtended = null, bool canSwitchContent = true, bool? isEditableContent = false, bool isAlwaysSwitchable = false) :
      base(id, description ?? BaseLocalization.Containers.Inputs(), descriptionExtended, canSwitchContent, isEditableContent, new Type[] { typeof(IInputConnectorUnit) }, isAlwaysSwitchable)
    {
      
    }
  }
}

/*
 * OR element: FillTemplate extends the base template with two boolean inputs, Input1 and Input2,
 * and one boolean Output. The input list stays editable but accepts only BooleanInputUnit items.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Elements
{
  [Export(typeof(Node))]
  public class ElementOrContainer : ElementContainer
  {
    /// <summary>
    /// The default constructor hands a null id to the base. Missing descriptions fall back to the
    /// localized OR texts.
    /// </summary>
    public ElementOrContainer() : this(null)
    {
    }

    public ElementOrContainer(string id, LocalString description = null, LocalString descriptionExtended = null) :
      base(id, description ?? BaseLocalization.Unit.Element.OR(), descriptionExtended ?? BaseLocalization.Unit.Element.ORExt())
    {
      
    }

    protected override void FillTemplate()
    {
      base.FillTemplate();

      // The type limit and editability are set before the default inputs are added.
      this.Inputs.NodesType = new[] { typeof(BooleanInputUnit) };
      this.Inputs.IsEditableContent = true;

      this.Inputs.Mode.Evaluate(false, () =>
        {
          // Each label is a copy of the base input text made with a "{0} 1" or "{0} 2" pattern.
          this.Inputs.Add(new BooleanInputUnit("Input1", BaseLocalization.Contacts.Input.Base().Copy("{0} 1")));
          this.Inputs.Add(new BooleanInputUnit("Input2", BaseLocalization.Contacts.Input.Base().Copy("{0} 2")));
        });

      this.Outputs.Add(new BooleanOutputUnit("Output", BaseLocalization.Contacts.Output.Base()));
    }
  }
}

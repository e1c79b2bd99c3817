/*
 * Fixes the plain container to the "Phase" analog type and turns plain mode on. Its template is
 * the base template with the analog type and the fault IsEditable value overridden.
 */
namespace Ralvevel.Library.U.Containers
{
    using Ralvevel;
    using Ralvevel.Frameworks.Relay.Models.Enums;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using Ralvevel.Library.U.Tests;
    using System.ComponentModel.Composition;

    public class DefendUPlainPhase : DefendUPlainBase
    {
        public DefendUPlainPhase()
            : this(null, null, null)
        {
            
        }

        public DefendUPlainPhase(string id, LocalString description = null, LocalString descriptionExtended = null) 
            : base(id, description, descriptionExtended)
        {
            // Set in the constructor, before any template filling; the RP sibling sets false here.
            Mode.IsPlainMode = true;
        }

        protected override void FillTemplate()
        {
            base.FillTemplate();
            ItemHelper.SetData(AnalogType.IsEditable, null);
            // FunctionUFaultConvert maps "Phase" to the fault code "ACUab180", and
            // FunctionUFaultEditableConvert reports it as not selectable.
            ItemHelper.SetData(AnalogType, new EnumItem("Phase"));

            ItemHelper.SetData(Fault.IsEditable, null);
        }
    }
}

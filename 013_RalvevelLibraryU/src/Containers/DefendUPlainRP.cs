/*
 * Fixes the plain container to the "DC_Uab" analog type with "Max" logic and plain mode turned
 * off. It also narrows the kU operate and reset bounds that the base template only activates.
 */
namespace Ralvevel.Library.U.Containers
{
    using Ralvevel;
    using Ralvevel.Frameworks.Relay.Models.Enums;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using Ralvevel.Library.U.Tests;
    using System.ComponentModel.Composition;

    public class DefendUPlainRP : DefendUPlainBase
    {
        public DefendUPlainRP()
            : this(null, null, null)
        {
            
        }

        public DefendUPlainRP(string id, LocalString description = null, LocalString descriptionExtended = null) 
            : base(id, description, descriptionExtended)
        {
            // Unlike DefendUPlainPhase, this container leaves plain mode off even though it shares
            // the plain base template.
            Mode.IsPlainMode = false;
        }

        protected override void FillTemplate()
        {
            base.FillTemplate();
            ItemHelper.SetData(AnalogType.IsEditable, null);
            // "DC_Uab" is one of the analog types for which FunctionUFaultEditableConvert returns
            // false.
            ItemHelper.SetData(AnalogType, new EnumItem("DC_Uab"));

            ItemHelper.SetData(AnalogLogic.IsEditable, null);
            ItemHelper.SetData(AnalogLogic, new EnumItem("Max"));

            ItemHelper.SetData(Fault.IsEditable, null);

            //KUMin и KUMax
            ItemHelper.SetData(kUoperateMin, 0.9);
            ItemHelper.SetData(kUoperateMax, 1.1);

            ItemHelper.SetData(kUresetMin, 0.9);
            ItemHelper.SetData(kUresetMax, 1.1);
        }
    }
}

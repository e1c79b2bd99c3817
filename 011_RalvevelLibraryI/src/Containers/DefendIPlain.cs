/*
 * Plain-mode variant of DefendI whose DerivedParentType is DefendGroupI. It fills the base
 * template and switches it to plain mode. It then gives many units fixed values and sets
 * IsEditable to null on several of them. Finally it adds five tests, each switched to plain mode.
 */
using System;
using System.ComponentModel.Composition;

using Ret = Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Library.I.Containers
{
    public class DefendIPlain : DefendI
    {
        public DefendIPlain() : this(null)
        { }

        /// <summary>
        /// Passes false as the base constructor's last argument and marks Mode as plain.
        /// </summary>
        public DefendIPlain(string id, LocalString description = null, LocalString descriptionExtended = null) : base (id, description, descriptionExtended, false)
        {
            DerivedParentType = typeof(DefendGroupI);
            Mode.IsPlainMode = true;
        }

        protected override void FillTemplate()
        {
            // The base template has to run first, because every later line changes units that must
            // already exist.
            base.FillTemplate();
            SetPlainMode();
            RatingI.Data = new Ret.Numeric.NumericRange(0, 1000, 0.00001);
            RatingT.Data = new Ret.Numeric.NumericRange(0, 360000, 0.0001);


            // For logic, direction, characteristic, frequency, fault and voltage check, IsEditable
            // is set to null, the same value the group's pause formula gives for 'NoPause', and a
            // fixed value follows. The HiddenItems string is passed as it stands.
            AnalogLogic.IsEditable.SetData(null);
            AnalogLogic.SetData(new Ret.Models.Enums.EnumItem("Max"));
            AnalogType.SetData(new Ret.Models.Enums.EnumItem("Phase"));
            AnalogType.HiddenItems.SetData("!Phase;Inphase");

            Direction.IsEditable.SetData(null);
            Direction.SetData(new Ret.Models.Enums.EnumItem("None"));
            Characteristic.IsEditable.SetData(null);
            Characteristic.SetData(Ret.Models.Characteristics.CharacteristicItem.GetIndependent(true));

            Freq.IsEditable.SetData(null);
            Freq.SetData(50.0);

            Kreset.SetData(0.9);
            Ireset.IsActive = true;

            InContacts.IsActive = false;
            dK.IsActive = true;

            Fault.IsEditable.SetData(null);
            UCheck.IsEditable.SetData(null);
            UCheck.SetData(0.0);

            // Each operate and reset factor is activated and given 0.8 or 1.2. Its Formula is then
            // cleared, so only the data set here remains.
            kIoperateMin.IsActive = true;
            kIoperateMin.SetData(0.8);
            kIoperateMin.Formula = null;

            kIoperateMax.IsActive = true;
            kIoperateMax.SetData(1.2);
            kIoperateMax.Formula = null;

            kIresetMin.IsActive = true;
            kIresetMin.SetData(0.8);
            kIresetMin.Formula = null;

            kIresetMax.IsActive = true;
            kIresetMax.SetData(1.2);
            kIresetMax.Formula = null;

            // Each test is put into plain mode before it is added, so all five match the plain
            // container.
            Array.ForEach(new Tests.IBaseTest[] {
                new Tests.IoperateTest(),
                new Tests.IToperateTest(),
                new Tests.IresetTest(),
                new Tests.ITresetTest(),
                new Tests.IGraphTest()
            },
            test =>
            {
                test.SetPlainMode();
                Tests.Add(test);
            });
        }
    }
}

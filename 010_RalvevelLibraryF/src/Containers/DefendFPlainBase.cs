/*
 * Forms a plain-mode variant of DefendF whose parent type is DefendGroupF and whose tests cannot
 * be edited, plus a phase-only subclass. FillTemplate builds the full DefendF template first,
 * switches it to plain mode, widens the voltage and time ratings, and then adds the four F tests
 * after switching each one to plain mode.
 */
using Ralvevel.Library.F.Containers;
using Ralvevel.Library.F.Tests;
using System;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Library.F.Containers
{
    public abstract class DefendFPlainBase : DefendF
    {
        public DefendFPlainBase() : this(null, null, null) { }

        public DefendFPlainBase(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description, descriptionExtended, false)
        {
            // Ties this container to DefendGroupF as its parent type, and Mode.IsPlainMode is set
            // in the constructor, before any FillTemplate call.
            DerivedParentType = typeof(DefendGroupF);
            Mode.IsPlainMode = true;
        }

        protected override void FillTemplate()
        {
            base.FillTemplate();

            SetPlainMode();

            // Voltage range is 0 to 1000 and time range 0 to 360000; the third NumericRange
            // argument is 0.00001 and 0.0001 respectively.
            RatingU.Data = new Frameworks.Relay.Numeric.NumericRange(0, 1000, 0.00001);
            RatingT.Data = new Frameworks.Relay.Numeric.NumericRange(0, 360000, 0.0001);

            FBaseTest[] tests =
            {
                new FoperateTest(),
                new FToperateTest(),
                new FresetTest(),
                new FTresetTest()
            };

            Array.ForEach<FBaseTest>(tests, test =>
            {
                // Each test is switched to plain mode before it is added to Tests.
                test.SetPlainMode();
                Tests.Add(test);
            });
        }
    }

    public class DefendFPlainPhase : DefendFPlainBase
    {
        public DefendFPlainPhase() : this(null, null, null) { }

        public DefendFPlainPhase(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description, descriptionExtended) { }

        protected override void FillTemplate()
        {
            base.FillTemplate();

            ItemHelper.SetData(AnalogType.IsEditable, null);
            // With AnalogType fixed to Phase, the Fault formula in DefendF yields "AN".
            ItemHelper.SetData(AnalogType, new EnumItem("Phase"));
            ItemHelper.SetData(Fault.IsEditable, null);
        }
    }
}

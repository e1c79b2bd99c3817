/*
 * Builds the mode units used by the P tests: a U/I search-mode choice, the analog type, the fault
 * set and a power-on flag. Every call creates a new unit, so each caller, such as
 * PBaseTest.FillMode, gets its own instance.
 */
using System;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;

namespace Ralvevel.Library.P
{
    public static class LibraryPFactory
    {
        public static class Mode
        {
            public static EnumUnit P_search_mode()
            {
                return new EnumUnit("P_search_mode", LibraryLocalization.Common.ChangingOption, null, true, null, new[] {
                    new EnumItem("U", LibraryLocalization.U.Base),
                    new EnumItem("I", LibraryLocalization.I.Base) });
            }

            public static EnumUnit AnalogType()
            {
                // The keys "Phase" and "U1" must stay in step with the cases in
                // FunctionPFaultConvert and the string comparisons in PBaseTest's formulas.
                return LibraryFactory.Mode.AnalogType(null, true,
                    new EnumItem("Phase", LibraryLocalization.Fault.Phase),
                    new EnumItem("U1", LibraryLocalization.Fault.Phase3));
            }

            public static EnumCollectionUnit Fault()
            {
                // All four items are allowed; the fault keys match the values
                // FunctionPFaultConvert can return, "ABC" and "powerUabOutUcIc".
                EnumItem[] emptyItems = { new EnumItem("ABC", LibraryLocalization.Fault.ABC_P), 
                                        new EnumItem("powerUabOutUcIa", LibraryLocalization.Fault.PowerUabOutUcIa_P),
                                        new EnumItem("powerUabOutUcIb", LibraryLocalization.Fault.PowerUabOutUcIb_P), 
                                        new EnumItem("powerUabOutUcIc", LibraryLocalization.Fault.PowerUabOutUcIc_P)};
                
                // Only the first item, "ABC", goes into the default collection, so a new unit
                // starts with just that fault selected.
                EnumCollection def = new EnumCollection();
                def.Add(emptyItems[0]);
                return new EnumCollectionUnit("Fault", LibraryLocalization.Fault.Type, LibraryLocalization.Fault.TypeExt, true, def, emptyItems);
            }

            public static BooleanUnit PowerOn()
            {
                return new BooleanUnit("PowerOn", LibraryLocalization.Common.PowerOn, null, true, false);
            }
        }
    }
}

/*
 * Supplies the F library's shared defaults: the base voltage constant and builders for the analog
 * type selector and the Fault collection. The AnalogType keys Phase, Phase3 and Uab_varUc are the
 * ones tested in DefendF's Fault formula, and the Fault keys it produces must exist among the five
 * Fault items here.
 */
using Ralvevel;
using Ralvevel.Library;
using Ralvevel.Library.F.Containers;
using Ralvevel.Library.F.Tests;
using System;

namespace Ralvevel.Library.F
{
    public static class LibraryFFactory
    {
        /// <summary>
        /// 100 / 3^0.5 is 57.73502..., which rounds to 57.735 at four decimals; the field is public
        /// static and not readonly.
        /// </summary>
        public static double UDefault = Math.Round(100 / Math.Pow(3, 0.5), 4);

        public static class Mode
        {
            public static Frameworks.Relay.Structure.Unitable.Units.Basic.EnumUnit AnalogType()
            {
                // Passes three items, in order Phase, Phase3 and Uab_varUc, to the shared
                // LibraryFactory builder.
                return LibraryFactory.Mode.AnalogType(null, true,
                    new Frameworks.Relay.Models.Enums.EnumItem("Phase", LibraryLocalization.Fault.Phase, null),
                    new Frameworks.Relay.Models.Enums.EnumItem("Phase3", LibraryLocalization.Fault.Phase3, null),
                    new Frameworks.Relay.Models.Enums.EnumItem("Uab_varUc", LibraryLocalization.Fault.PowerDC_Uab_varUc, null)
                    );
            }

            public static Frameworks.Relay.Structure.Unitable.Units.Basic.EnumCollectionUnit Fault()
            {
                // Each call builds a new collection unit with id "Fault" and five items; CN_DC is
                // the key that FBaseTest checks for to choose DC power.
                return new Frameworks.Relay.Structure.Unitable.Units.Basic.EnumCollectionUnit(
                    "Fault", LibraryLocalization.Fault.Type, LibraryLocalization.Fault.TypeExt, true, null, new[] {
                    new Frameworks.Relay.Models.Enums.EnumItem("ABC", LibraryLocalization.Fault.ABC, null),
                    new Frameworks.Relay.Models.Enums.EnumItem("AN", LibraryLocalization.Fault.AN, null),
                    new Frameworks.Relay.Models.Enums.EnumItem("BN", LibraryLocalization.Fault.BN, null),
                    new Frameworks.Relay.Models.Enums.EnumItem("CN", LibraryLocalization.Fault.CN, null),
                    new Frameworks.Relay.Models.Enums.EnumItem("CN_DC", LibraryLocalization.Fault.CN_DC, null)
                });
            }
        }
    }
}

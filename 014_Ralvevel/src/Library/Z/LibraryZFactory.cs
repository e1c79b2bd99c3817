namespace Ralvevel.Library.Z
{
    using Ralvevel.Frameworks.Relay.Models.Enums;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
    using System.Collections.Generic;

    /// <summary>
    /// Builders for the units used by the distance-protection templates. Each call creates new units.
    /// </summary>
    public static class LibraryZFactory
    {
        public static class Mode
        {
            #region Fault
            /// <summary>
            /// Вид КЗ: the seven fault loops of a zone figure (L1-E … L1-L2-L3). The keys go to the
            /// test engine as "Fault@Fault&lt;Id&gt;".
            /// </summary>
            public static EnumCollectionUnit Fault()
            {
                return new EnumCollectionUnit("Fault", LibraryLocalization.Fault.Type, LibraryLocalization.Fault.TypeExt, true, items: new[]
                                                                                   {
                                                                                   new EnumItem("AN", LibraryLocalization.Fault.AN),
                                                                                   new EnumItem("BN", LibraryLocalization.Fault.BN),
                                                                                   new EnumItem("CN", LibraryLocalization.Fault.CN),
                                                                                   new EnumItem("AB", LibraryLocalization.Fault.AB),
                                                                                   new EnumItem("BC", LibraryLocalization.Fault.BC),
                                                                                   new EnumItem("CA", LibraryLocalization.Fault.CA),
                                                                                   new EnumItem("ABC", LibraryLocalization.Fault.ABC)
                                                                                   });
            }
            #endregion

            #region EarthCoefficient
            /// <summary>
            /// Режим коэффициента заземления. The keys are the ones ZBaseTest sends: Z0Z1, RX, kL.
            /// </summary>
            public static EnumUnit EarthCoefficient(string id = "EarthCoefficient", bool isActive = true)
            {
                return new EnumUnit(id, LibraryLocalization.Z.EarthCoefficient.Mode, LibraryLocalization.Z.EarthCoefficient.ModeExt, isActive, null, new[]
                                                                                   {
                                                                                   new EnumItem("Z0Z1", LibraryLocalization.Z.EarthCoefficient.Z0Z1),
                                                                                   new EnumItem("RX", LibraryLocalization.Z.EarthCoefficient.RX),
                                                                                   new EnumItem("kL", LibraryLocalization.Z.EarthCoefficient.KL)
                                                                                   });
            }
            #endregion
        }

        #region AddEarthCoefficient
        /// <summary>
        /// Adds the earth-coefficient mode and its six values to the container; each value is
        /// editable only in its own mode. With derived set, every unit takes the value of the
        /// same-named unit of the parent's settings ("{[@]Settings.…}"), as an element takes the
        /// group's and a test the element's. Returns the added units.
        /// </summary>
        public static List<IUnit> AddEarthCoefficient(Node container, bool derived)
        {
            var result = new List<IUnit>();
            var mode = container.AddUnit(Mode.EarthCoefficient(), null, derived ? "{[@]Settings.EarthCoefficient}" : null);
            result.Add(mode);

            foreach (var item in new[]
                                 {
                                 new { Unit = LibraryFactory.Z.EarthCoefficient.Amplitude(), Key = "Z0Z1" },
                                 new { Unit = LibraryFactory.Z.EarthCoefficient.Angle(), Key = "Z0Z1" },
                                 new { Unit = LibraryFactory.Z.EarthCoefficient.RERL(), Key = "RX" },
                                 new { Unit = LibraryFactory.Z.EarthCoefficient.XEXL(), Key = "RX" },
                                 new { Unit = LibraryFactory.Z.EarthCoefficient.AmplitudeKL(), Key = "kL" },
                                 new { Unit = LibraryFactory.Z.EarthCoefficient.AngleKL(), Key = "kL" }
                                 })
            {
                result.Add(container.AddNumericUnit(item.Unit, null, null,
                    new object[] { mode, " == '" + item.Key + "' ? true : null" },
                    derived ? "{[@]Settings." + item.Unit.Id + "}" : null));
            }
            return result;
        }
        #endregion
    }
}

/*
 * Builds the units used by the U library: the characteristic group, the characteristic list, the
 * analog type, the fault collection and the RC flag. Each method creates a new unit on every call.
 * The ids in AnalogType and Fault are the strings the U.Fault* functions switch on and return, so
 * a renamed id must be changed in both places.
 */
namespace Ralvevel.Library.U
{
    using Ralvevel.Frameworks.Relay.Models.Characteristics;
    using Ralvevel.Frameworks.Relay.Models.Enums;
    using Ralvevel.Frameworks.Relay.Models.Tolerances;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
    using System.Linq;

    public static class LibraryUFactory
    {
        public static class Mode
        {
            #region CharacteristicGroup
            public static CharacteristicGroupUnit CharacteristicGroup(string id = "Characteristic", bool isActive = true)
            {
                // Uses the same default id "Characteristic" as the Characteristic method but
                // defaults to active, while Characteristic defaults to inactive.
                return new CharacteristicGroupUnit(id, LibraryLocalization.Common.Defends, isActive: isActive);
            }
            #endregion

            #region Characteristic
            public static CharacteristicUnit Characteristic(string id = "Characteristic", bool isActive = false)
            {
                // The list holds fourteen items in this order: two independent items (default and
                // false), five user items with the default tag and tags 2 to 5, five more built
                // with false, then ANSI_27 and ANSI_59N from LibraryUCharacteristic.Items.
                return new CharacteristicUnit(id,
                                              new LocalString("T=f(U)"),
                                              LibraryLocalization.Characteristic.OperateEx,
                                              isActive,
                                              characteristics: new[]
                                                               {
                                                               CharacteristicItem.GetIndependent(),
                                                               CharacteristicItem.GetIndependent(false),
                                                               CharacteristicItem.GetUser(),
                                                               CharacteristicItem.GetUser(tag: "2"),
                                                               CharacteristicItem.GetUser(tag:"3"),
                                                               CharacteristicItem.GetUser(tag:"4"),
                                                               CharacteristicItem.GetUser(tag:"5"),
                                                               CharacteristicItem.GetUser(false),
                                                               CharacteristicItem.GetUser(false, tag:"2"),
                                                               CharacteristicItem.GetUser(false, tag:"3"),
                                                               CharacteristicItem.GetUser(false, tag:"4"),
                                                               CharacteristicItem.GetUser(false, tag:"5")
                                                               }.Concat(LibraryUCharacteristic.Items).ToArray());
            }
            #endregion

            #region AnalogType
            public static EnumUnit AnalogType()
            {
                // Six analog types, each handled by an explicit case in FunctionUFaultConvert,
                // FunctionUFaultEditableConvert and FunctionUFaultHiddenItemsConverter; any id not
                // listed there falls to their default branch.
                return LibraryFactory.Mode.AnalogType(isActive: true, items: new[]
                                                                                   {
                                                                                   new EnumItem("Phase", LibraryLocalization.Fault.Phase),
                                                                                   new EnumItem("U1", LibraryLocalization.Fault.U1),
                                                                                   new EnumItem("U1lin", LibraryLocalization.Fault.U1lin),
                                                                                   new EnumItem("U2", LibraryLocalization.Fault.U2),
                                                                                   new EnumItem("U0Sum", LibraryLocalization.Fault.U0Sum),
                                                                                   new EnumItem("DC_Uab", LibraryLocalization.Fault.PowerDC_Uab)
                                                                                   });
            }
            #endregion

            #region Fault
            public static EnumCollectionUnit Fault()
            {
                // Twelve fault ids. "U1", "U1lin", "U2", "U0", "DC_Uab" and "ACUab180" are the
                // possible outputs of FunctionUFaultConvert, and the phase and line ids are the
                // extras in the hidden-items strings.
                return new EnumCollectionUnit("Fault", LibraryLocalization.Fault.Type, LibraryLocalization.Fault.TypeExt, true, items: new[]
                                                                                   {
                                                                                   new EnumItem("U1", LibraryLocalization.Fault.ABC_Phase),
                                                                                   new EnumItem("U1lin", LibraryLocalization.Fault.ABC_Line),
                                                                                   new EnumItem("U2", LibraryLocalization.Fault.U2),
                                                                                   new EnumItem("U0", LibraryLocalization.Fault.U0),
                                                                                   new EnumItem("AN", LibraryLocalization.Fault.AN),
                                                                                   new EnumItem("BN", LibraryLocalization.Fault.BN),
                                                                                   new EnumItem("CN", LibraryLocalization.Fault.CN),
                                                                                   new EnumItem("AB", LibraryLocalization.Fault.AB),
                                                                                   new EnumItem("BC", LibraryLocalization.Fault.BC),
                                                                                   new EnumItem("CA", LibraryLocalization.Fault.CA),
                                                                                   new EnumItem("DC_Uab", LibraryLocalization.Fault.DC_Uab),
                                                                                   new EnumItem("ACUab180", LibraryLocalization.Fault.ACUab180)
                                                                                   });
            }
            #endregion
            
            #region RC
            public static BooleanUnit RC()
            {
                // The unit id is "PowerOn", not "RC", so any lookup by id must use "PowerOn".
                return new BooleanUnit("PowerOn", LibraryLocalization.Common.RC, isActive: true);
            }
            #endregion
        }
    }
}

using System.Linq;

using Ralvevel.Frameworks.Relay.Models.Characteristics;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Schemes;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;

namespace Ralvevel.Library.I
{
	/// <summary>
	/// Класс фабрики элементов I
	/// </summary>
	public static class LibraryIFactory
	{
		/// <summary>
		/// Установка привязок
		/// </summary>
		/// <param name="fault"></param>
		/// <param name="analogType"></param>
		public static void SetFaultBindings(EnumCollectionUnit fault, EnumUnit analogType)
		{
			// значение
			fault.SetFormula("I.FaultConvert(", analogType, ")");

			// скрытые значения
			NullableBooleanProperty isEditable = fault.IsEditable;
			// The hidden-items formula is a chain of ternaries over the analog type, ending in ''.
			// For example, analog type 'Phase' yields '!AN;BN;CN', 'I1' yields 'I216A;I2;I30', and
			// any key not listed yields ''.
			StringProperty hiddenItems = fault.HiddenItems;
			hiddenItems.SetFormula(analogType, " == 'I1' ? 'I216A;I2;I30' : ",
				analogType, " == 'Phase' ? '!AN;BN;CN' : ",
				analogType, " == 'Inphase' ? '!I216A' :",
				analogType, " == 'I2' ? '!I2' : ",
				analogType, " == 'I30' ? '!I30' : ''");
			// The fault stays editable only when the analog type is none of 'I2', 'I30' or
			// 'Inphase'. So 'Phase' or 'I1' gives true, and 'I2' gives false.
			isEditable.SetFormula(analogType, " != 'I2' && ", analogType, " != 'I30' && ", analogType, " != 'Inphase'");
		}

		/// <summary>
		/// Установка привязки схемы
		/// </summary>
		/// <param name="fault"></param>
		/// <param name="scheme"></param>
		public static void SetFaultScheme(EnumCollectionUnit fault, SchemeUnit scheme)
		{
			// состав
			scheme.EnumLimiter.Add(SchemeItem.System("I_Inphase", LibraryLocalization.Scheme.I_Inphase));

			// значение
			scheme.SetFormula(fault, " != 'I216A' ? '' : 'I_Inphase'");
		}

		/// <summary>
		/// Установка привязки плоской схемы
		/// </summary>
		/// <param name="fault"></param>
		/// <param name="scheme"></param>
		public static void SetPlainFaultScheme(EnumCollectionUnit fault, SchemeUnit scheme)
		{
			// состав
			scheme.EnumLimiter.Clear();
			// Clear runs first, so the limiter ends up holding exactly these two items. Without
			// it, an 'I_Inphase' entry added earlier by SetFaultScheme could be listed twice.
			scheme.EnumLimiter.Add(SchemeItem.System("I_Phase", LibraryLocalization.Scheme.I_Phase));
			// Unlike SetFaultScheme, a fault other than 'I216A' maps to 'I_Phase' rather than ''.
			// 'I216A' still maps to 'I_Inphase'.
			scheme.EnumLimiter.Add(SchemeItem.System("I_Inphase", LibraryLocalization.Scheme.I_Inphase));

			// значение
			scheme.SetFormula(fault, " != 'I216A' ? 'I_Phase' : 'I_Inphase'");
		}

		/// <summary>
		/// Класс фабрики элементов режимов тестов
		/// </summary>
		public static class Mode
		{
			/// <summary>
			/// Группа характеристик
			/// </summary>
			public static CharacteristicGroupUnit CharacteristicGroup(string id = "Characteristic", bool isActive = true)
			{
				// The group is created with no items passed (null) and takes its caption from the
				// common localization.
				return new CharacteristicGroupUnit(id, LibraryLocalization.Common.Defends, null, isActive);
			}

			/// <summary>
			/// Характеристика
			/// </summary>
			/// <returns></returns>
			public static CharacteristicUnit Characteristic(string id = "Characteristic", bool isActive = true)
			{
				// Twelve fixed items come first: both independent variants and five user entries
				// for each of the true and false flags. LibraryICharacteristic.Items are then
				// appended after them and the result is materialized into one array.
				return new CharacteristicUnit(
				  id,
				  new LocalString("T=f(I)"),
				  LibraryLocalization.Characteristic.OperateEx,
				  isActive,
				  null,
				  new[]
						{
		  CharacteristicItem.GetIndependent(true),
		  CharacteristicItem.GetIndependent(false),

		  CharacteristicItem.GetUser(true, "User", "1"),
		  CharacteristicItem.GetUser(true, "User", "2"),
		  CharacteristicItem.GetUser(true, "User", "3"),
		  CharacteristicItem.GetUser(true, "User", "4"),
		  CharacteristicItem.GetUser(true, "User", "5"),
		  CharacteristicItem.GetUser(false, "User", "1"),
		  CharacteristicItem.GetUser(false, "User", "2"),
		  CharacteristicItem.GetUser(false, "User", "3"),
		  CharacteristicItem.GetUser(false, "User", "4"),
		  CharacteristicItem.GetUser(false, "User", "5"),
						}.Concat(LibraryICharacteristic.Items).ToArray()
);
			}

			/// <summary>
			/// Признак аналоговой логики
			/// </summary>
			public static EnumUnit AnalogType()
			{
				// Defers to the shared LibraryFactory analog-type builder and supplies five keys.
				// Three of them, 'I1', 'I2' and 'I30', are the same keys as in the Fault unit, and
				// SetFaultBindings compares against all five.
				return LibraryFactory.Mode.AnalogType(isActive: true,
					items: new[]
					{
			new EnumItem              ("Phase",    LibraryLocalization.AnalogLogic.Phase),
			new EnumItem              ("Inphase",  LibraryLocalization.AnalogLogic.Inphase),
			new EnumItem              ("I1",       LibraryLocalization.AnalogLogic.Phase3),

			new EnumItem              ("I2",  LibraryLocalization.Fault.I2),
			new EnumItem              ("I30", LibraryLocalization.Fault.I30),
					});
			}

			/// <summary>
			/// Вид КЗ
			/// </summary>
			/// <returns></returns>
			public static EnumCollectionUnit Fault()
			{
				// Ten keys, always active. SetFaultScheme and SetPlainFaultScheme test for
				// 'I216A', and the hidden-items formula names these same keys.
				return new EnumCollectionUnit(
					"Fault",
					LibraryLocalization.Fault.Type,
					LibraryLocalization.Fault.TypeExt,
					true,
					items: new[]
						{
			new EnumItem              ("I1",    LibraryLocalization.Fault.ABC),
			new EnumItem              ("I216A", LibraryLocalization.Fault.I216A),

			new EnumItem              ("AN", LibraryLocalization.Fault.AN),
			new EnumItem              ("BN", LibraryLocalization.Fault.BN),
			new EnumItem              ("CN", LibraryLocalization.Fault.CN),

			new EnumItem              ("AB", LibraryLocalization.Fault.AB),
			new EnumItem              ("BC", LibraryLocalization.Fault.BC),
			new EnumItem              ("CA", LibraryLocalization.Fault.CA),

			new EnumItem              ("I2",  LibraryLocalization.Fault.I2),
			new EnumItem              ("I30", LibraryLocalization.Fault.I30),
						});
			}

			/// <summary>
			/// Направление
			/// </summary>
			public static EnumUnit Direction(string id = "Direction", bool isActive = true)
			{
				// Three directions. IBaseTest's voltage formula treats 'None' specially.
				return new EnumUnit(
					id,
					LibraryLocalization.Direction.Base,
					LibraryLocalization.Direction.BasePExt,
					isActive,
					items: new[]
						{
			new EnumItem              ("None",    LibraryLocalization.Direction.None),
			new EnumItem              ("Forward", LibraryLocalization.Direction.Forward),
			new EnumItem              ("Back",    LibraryLocalization.Direction.Back)
						});
			}
		}
	}
}

using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.SequencerPresentation;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized
{
	/// <summary>
	/// Настройка последовательности
	/// </summary>
	[Export(typeof(Node))]
	public class SequencerSettingsUnit : Unit<SequencerData>
	{
		/// <summary>
		/// конструктор
		/// </summary>
		public SequencerSettingsUnit()
			: this(null) { }

		/// <summary>
		/// конструктор
		/// </summary>
		public SequencerSettingsUnit(	string id,
										LocalString description = null,
                                        LocalString descriptionExtended = null,
										bool isActive = true,
										SequencerData data = null)
			: base(	id ?? "Settings",
					description ?? BaseLocalization.Common.Tuning(),
					descriptionExtended,
					isActive,
					data) { }

		/// <summary>
		/// Проверяет и корректирует данные.
		/// </summary>
		/// <param name="value">значение для установки в данные</param>
		/// <returns>корректный результат</returns>
		protected override SequencerData CoerceSetData(SequencerData value)
		{
            // Null is replaced with empty settings so OnGetTestData can always read Data.XML.
            return value ?? new SequencerData();
		}

		/// <summary>
		/// Always reporting a default value means the settings count as default no matter what they
		/// contain.
		/// </summary>
		protected override bool HasDefaultValueData()
		{
			return true;
		}

		/// <summary>
		/// true, если элемент не позволяет вносить данные, но существует способ какого-либо влияния на работу источника данных.
		/// </summary>
		public override bool IsFixedDataSource { get { return true; } }
	}
}

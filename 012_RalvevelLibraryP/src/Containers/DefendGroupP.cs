/*
 * Defines a group container, exported under the Node contract in category P, whose template lays
 * out shared settings and parameters and whose default children are DefendP elements. FillTemplate
 * runs the base template first and then appends units in a fixed order, each SeparateUnit header
 * followed by the units placed under it, so the order of the calls sets the layout. The nominal
 * current and voltage units take their fourth argument from m_dMaxI and m_dMaxU as they stand when
 * FillTemplate runs.
 */
namespace Ralvevel.Library.P.Containers
{
	using System.ComponentModel;
	using System.ComponentModel.Composition;
	using Frameworks.Relay.Structure.Nodable;
	using Frameworks.Relay.Structure.Unitable.Containers.Basic;
	using Frameworks.Relay.Structure.Unitable.Units;
	using Frameworks.Relay.Structure.Unitable.Units.Basic;

	[Export(typeof(Node))]
	[Description("Group")]
	[Category("P")]
	public partial class DefendGroupP : DefendGroupContainer
	{
		#region Fields

		/// <summary>
		/// Read only inside FillTemplate and both start at 0; the value is passed as a double, so a
		/// change made after the template is filled does not reach the units already created.
		/// </summary>
		public double m_dMaxI = 0;
		public double m_dMaxU = 0;

		#endregion

		#region Constructors

		public DefendGroupP() : this("GroupP", null, null, true)
		{ }

		public DefendGroupP(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableDefends = null)
			: base(id, description, descriptionExtended, isEditableDefends)
		{ }

		#endregion

		#region Overrides

		#region Container

		protected override void FillTemplate()
		{
			base.FillTemplate();

			LibraryHelper.AddUnit<SeparateUnit>(Settings, LibraryFactory.Group.AnalogValues);
				LibraryHelper.AddNumericUnit(Settings, LibraryFactory.I.Nom(null, true, 0, m_dMaxI));
				LibraryHelper.AddNumericUnit(Settings, LibraryFactory.U.Nom(null, true, 0, m_dMaxU));

			LibraryHelper.AddUnit<SeparateUnit>(Settings, LibraryFactory.Group.Tolerances);
				// The I, U and P tolerances pass their transformer units, while Kr, T and Phi pass
				// null in that slot.
				LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.I.Tolerance(null, true), TransformerI, null);
				LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.U.Tolerance(null, true), TransformerU, null);
				LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.P.Tolerance(null, true), TransformerP, null);
				LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.Kr.Tolerance(null, true), null, null);
				LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.T.Tolerance(null, true), null, null);
				LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.Phi.Tolerance(null, true), null, null);

			LibraryHelper.AddUnit<SeparateUnit>(Settings, LibraryFactory.Group.OutContacts);
				LibraryHelper.AddUnit<InContactCollectionUnit>(Settings, LibraryFactory.Contacts.InCollection(null, true));

			LibraryHelper.AddUnit<SeparateUnit>(Parameters, LibraryFactory.Group.AnalogValues);
				LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.Power(null, true, 120));

			LibraryHelper.AddUnit<SeparateUnit>(Parameters, LibraryFactory.Group.Times);
				LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(null, true, 0.2), RatingT);
				LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(null, true, 0.2), RatingT);
		}

		protected override void GenerateDefaultItems(bool setData)
		{
			// DefendP is the only type offered for the default child defends.
			GenerateDefault(Defends, true, setData, new[] { typeof(DefendP) });
		}
		#endregion

		#endregion
	}
}

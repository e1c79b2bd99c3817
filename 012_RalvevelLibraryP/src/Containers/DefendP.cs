/*
 * Defines a single protection element of category P, exported as a Node, whose template builds its
 * settings, its parameters and the formulas linking them, and whose default items are five tests.
 * FillTemplate runs after the base template and keeps several of the units it creates in
 * properties such as Freq, Kreset and the tolerance units, so a subclass can change them once
 * base.FillTemplate has returned. The protected Set helpers write formulas into a test's named
 * parameters, each formula a braced path from that parameter to a node of this element.
 */
namespace Ralvevel.Library.P.Containers
{
	using System.ComponentModel;
	using System.ComponentModel.Composition;
	using Frameworks.Relay.Numeric;
	using Frameworks.Relay.Structure.Nodable;
	using Frameworks.Relay.Structure.Nodable.Paths;
	using Frameworks.Relay.Structure.Unitable.Containers;
	using Frameworks.Relay.Structure.Unitable.Containers.Abstract;
	using Frameworks.Relay.Structure.Unitable.Units.Basic;

	[Description("Defend")]
	[Category("P")]
	[Export(typeof(Node))]
	public partial class DefendP : DefendContainer
	{
		#region Properties

		#region LogicSignals

		public EnumUnit AnalogLogic { get; private set; }
		public EnumUnit AnalogType { get; private set; }
		public CharacteristicUnit Characteristic{ get; private set; }
		protected NumericUnit Ureset { get; private set; }
		protected NumericUnit Kreset { get; private set; }
		protected InContactCollectionUnit InContacts { get; private set; }
		protected EnumCollectionUnit Fault { get; private set; }
		protected ToleranceUnit dU { get; private set; }
		protected ToleranceUnit dK { get; private set; }
		protected ToleranceUnit dS { get; private set; }
		protected ToleranceUnit dI { get; private set; }
		protected NumericUnit Phi { get; private set; }
		protected NumericUnit Freq { get; private set; }

		#endregion

		#endregion

		#region Fields

		#region MaximalValues

		/// <summary>
		/// Passed as the fourth argument of the nominal current and voltage units when FillTemplate
		/// runs; the group container has its own fields with the same names.
		/// </summary>
		public double m_dMaxI = 0;
		public double m_dMaxU = 0;

		#endregion

		protected EnumUnit TestAlgorithm;

		#endregion

		#region Constructors

		public DefendP() : this(null, null, null, true)
		{ }

		public DefendP(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableTests = null)
			: base(id, description, descriptionExtended, isEditableTests)
		{ }

		#endregion

		#region Overrides

		#region Container

		protected override void FillTemplate()
		{
			base.FillTemplate();

			// The final string argument has the same braced form as the formulas the helpers below
			// build, here naming a Settings or Parameters entry.
			LibraryHelper.AddNumericUnit(Settings, LibraryFactory.I.Nom(null, true, 0, m_dMaxI), null, null, null, "{[@]Settings.Inom}");
			LibraryHelper.AddNumericUnit(Settings, LibraryFactory.U.Nom(null, true, 0, m_dMaxU), null, null, null, "{[@]Settings.Unom}");
			Freq = LibraryHelper.AddNumericUnit(Settings, LibraryFactory.F.Base(null, true, 50), RatingF);

			AnalogType = LibraryHelper.AddUnit<EnumUnit>(Settings, LibraryPFactory.Mode.AnalogType());

			LibraryHelper.AddUnit<SeparateUnit>(Settings, LibraryFactory.Group.AnalogValues);
				Phi = LibraryHelper.AddNumericUnit(Settings, LibraryFactory.Phi.MCh(null, true, 70));
				LibraryHelper.AddNumericUnit(Settings, LibraryFactory.Phi.Sector(null, true, 175));
				LibraryHelper.AddNumericUnit(Settings, LibraryFactory.P.Operate(null, true, 3), RatingP, TransformerP);
				Kreset = LibraryHelper.AddNumericUnit(Settings, LibraryFactory.Kr.Reset(null, true, 0.6));
					
			LibraryHelper.AddUnit<SeparateUnit>(Settings, LibraryFactory.Group.Times);
				LibraryHelper.AddNumericUnit(Settings, LibraryFactory.T.Operate(null, true, 0.05), RatingT);
				LibraryHelper.AddNumericUnit(Settings, LibraryFactory.T.Reset(null, null, true, 0.05), RatingT);
				LibraryHelper.AddNumericUnit(Settings, LibraryFactory.T.Switch(null, true, 0.05), RatingT);

			LibraryHelper.AddUnit<SeparateUnit>(Settings, LibraryFactory.Group.Tolerances);
				dI = LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.I.Tolerance(null, true), TransformerI, null, "{[@]Settings.dI}");
				dU = LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.U.Tolerance(null, true), TransformerU, null, "{[@]Settings.dU}");
				dS = LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.P.Tolerance(null, true), TransformerP, null, "{[@]Settings.dP}");
				dK = LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.Kr.Tolerance(null, true), null, null, "{[@]Settings.dK}");
				LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.T.Tolerance(null, true), null, null, "{[@]Settings.dT}");
			 	LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.Phi.Tolerance(null, true), null, null, "{[@]Settings.dPhi}");

			LibraryHelper.AddUnit<SeparateUnit>(Settings, LibraryFactory.Group.OutContacts);
				LibraryHelper.AddUnit<InContactCollectionUnit>(Settings, LibraryFactory.Contacts.InCollection(null, true), null, "{[@]Settings.InContacts}");
			
			LibraryHelper.AddUnit<SeparateUnit>(Settings, LibraryFactory.Group.InContact);
				LibraryHelper.AddUnit<OutContactUnit>(Settings, LibraryFactory.Contacts.Out(null, true));

			// AnalogType is created earlier because Fault's formulas read it, and Fault comes
			// before the Upower unit whose editability formula reads Fault.
			Fault = LibraryHelper.AddUnit<EnumCollectionUnit>(Parameters, LibraryPFactory.Mode.Fault());

			ItemHelper.SetFormula(Fault, "P.FaultConvert(", AnalogType, ")");
			// Taken together: when AnalogType is 'U1', Fault is not editable and its hidden items
			// are '!ABC'; for any other value it is editable and hides 'ABC'.
			ItemHelper.SetFormula(Fault.IsEditable, AnalogType, "!= 'U1'");
			ItemHelper.SetFormula(Fault.HiddenItems, AnalogType, "== 'U1' ? '!ABC': 'ABC'");

			LibraryHelper.AddUnit<SeparateUnit>(Parameters, LibraryFactory.Group.AnalogValues);
				var p = LibraryHelper.AddNumericUnit(Parameters, 
				                                     LibraryFactory.U.Power(null, true, 0), null, null, null, 
				                                     "{[@]Parameters.Upower}", true);
				// Yields true when Fault differs from 'ABC' and null when it equals 'ABC'.
				ItemHelper.SetFormula(p.IsEditable, Fault, " != 'ABC'?true:null");

			LibraryHelper.AddUnit<SeparateUnit>(Parameters, LibraryFactory.Group.Times);
				LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(null, true, 0.2), RatingT, null, null, "{[@]Parameters.TNL}");
				LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(null, true, 0.2), RatingT, null, null, "{[@]Parameters.TPause}");
		}

		protected override void GenerateDefaultItems(bool setData)
		{
			// The second argument is false here, whereas the group passes true for its defends.
			UnitableContainer.GenerateDefault(Tests, false, setData, 
		                                  new [] 
		                                  { typeof(Tests.PoperateTest),
			                                typeof(Tests.PToperateTest),
			                                typeof(Tests.PresetTest),
			                                typeof(Tests.PTresetTest),
			                                typeof(Tests.PPhiTest)
			                              });
		}

		/// <summary>
		/// Builds each formula as a factor times a braced path: for stStart '0.5' and a path text
		/// T, Start gets 0.5*{T}, and Finish is built the same way from stFinish. The path is
		/// computed per item, from the parameter x to node, so it stays relative to where the
		/// parameter sits.
		/// </summary>
		protected void SetDiapazon(Tests.PBaseTest test, Node node, string stStart, string stFinish, string stStep)
		{
			ItemHelper.SetFormula(test.Parameters.GetChild<IItem>("Start"), x => stStart + "*{" + NodePath.GetPath(x, node, false) + "}");
			ItemHelper.SetFormula(test.Parameters.GetChild<IItem>("Finish"), x => stFinish + "*{" + NodePath.GetPath(x, node, false) + "}");
		}

		/// <summary>
		/// The suffix st picks the parameter pair by name, so st 'P' targets SettingP and
		/// ToleranceP; each gets a formula that is only the braced path to the Setting or the
		/// Tolerance node.
		/// </summary>
		protected void SetFormulaTolerance(Tests.PBaseTest test, string st, Node Setting, Node Tolerance)
		{
			ItemHelper.SetFormula(test.Parameters.GetChild<IItem>("Setting"+st),
			                             x => "{" + NodePath.GetPath(x, Setting, false) + "}");

			ItemHelper.SetFormula(test.Parameters.GetChild<IItem>("Tolerance"+st),
			                             x => "{" + NodePath.GetPath(x, Tolerance, false) + "}");
		}

		/// <summary>
		/// Looks up INoLoad and UNoLoad by name both in the test's parameters and in this element's
		/// Parameters, then binds each test parameter to the element's node of the same name.
		/// </summary>
		protected void SetFormulaUIxx(Tests.PBaseTest test)
		{
			ItemHelper.SetFormula(test.Parameters.GetChild<IItem>("INoLoad"), 
			                      x => "{" + NodePath.GetPath(x, Parameters.GetChild<Node>("INoLoad"), false) + "}");
			ItemHelper.SetFormula(test.Parameters.GetChild<IItem>("UNoLoad"),
			                      x => "{" + NodePath.GetPath(x, Parameters.GetChild<Node>("UNoLoad"), false) + "}");
		}
		#endregion

		#endregion
	}
}

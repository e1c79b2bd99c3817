/*
 * Builds a phase-angle test node for category P, exported through MEF as a Node. FillAnalog
 * creates the angle and sector units and pairs of no-load and fault current and voltage units, and
 * FillTime creates the stage durations. FillInterpretation and FillTestResults each register two
 * numeric sets, one with a blank postfix for the angle and one with "Width" for the sector.
 * FillTestDataConverter copies values out of the parameters dictionary under the keys the
 * converter expects. SetPlainMode relies on the phi and phi_sector fields that FillAnalog assigns.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xml;

using Ralvevel.Frameworks.Relay.Models.Measures;

using Ralvevel.Library.Tests;

namespace Ralvevel.Library.P.Tests
{
	[Category("P")]
	[Description("PPhiTest")]
	[Export(typeof(Node))]
	public class PPhiTest: PBaseTest
	{
		#region constructor hierarchy
		/// <summary>
		/// When no descriptions are given, the parameterless form passes the id "PPhiTest" and the
		/// angle characteristic texts.
		/// </summary>
		public PPhiTest(): this("PPhiTest") { }
		public PPhiTest(string id,
		                LocalString description = null,
		                LocalString descriptionExtended = null):
			base(id,
		         description ?? LibraryLocalization.Phi.MCh,
		         descriptionExtended ?? LibraryLocalization.Phi.MChExt)
		{
		}
		#endregion
		
		#region descendetnts (public)
		public NumericUnit SettingW;
		public ResultNumericUnit ResultW;
		public ToleranceUnit ToleranceW;
		#endregion
		
		#region descentents (private)
		/// <summary>
		/// These are kept as fields because SetPlainMode needs them, and they are null until
		/// FillAnalog has run.
		/// </summary>
		private NumericUnit phi, phi_sector;
		#endregion
		
		#region augmentation
		protected override void FillAnalog()
		{
			base.FillAnalog();
			
			// Angle and sector start from Settings.Phi and Settings.PhiSector, and
			// isEditableFormula "true" lets the user change them; the step unit has no formula.
			phi = LibraryHelper.AddNumericUnit(Parameters,
			                     LibraryFactory.Phi.UI(),
			                     derivedFormula: "{[@]Settings.Phi}", isEditableFormula: "true");
			phi_sector = LibraryHelper.AddNumericUnit(Parameters,
			                            LibraryFactory.Phi.Sector(),
			                            derivedFormula: "{[@]Settings.PhiSector}", isEditableFormula: "true");
			LibraryHelper.AddNumericUnit(Parameters,
			               LibraryFactory.Phi.Step());
			
			// The no-load current has no derived formula, while the fault current follows
			// Settings.Inom; both are scaled through RatingI and TransformerI.
			NumericUnit Inl = LibraryHelper.AddNumericUnit(Parameters,
			                                 LibraryFactory.I.NL(),
			                                 RatingI, TransformerI);
			NumericUnit Isc = LibraryHelper.AddNumericUnit(Parameters,
			                                 LibraryFactory.I.SC(),
			                                 RatingI, TransformerI,
			                                 derivedFormula: "{[@]Settings.Inom}", isEditableFormula: "true");
			// Groups the no-load and fault currents as one wrapper; the voltage wrapper below
			// uses its own id "WrapperU".
			LibraryHelper.AddUnit(Parameters,
			        LibraryFactory.Wrapper.Numeric("WrapperI",
			                       Inl, Isc));
			
			// The voltage pair mirrors the current pair, with the fault voltage following
			// Settings.Unom.
			NumericUnit Unl = LibraryHelper.AddNumericUnit(Parameters,
			                                 LibraryFactory.U.NL(),
			                                 RatingU, TransformerU);
			NumericUnit Usc = LibraryHelper.AddNumericUnit(Parameters,
			                                 LibraryFactory.U.SC(),
			                                 RatingU, TransformerU,
			                                 derivedFormula: "{[@]Settings.Unom}", isEditableFormula: "true");
			LibraryHelper.AddUnit(Parameters,
			        LibraryFactory.Wrapper.Numeric("WrapperU",
			                       Unl, Usc));
		}
		#endregion
		#region temporal conditions
		protected override void FillTime()
		{
			// The no-load and pause durations copy Parameters.TNL and Parameters.TPause, with data
			// 1 passed to the factory.
			NumericUnit Tnonload = LibraryHelper.AddNumericUnit(Parameters,
			                                     LibraryFactory.T.NL(data: 1),
			                                     RatingT,
			                                     derivedFormula: "{[@]Parameters.TNL}");
			// The fault duration is the expected operate time plus a 20% margin and 0.1, so
			// Toperate 0.5 gives 1.2*0.5+0.1 = 0.7.
			NumericUnit Tsc = LibraryHelper.AddNumericUnit(Parameters,
			                                LibraryFactory.T.SC(range: null),
			                                RatingT,
			                                derivedFormula: "1.2*{[@]Settings.Toperate} + 0.1");
			NumericUnit Tpause = LibraryHelper.AddNumericUnit(Parameters,
			                                   LibraryFactory.T.Pause(data: 1),
			                                   RatingT,
			                                   derivedFormula: "{[@]Parameters.TPause}");
			LibraryHelper.AddUnit(Parameters,
			        LibraryFactory.Wrapper.Numeric("WrapperT",
			                       Tnonload, Tsc, Tpause));
		}
		#endregion
		#region interpretation
		protected override void FillInterpretation()
		{
			// Both sets share the tolerance Settings.dPhi and pass no range source, and they
			// differ only by postfix and setting formula.
			LibraryTestHelper.FillInterpretationMultiNumeric(
				this,
				LibraryLocalization.Phi.MCh,
				Measure.Angle,
				idPostfix: "",
				rangeSource: null,
				settingDerivedFormula: "{[@]Settings.Phi}",
				toleranceDerivedFormula: "{[@]Settings.dPhi}");
			LibraryTestHelper.FillInterpretationMultiNumeric(
				this,
				LibraryLocalization.Phi.Sector,
				Measure.Angle,
				idPostfix: "Width",
				rangeSource: null,
				settingDerivedFormula: "{[@]Settings.PhiSector}",
				toleranceDerivedFormula: "{[@]Settings.dPhi}");
			
		}
		#endregion
		
		#region results
		protected override void FillTestResults(XMLTestResults results)
		{
			// The postfixes "" and "Width" are the same ones used in FillInterpretation, and both
			// calls pass ConvertFault and false.
			LibraryTestHelper.FillResultMultiNumeric(
				this, results,
				"Phi",
				ConvertFault,
				"", false);
			LibraryTestHelper.FillResultMultiNumeric(
				this, results,
				"PhiSector",
				ConvertFault,
				"Width", false);
		}
		#region interface converter
		protected override void FillTestDataConverter
			(XMLTestConverter data,
			 Dictionary<string, object> parameters,
			 Dictionary<string, object> results)
		{
			base.FillTestDataConverter(data, parameters, results);
			
			// The Dictionary indexer throws KeyNotFoundException for an absent key, so the ids
			// "Phi", "PhiSector", "INL", "UNL", "ISC", "USC", "PhiStep", "TNL", "TSC" and "TPause"
			// must all be present; the sector goes out under "PhiWidth".
			data.Settings.Add("Phi", parameters["Phi"]);
			data.Settings.Add("PhiWidth", parameters["PhiSector"]);
			data.Settings.Add("INoLoad", parameters["INL"]);
			data.Settings.Add("UNoLoad", parameters["UNL"]);
			
			data.Parameters.Add("Phi@CheckTest", "ON");
			data.Parameters.Add("Phi@SearchPhi", "ON");
			// The no-load values above go into Settings, while the fault current and voltage
			// become the search inputs here.
			data.Parameters.Add("Phi@I", parameters["ISC"]);
			data.Parameters.Add("Phi@U", parameters["USC"]);
			// The step is converted to double before being multiplied, so a step of 0.5 gives an
			// accuracy of 2.5.
			data.Parameters.Add("Phi@Accuracy", ConvertionHelper.ConvertTo<double>(parameters["PhiStep"]) * 5);
			data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
			data.Parameters.Add("Time@SC", parameters["TSC"]);
			data.Parameters.Add("Time@Pause", parameters["TPause"]);
		}
		#endregion
		#endregion

		#region modes
		public override void SetPlainMode()
		{
			base.SetPlainMode();
			
			// Parameters is indexed by the ids "SettingWidth" and "ToleranceWidth"; the as cast
			// gives null when the found object is not IUnitable.
			UnitableHelper.SetIsEditable(null,
			                             Parameters["SettingWidth"] as IUnitable,
			                             Parameters["ToleranceWidth"] as IUnitable,
			                             phi, phi_sector);
		}
		#endregion
	}
}

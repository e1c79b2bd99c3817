/*
 * Builds a reset-time test node for category P, exported through MEF as a Node. FillAnalog creates
 * pairs of fault and reset units for current, voltage and angle, and FillTime creates the fault,
 * reset and pause durations. Interpretation and results use one time set tied to Settings.Treset
 * and bounded by RatingT. FillTestDataConverter sends the fault values as the initial state and
 * the reset values as the final state. SetPlainMode uses the two angle fields assigned in
 * FillAnalog.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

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
	[Description("PTresetTest")]
	[Export(typeof(Node))]
	public class PTresetTest: PBaseTest
	{
		#region constructor hierarchy
		/// <summary>
		/// When no descriptions are given, the parameterless form passes the id "PTresetTest" and
		/// the reset-time texts.
		/// </summary>
		public PTresetTest(): this("PTresetTest") { }
		public PTresetTest(string id,
		                  LocalString description = null,
		                  LocalString descriptionExtended = null):
			base(id,
		         description ?? LibraryLocalization.T.Reset,
		         descriptionExtended ?? LibraryLocalization.T.ResetExt)
		{
		}
		#endregion
		
		#region descentents (private)
		/// <summary>
		/// These are kept so SetPlainMode can reach them, and they stay null until FillAnalog runs.
		/// </summary>
		private NumericUnit phisc, phi_reset;
		#endregion
		
		#region augmentation
		protected override void FillAnalog()
		{
			base.FillAnalog();
			
			// The fault current follows Settings.Inom, while the reset current has no formula and
			// carries the full reset description.
			NumericUnit Isc = LibraryHelper.AddNumericUnit(Parameters,
			                                 LibraryFactory.I.SC(),
			                                 RatingI, TransformerI,
			                                 derivedFormula: "{[@]Settings.Inom}", isEditableFormula: "true");
			NumericUnit Ireset = LibraryHelper.AddNumericUnit(Parameters,
			                                    LibraryFactory.I.Reset(description: LibraryLocalization.I.ResetFull),
			                                    RatingI, TransformerI);
			LibraryHelper.AddUnit(Parameters,
			        LibraryFactory.Wrapper.Numeric("WrapperI",
			                                       Isc, Ireset));
			
			// The voltage pair follows the same pattern, with the fault voltage derived from
			// Settings.Unom.
			NumericUnit Usc = LibraryHelper.AddNumericUnit(Parameters,
			                                 LibraryFactory.U.SC(),
			                                 RatingU, TransformerU,
			                                 derivedFormula: "{[@]Settings.Unom}", isEditableFormula: "true");
			NumericUnit Ureset = LibraryHelper.AddNumericUnit(Parameters,
			                                    LibraryFactory.U.Reset(description: LibraryLocalization.U.ResetFull),
			                                    RatingU, TransformerU);
			LibraryHelper.AddUnit(Parameters,
			        LibraryFactory.Wrapper.Numeric("WrapperU",
			                                       Usc, Ureset));
			
			// Both angle units derive from Settings.Phi, so the angle is the same in the fault and
			// reset states unless one of them is edited.
			phisc = LibraryHelper.AddNumericUnit(Parameters,
			                                   LibraryFactory.Phi.SC(),
			                                   derivedFormula: "{[@]Settings.Phi}");
			phi_reset = LibraryHelper.AddNumericUnit(Parameters,
			                                       LibraryFactory.Phi.Reset(description: LibraryLocalization.Phi.ResetFull),
			                                   derivedFormula: "{[@]Settings.Phi}");
			LibraryHelper.AddUnit(Parameters,
			        LibraryFactory.Wrapper.Numeric("WrapperPhi",
			                                       phisc, phi_reset));
		}
		#endregion
		#region temporal conditions
		protected override void FillTime()
		{
			// The fault duration is 1.2*Toperate+0.1, so Toperate 0.5 gives 0.7.
			NumericUnit Tsc = LibraryHelper.AddNumericUnit(Parameters,
			                                LibraryFactory.T.SC(range: null),
			                                RatingT,
			                                derivedFormula: "1.2*{[@]Settings.Toperate} + 0.1");
			// The reset duration uses the same margin on the reset setting, so Treset 2 gives
			// 1.2*2+0.1 = 2.5.
			NumericUnit Treset = LibraryHelper.AddNumericUnit(Parameters,
			                                    LibraryFactory.T.Reset(description: LibraryLocalization.T.ResetFull),
			                                RatingT,
			                                derivedFormula: "1.2*{[@]Settings.Treset} + 0.1");
			// The pause unit is not stored and is not part of WrapperT; its value comes from
			// Parameters.TPause, and the converter reads it as "TPause".
			LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT, derivedFormula: "{[@]Parameters.TPause}");
			LibraryHelper.AddUnit(Parameters,
			        LibraryFactory.Wrapper.Numeric("WrapperT",
			                                       Tsc, Treset));
		}
		#endregion
		#region interpretation
		protected override void FillInterpretation()
		{
			// This set takes its range from RatingT and its tolerance from Settings.dT, against
			// the reset setting.
			LibraryTestHelper.FillInterpretationMultiNumeric(
				this,
				LibraryLocalization.T.Reset, Measure.Time,
				idPostfix: "",
				rangeSource: RatingT,
				settingDerivedFormula: "{[@]Settings.Treset}",
				toleranceDerivedFormula: "{[@]Settings.dT}");
		}
		#endregion
		
		#region results
		protected override void FillTestResults(XMLTestResults results)
		{
			// The result id "Treset" and the blank postfix match the interpretation set.
			LibraryTestHelper.FillResultMultiNumeric(
				this, results,
				"Treset",
				ConvertFault,
				"", false);
		}
		#region interface converter
		protected override void FillTestDataConverter
			(XMLTestConverter data,
			 Dictionary<string, object> parameters,
			 Dictionary<string, object> results)
		{
			base.FillTestDataConverter(data, parameters, results);
			
			// The fault values fill the Init keys and the reset values fill the Finish keys;
			// "Ireset", "Ureset" and "PhiReset" must exist, or the indexer throws
			// KeyNotFoundException.
			data.Parameters.Add("Treset@CheckTest", "ON");
			data.Parameters.Add("Treset@InitI", parameters["ISC"]);
			data.Parameters.Add("Treset@FinishI", parameters["Ireset"]);
			data.Parameters.Add("Treset@InitU", parameters["USC"]);
			data.Parameters.Add("Treset@FinishU", parameters["Ureset"]);
			data.Parameters.Add("Treset@InitAngle", parameters["PhiSC"]);
			data.Parameters.Add("Treset@FinishAngle", parameters["PhiReset"]);
			// The stage keys are reused here: Time@NoLoad receives the fault duration and Time@SC
			// receives the reset duration, so the fault interval runs first and the reset interval
			// second.
			data.Parameters.Add("Time@NoLoad", parameters["TSC"]);
			data.Parameters.Add("Time@SC", parameters["Treset"]);
			data.Parameters.Add("Time@Pause", parameters["TPause"]);
		}
		#endregion
		#endregion

		#region modes
		public override void SetPlainMode()
		{
			base.SetPlainMode();
			
			// Only the two angle units are passed after the leading null, so this override changes
			// neither current nor voltage.
			UnitableHelper.SetIsEditable(null,
			                             phisc,
			                             phi_reset);
		}
		#endregion
	}
}

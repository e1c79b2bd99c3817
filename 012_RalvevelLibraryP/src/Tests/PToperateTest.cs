/*
 * Builds an operate-time test node for category P, exported through MEF as a Node. FillAnalog adds
 * no-load and fault pairs for current, voltage and angle, and FillTime adds the no-load and fault
 * durations. Interpretation and results use one time set bounded by RatingT. FillTestDataConverter
 * then sends the no-load values as the initial state and the fault values as the final state of
 * the converter's operate-time check.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xml;

using Ralvevel.Frameworks.Relay.Models.Measures;

using Ralvevel.Library.Tests;

namespace Ralvevel.Library.P.Tests
{
	[Category("P")]
	[Description("PToperateTest")]
	[Export(typeof(Node))]
	public class PToperateTest: PBaseTest
	{
		#region constructor hierarchy
		/// <summary>
		/// When no descriptions are given, the parameterless form passes the id "PToperateTest" and
		/// the operate-time texts.
		/// </summary>
		public PToperateTest(): this("PToperateTest") { }
		public PToperateTest(string id,
		                     LocalString description = null,
		                     LocalString descriptionExtended = null):
			base(id,
		         description ?? LibraryLocalization.T.Operate,
		         descriptionExtended ?? LibraryLocalization.T.OperateExt)
		{
		}
		#endregion
		
		#region augmentation
		protected override void FillAnalog()
		{
			base.FillAnalog();
			
			// The no-load current has no formula, while the fault current follows Settings.Inom
			// and stays editable.
			NumericUnit Inl = LibraryHelper.AddNumericUnit(Parameters,
			                                 LibraryFactory.I.NL(),
			                                 RatingI, TransformerI);
			NumericUnit Isc = LibraryHelper.AddNumericUnit(Parameters,
			                                 LibraryFactory.I.SC(),
			                                 RatingI, TransformerI,
			                                 derivedFormula: "{[@]Settings.Inom}", isEditableFormula: "true");
			LibraryHelper.AddUnit(Parameters,
			        LibraryFactory.Wrapper.Numeric("WrapperI",
			                       Inl, Isc));
			
			// The no-load voltage has no formula, while the fault voltage follows Settings.Unom
			// and stays editable.
			NumericUnit Unl = LibraryHelper.AddNumericUnit(Parameters,
			                                 LibraryFactory.U.NL(),
			                                 RatingU, TransformerU);
			NumericUnit Usc = LibraryHelper.AddNumericUnit(Parameters,
			                                 LibraryFactory.U.SC(),
			                                 RatingU, TransformerU,
			                                 derivedFormula: "{[@]Settings.Unom}", isEditableFormula: "true");
			LibraryHelper.AddUnit(Parameters,
			        LibraryFactory.Wrapper.Numeric("WrapperT",
			                       Unl, Usc));
			
			// The no-load angle is the setting turned half a turn and wrapped: Phi 30 gives 210,
			// and Phi 270 gives 450%360 = 90.
			NumericUnit PhiNl = LibraryHelper.AddNumericUnit(Parameters,
			                                   LibraryFactory.Phi.NL(),
			                                   derivedFormula: "({[@]Settings.Phi} + 180)%360");
			// The fault angle is the setting itself, so the two angles always differ by 180 before
			// wrapping.
			NumericUnit PhiSc = LibraryHelper.AddNumericUnit(Parameters,
			                                   LibraryFactory.Phi.SC(),
			                                   derivedFormula: "{[@]Settings.Phi}");
			LibraryHelper.AddUnit(Parameters,
			        LibraryFactory.Wrapper.Numeric("WrapperT",
			                       PhiNl, PhiSc));
		}
		#endregion
		#region temporal conditions
		protected override void FillTime()
		{
			NumericUnit Tnonload = LibraryHelper.AddNumericUnit(Parameters,
			                                     LibraryFactory.T.NL(data: 1),
			                                     RatingT,
			                                     derivedFormula: "{[@]Parameters.TNL}");
			// The fault duration adds a 20% margin and 0.1 to the operate setting, so Toperate 2
			// gives 2.5.
			NumericUnit Tsc = LibraryHelper.AddNumericUnit(Parameters,
			                                LibraryFactory.T.SC(range: null),
			                                RatingT,
			                                derivedFormula: "1.2*{[@]Settings.Toperate} + 0.1");
			LibraryHelper.AddUnit(Parameters,
			        LibraryFactory.Wrapper.Numeric("WrapperT",
			                       Tnonload, Tsc));
		}
		#endregion
		#region interpretation
		protected override void FillInterpretation()
		{
			// Unlike the angle test, this set passes RatingT as its range source, with the
			// tolerance taken from Settings.dT.
			LibraryTestHelper.FillInterpretationMultiNumeric(
				this,
				LibraryLocalization.T.Operate, Measure.Time,
				idPostfix: "",
				rangeSource: RatingT,
				settingDerivedFormula: "{[@]Settings.Toperate}",
				toleranceDerivedFormula: "{[@]Settings.dT}");
		}
		#endregion
		
		#region results
		protected override void FillTestResults(XMLTestResults results)
		{
			// The id "Toperate" and the blank postfix match the interpretation set above.
			LibraryTestHelper.FillResultMultiNumeric(
				this, results,
				"Toperate",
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
			
			// Each Init key takes a no-load value and each Finish key takes a fault value; a
			// missing dictionary key throws KeyNotFoundException.
			data.Parameters.Add("Toperate@CheckTest", "ON");
			data.Parameters.Add("Toperate@InitI", parameters["INL"]);
			data.Parameters.Add("Toperate@FinishI", parameters["ISC"]);
			data.Parameters.Add("Toperate@InitU", parameters["UNL"]);
			data.Parameters.Add("Toperate@FinishU", parameters["USC"]);
			data.Parameters.Add("Toperate@InitAngle", parameters["PhiNL"]);
			data.Parameters.Add("Toperate@FinishAngle", parameters["PhiSC"]);
			data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
			data.Parameters.Add("Time@SC", parameters["TSC"]);
		}
		#endregion
		#endregion
	}
}

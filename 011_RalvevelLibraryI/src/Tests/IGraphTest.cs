/*
 * Sets up a T=f(I) graph test. It steps the fault current from a start value to a finish value,
 * and at each point records the trip time and compares it with the selected time-delay
 * characteristic. The Fill overrides build the units in order: mode, analog, time, then
 * interpretation. The interpretation binds the graph's X limits and min/max logic to units created
 * in the earlier steps. FillTestDataConverter writes the range, step count and times under
 * GraphTfromI keys. SetPlainMode fixes the current range to the Max-logic factors and removes
 * user-editable settings.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

using Ralvevel;

using Ralvevel.Frameworks.Relay.Models;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Characteristics;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;

namespace Ralvevel.Library.I.Tests
{
	/// <summary>
	/// Контроллер для тестовой группы функций: IGraphTest
	/// </summary>
	[Description("Graph")]
	[Export(typeof(Node))]
	[Category("I")]
	public class IGraphTest : IBaseTest
	{
		#region Constructor
		/// <summary>
		/// Uses "IGraphTest" as the default id.
		/// </summary>
		public IGraphTest() : this("IGraphTest") { }

		public IGraphTest(string id, LocalString description = null, LocalString descriptionExtended = null)
			: base(id, description ?? "T=f(I)", descriptionExtended ?? LibraryLocalization.Characteristic.Base, true)
		{
			// Disables the test when the analog logic is 'Min' or when the characteristic is
			// IndependentMin or IndependentMax.
			IsActiveDisabled.DerivedFormula = "{[@]Settings.AnalogLogic} == 'Min' || {[@]Settings.Characteristic} == 'IndependentMin' || {[@]Settings.Characteristic} == 'IndependentMax'";
		}
		#endregion

		#region TestObject
		public EnumUnit AnalogLogic;
		public NumericUnit INL;
		public NumericUnit ISCStart;
		public NumericUnit ISCFinish;
		public NumericUnit TSC;

		public CharacteristicUnit Characteristic;
		#endregion

		protected override void FillMode()
		{
			base.FillMode();

			AnalogLogic = LibraryHelper.AddUnit<EnumUnit>(Parameters, LibraryFactory.Mode.AnalogLogic(isActive: true), derivedFormula: "{[@]Settings.AnalogLogic}");
		}

		protected override void FillAnalog()
		{
			base.FillAnalog();

			INL = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.NL(isActive: true), RatingI, TransformerI);
			// For example, with Ioperate = 5 A, Max logic gives a range from 5.5 to 10 A. Min
			// logic gives a range from 4.5 down to 2.5 A, so the sweep runs downward.
			ISCStart = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SCstart(isActive: true), RatingI, TransformerI, derivedFormula: "({[@]Settings.AnalogLogic} == 'Min' ? 0.9 : 1.1)*{[@]Settings.Ioperate}", stayActiveOnDerived: true);
			ISCFinish = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SCfinish(isActive: true), RatingI, TransformerI, derivedFormula: "({[@]Settings.AnalogLogic} == 'Min' ? 0.5 : 2)*{[@]Settings.Ioperate}", stayActiveOnDerived: true);
			// Groups the start and finish currents into a single wrapper unit.
			LibraryHelper.AddUnit<NumericWrapper>(Parameters, LibraryFactory.Wrapper.Numeric("WrapperISC", ISCStart, ISCFinish));
			// Sets the number of graph points, which defaults to 10. It is written as
			// GraphTfromI@Npoints.
			LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Common.StepCount("IStepCount", true, 10d));
		}

		protected override void FillTime()
		{
			var timeNL = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(isActive: true), RatingT, derivedFormula: "{[@]Parameters.TNL}");
			// This unit is inactive and has no derived formula, and it starts at 100. Its value is
			// passed to the converter as GraphTfromI_Formula.
			TSC = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(isActive: false, data: 100), RatingT);
			var timePause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(isActive: true), RatingT, derivedFormula: "{[@]Parameters.TPause}");

			LibraryHelper.AddUnit<NumericWrapper>(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", timeNL, TSC, timePause));
        }


        protected override void FillInterpretation()
		{
			// Creates the characteristic unit before FillInterpretationMultiGraph registers it
			// together with the setting, tolerance and axis units.
			this.Characteristic = LibraryIFactory.Mode.Characteristic("SettingCharacteristic", isActive: false);
			LibraryTestHelper.FillInterpretationMultiGraph(this, Characteristic, descriptionX: "I", measureX: Measure.Amp, descriptionY: "T", measureY: Measure.Second, idPostfix: "",
				rangeSourceX: RatingI, analogTransformerX: TransformerI, rangeSourceY: RatingT, analogTransformerY: null,
				characteristicDerivedFormula: "{[@]Settings.Characteristic}",
				settingXDerivedFormula: "{[@]Settings.Ioperate}", settingYDerivedFormula: "{[@]Settings.Toperate}", toleranceDerivedFormula: "{[@]Settings.dTI}");


			// Limits the graph's X range to the current sweep, so the plotted curve follows the
			// ISCStart and ISCFinish values.
			Characteristic.XMin.SetFormula(ISCStart);
			Characteristic.XMax.SetFormula(ISCFinish);
			// MaxLogic becomes true whenever AnalogLogic is anything other than 'Min'.
			Characteristic.MaxLogic.SetFormula(AnalogLogic, " != 'Min'");
		}

		protected override void FillTestResults(XMLTestResults results)
		{
			// Stores results under "GraphTfromI", with ConvertFault turning fault keys into
			// localized names.
			LibraryTestHelper.FillResultCartesianMultiGraph(this, results, "GraphTfromI", ConvertFault);
		}

		protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
		{
			base.FillTestDataConverter(data, parameters, results);

			// Reads the parameter values by key. The Dictionary indexer throws
			// KeyNotFoundException if a key such as "TSC" or "ISCstart" is missing.
			data.Settings.Add("GraphTfromI_Formula", parameters["TSC"]);
			data.Parameters.Add("GraphTfromI@CheckTest", "ON");
			data.Parameters.Add("GraphTfromI@Init", parameters["ISCstart"]);
			data.Parameters.Add("GraphTfromI@Finish", parameters["ISCfinish"]);
			data.Parameters.Add("GraphTfromI@Npoints", parameters["IStepCount"]);
			data.Parameters.Add("GraphTfromI@TimeNoLoad", parameters["TNL"]);

		}

		public override void SetPlainMode()
		{
			base.SetPlainMode();

			// Removes the disable rule, so the test can stay active whatever the logic or
			// characteristic setting is.
			IsActiveDisabled.DerivedFormula = null;

			UnitableHelper.SetIsEditable(null, 
				AnalogLogic, INL, Characteristic,
				Parameters["SettingX"] as IUnitable, Parameters["SettingY"] as IUnitable, Parameters["Tolerance"] as IUnitable);

			// Replaces each limiter description with a single space.
			foreach (var item in Characteristic.CharacteristicLimiter)
				item.LocalDescription = " ";

			(Parameters["Tolerance"] as ToleranceUnit).SetData(null);
			(Parameters["Tolerance"] as ToleranceUnit).DerivedFormula = null;

			// Fixes the current range to the Max-logic factors of 1.1 and 2 times Ioperate, now
			// that AnalogLogic can no longer be edited.
			this.ISCStart.DerivedFormula = "1.1*{[@]Settings.Ioperate}";
			this.ISCFinish.DerivedFormula = "2*{[@]Settings.Ioperate}";
			// Sets the time value sent as GraphTfromI_Formula to 10 instead of 100.
			this.TSC.SetData(10d);
        }

    }
}

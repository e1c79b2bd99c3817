/*
 * Sets up a frequency-relay test that finds the reset frequency by stepping. The relay is driven
 * to a short-circuit frequency past the operate setting, then a frequency is swept in fixed steps
 * across the reset setting, and FillTime adds a pause time. FillInterpretation and FillTestResults
 * judge the result in hertz against Freset and the "FreqReset" result. FillTestDataConverter
 * copies the resolved parameters onto "FreqReset@" keys and the short-circuit frequency onto the
 * "FreqXX" setting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Library.Tests;

namespace Ralvevel.Library.F.Tests
{
	[Export(typeof(Node))]
	[Description("FresetTest")]
	[Category("F")]
	public class FresetTest : FBaseTest
	{
		#region Fields
		NumericUnit FSC;
		#endregion
		#region Constructor
		public FresetTest()
				: this("FresetTest", null, null)
			{ }
		public FresetTest(string id, LocalString description = null, LocalString descriptionExtended = null)
				: base(id, description ?? LibraryLocalization.F.Reset, descriptionExtended ?? LibraryLocalization.F.ResetExt)
			{ }
		#endregion
		#region Events
		protected override void FillAnalog()
		{
			base.FillAnalog();
			FSC = AddNumericUnit(Parameters, LibraryFactory.F.SC(),
				RatingF, null, null, "({[@]Settings.AnalogLogic} == 'Min' ? -0.5 : 0.5)+{[@]Settings.Foperate}", true);
			
			// The reset sweep runs the opposite way to FoperateTest. With Freset 50.5 and
			// AnalogLogic 'Min', start is 50.0 and finish 51.0; with any other value, start is
			// 51.0 and finish 50.0.
			var Fstart = AddNumericUnit(Parameters, LibraryFactory.F.ResetStart(),
				RatingF, null, null, "({[@]Settings.AnalogLogic} == 'Min' ? -0.5 : 0.5)+{[@]Settings.Freset}", true);
			var Ffinish = AddNumericUnit(Parameters, LibraryFactory.F.ResetFinish(),
				RatingF, null, null, "({[@]Settings.AnalogLogic} == 'Min' ? 0.5 : -0.5)+{[@]Settings.Freset}", true);
			var Fstep = AddNumericUnit(Parameters, LibraryFactory.F.ResetStep());
			// The step unit is bound to Fstart and Ffinish; unlike those two units it is given no
			// expression here.
			Fstep.SetAsStep(Fstart, Ffinish);
			AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperFSC", Fstart, Ffinish, Fstep));

		}
		protected override void FillTime()
		{
			var timeSC = AddNumericUnit(Parameters, LibraryFactory.T.SC(),
				RatingT, null, null, "1.2*{[@]Settings.Toperate}+0.1");
			// Step time is 1.2 × Treset + 0.1 s, so Treset 0.2 gives 0.34 s.
			var timeStep = AddNumericUnit(Parameters, LibraryFactory.T.Step(null, true, 0.05),
				RatingT, null, null, "1.2*{[@]Settings.Treset}+0.1");
			var Pause = AddNumericUnit(Parameters, LibraryFactory.T.Pause(),
				RatingT, null, null, "{[@]Parameters.TPause}");
			AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", timeSC, timeStep, Pause));
		}
		protected override void FillInterpretation()
		{
			this.FillInterpretationMultiNumeric(LibraryLocalization.F.Reset, Measure.Hertz, "",
				RatingF, null, "{[@]Settings.Freset}", "{[@]Settings.dF}");
		}
		public override void SetPlainMode()
		{
			base.SetPlainMode();
			// FSC is assigned only in FillAnalog, so that method must have run before this line.
			FSC.IsActive = false;
		}
		protected override void FillTestResults(XMLTestResults results)
		{
			this.FillResultMultiNumeric(results,
				"FreqReset",
				ConvertFault);
		}
		protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
		{
			base.FillTestDataConverter(data, parameters, results);

			data.Settings.Add("FreqXX", parameters["FSC"]);

			data.Parameters.Add("FreqReset@CheckTest", "ON");
			data.Parameters.Add("FreqReset@Pause", "ON");
			data.Parameters.Add("FreqReset@Utest", parameters["U"]);
			data.Parameters.Add("FreqReset@Init", parameters["FresetStart"]);
			data.Parameters.Add("FreqReset@Finish", parameters["FresetFinish"]);
			// Math.Abs keeps the written step positive whichever direction the sweep runs.
			data.Parameters.Add("FreqReset@Step", Math.Abs(ConvertionHelper.ConvertTo<double>(parameters["FresetStep"])));
			data.Parameters.Add("FreqReset@TimeNoLoad", parameters["TSC"]);
			data.Parameters.Add("FreqReset@TimeSC", parameters["Tstep"]);
			data.Parameters.Add("FreqReset@TimePause", parameters["TPause"]);

		}
		#endregion
	}
}

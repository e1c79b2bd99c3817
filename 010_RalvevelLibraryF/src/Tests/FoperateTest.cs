/*
 * Sets up a frequency-relay test that finds the operate frequency by stepping. After a no-load
 * frequency stage, the short-circuit frequency is swept in fixed steps from one side of the
 * operate setting to the other. FillTime sets the no-load, short-circuit and pause times.
 * FillInterpretation and FillTestResults judge the result in hertz against Foperate and the
 * "FreqOperate" result, and FillTestDataConverter maps the resolved parameters onto "FreqOperate@"
 * keys and the "FreqXX" setting.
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
	[Category("F")]
	[Description("FoperateTest")]
	public class FoperateTest : FBaseTest
	{
		#region Fields

		NumericUnit F;
		#endregion
		#region Constructor
		public FoperateTest()
				: this("FoperateTest", null, null)
			{ }
		public FoperateTest(string id, LocalString description = null, LocalString descriptionExtended = null)
				: base(id, description ?? LibraryLocalization.F.Operate, descriptionExtended ?? LibraryLocalization.F.OperateExt)
			{

			}
		#endregion
		#region Events
		protected override void FillAnalog()
		{
			base.FillAnalog();

			F = AddNumericUnit(Parameters, LibraryFactory.F.NL(null, true, 50),
				RatingF, null, null, "{[@]Parameters.FNL}", null);
			// Start and finish straddle the setting by half a unit with opposite signs, so the
			// sweep crosses Foperate. With Foperate 49 and AnalogLogic 'Min', start is 49.5 and
			// finish 48.5; with any other value, start is 48.5 and finish 49.5.
			var fScStart = AddNumericUnit(Parameters, LibraryFactory.F.SCstart(null, true, 51),
				RatingF, null, null,
				"({[@]Settings.AnalogLogic} == 'Min' ? 0.5 : -0.5)+{[@]Settings.Foperate}", true);
			var fScFinish = AddNumericUnit(Parameters, LibraryFactory.F.SCfinish(null, true, 53),
				RatingF, null, null,
				"({[@]Settings.AnalogLogic} == 'Min' ? -0.5 : 0.5)+{[@]Settings.Foperate}", true);
			var fScStep = AddNumericUnit(Parameters, LibraryFactory.F.SCstep(null, true, 0.5));
			// SetAsStep ties the step unit to fScStart and fScFinish, and the wrapper then groups
			// all three units.
			fScStep.SetAsStep(fScStart, fScFinish);
			AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperFSC", fScStart, fScFinish, fScStep));

		}
		protected override void FillTime()
		{
			var timeNoLoad = AddNumericUnit(Parameters, LibraryFactory.T.NL(),
				RatingT, null, null, "{[@]Parameters.TNL}");
			var timeSC = AddNumericUnit(Parameters, LibraryFactory.T.SC(),
				RatingT, null, null, "1.2*{[@]Settings.Toperate}+0.1");
			var Pause = AddNumericUnit(Parameters, LibraryFactory.T.Pause(),
				RatingT, null, null, "{[@]Parameters.TPause}");
			AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", timeNoLoad, timeSC, Pause));
		}
		protected override void FillInterpretation()
		{
			this.FillInterpretationMultiNumeric(LibraryLocalization.F.Operate, Measure.Hertz, "",
				RatingF, null, "{[@]Settings.Foperate}", "{[@]Settings.dF}");
		}
		public override void SetPlainMode()
		{
			base.SetPlainMode();
			// F is assigned only in FillAnalog; if that method has not run, F is null and this
			// line throws.
			F.IsActive = false;
		}
		protected override void FillTestResults(XMLTestResults results)
		{
			this.FillResultMultiNumeric(results,
				"FreqOperate",
				ConvertFault);
		}
		protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
		{
			base.FillTestDataConverter(data, parameters, results);

			// The no-load frequency is also passed to the converter as a setting under FreqXX.
			data.Settings.Add("FreqXX", parameters["FNL"]);

			data.Parameters.Add("FreqOperate@CheckTest", "ON");
			data.Parameters.Add("FreqOperate@Pause", "ON");
			data.Parameters.Add("FreqOperate@Utest", parameters["U"]);
			data.Parameters.Add("FreqOperate@Init", parameters["FSCstart"]);
			data.Parameters.Add("FreqOperate@Finish", parameters["FSCfinish"]);
			// The step is converted to double and made positive, so a step of -0.5 is written as
			// 0.5.
			data.Parameters.Add("FreqOperate@Step", Math.Abs(ConvertionHelper.ConvertTo<double>(parameters["FSCstep"])));
			data.Parameters.Add("FreqOperate@TimeNoLoad", parameters["TNL"]);
			data.Parameters.Add("FreqOperate@TimeSC", parameters["TSC"]);
			data.Parameters.Add("FreqOperate@TimePause", parameters["TPause"]);

		}
		#endregion
	}
}

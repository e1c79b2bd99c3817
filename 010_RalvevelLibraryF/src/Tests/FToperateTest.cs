/*
 * Sets up a frequency-relay test that measures operate time. FillAnalog and FillTime register
 * numeric units whose values come from expressions over Settings and Parameters.
 * FillInterpretation and FillTestResults tie the time result to the Toperate setting and to the
 * "FreqToperate" result. FillTestDataConverter copies the resolved parameter values into the
 * converter under "FreqToperate@" keys. The F field links FillAnalog to SetPlainMode, which
 * switches that unit off.
 */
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
	[Description("FToperateTest")]
	[Export(typeof(Node))]
	[Category("F")]
	public class FToperateTest : FBaseTest
	{
		#region Fields
		NumericUnit F;
		#endregion
		#region Constructor
		public FToperateTest()
				: this("FToperateTest", null, null)
			{ }
		public FToperateTest(string id, LocalString description = null, LocalString descriptionExtended = null)
				: base(id, description ?? LibraryLocalization.T.Operate, descriptionExtended ?? LibraryLocalization.T.OperateExt)
			{ }
		#endregion
		#region Events
		protected override void FillAnalog()
		{
			base.FillAnalog();
			F = AddNumericUnit(Parameters, LibraryFactory.F.NL(null, true, 50),
				RatingF, null, null, "{[@]Parameters.FNL}", null);
			// The short-circuit frequency sits half a unit past the operate setting: below it when
			// AnalogLogic is 'Min' and above it otherwise. With Foperate 49, 'Min' gives 48.5 and
			// any other value gives 49.5.
			var Fstart = AddNumericUnit(Parameters, LibraryFactory.F.SC(),
				RatingF, null, null, "({[@]Settings.AnalogLogic} == 'Min' ? -0.5 : 0.5)+{[@]Settings.Foperate}", true);
		}
		protected override void FillTime()
		{
			var timeNoLoad = AddNumericUnit(Parameters, LibraryFactory.T.NL(),
				RatingT, null, null, "{[@]Parameters.TNL}");
			// Short-circuit time allows 20% over the operate setting plus 0.1 s, so Toperate 0.5
			// gives 0.7 s.
			var timeSC = AddNumericUnit(Parameters, LibraryFactory.T.SC(),
				RatingT, null, null, "1.2*{[@]Settings.Toperate}+0.1");
			AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", timeNoLoad, timeSC));
		}
		protected override void FillInterpretation()
		{
			this.FillInterpretationMultiNumeric(LibraryLocalization.T.Operate, Measure.Second, "",
				RatingT, null, "{[@]Settings.Toperate}", "{[@]Settings.dT}");
		}
		public override void SetPlainMode()
		{
			base.SetPlainMode();
			// F is assigned only in FillAnalog, so that method must run first; otherwise F is null
			// and this line throws NullReferenceException.
			F.IsActive = false;
		}
		protected override void FillTestResults(XMLTestResults results)
		{
			this.FillResultMultiNumeric(results,
				"FreqToperate",
				ConvertFault);
		}
		protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
		{
			base.FillTestDataConverter(data, parameters, results);
			data.Parameters.Add("FreqToperate@CheckTest", "ON");
			// Each dictionary indexer throws KeyNotFoundException if its key is absent from
			// parameters.
			data.Parameters.Add("FreqToperate@Utest", parameters["U"]);
			data.Parameters.Add("FreqToperate@Init", parameters["FNL"]);
			data.Parameters.Add("FreqToperate@Finish", parameters["FSC"]);
			data.Parameters.Add("FreqToperate@TimeNoLoad", parameters["TNL"]);
			data.Parameters.Add("FreqToperate@TimeSC", parameters["TSC"]);

		}
		#endregion
	}
}

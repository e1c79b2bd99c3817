/*
 * Sets up a frequency-relay test that measures reset time. The relay is first driven to a
 * short-circuit frequency past the operate setting, then to a reset frequency on the other side of
 * the reset setting, and FillTime gives a duration for each stage. FillInterpretation and
 * FillTestResults tie the time result to the Treset setting and to the "FreqTreset" result.
 * FillTestDataConverter copies the resolved parameters into the converter under "FreqTreset@"
 * keys.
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
	[Description("FTresetTest")]
	[Export(typeof(Node))]
	[Category("F")]
	public class FTresetTest : FBaseTest
	{
		#region Fields
		NumericUnit F;
		#endregion
		#region Constructor
		public FTresetTest()
				: this("FTresetTest", null, null)
			{ }
		public FTresetTest(string id, LocalString description = null, LocalString descriptionExtended = null)
				: base(id, description ?? LibraryLocalization.T.Reset, descriptionExtended ?? LibraryLocalization.T.ResetExt)
			{ }
		#endregion
		#region Events
		protected override void FillAnalog()
		{
			base.FillAnalog();
			F = AddNumericUnit(Parameters, LibraryFactory.F.SC(),
				RatingF, null, null, "({[@]Settings.AnalogLogic} == 'Min' ? -0.5 : 0.5)+{[@]Settings.Foperate}", true);
			// The reset frequency takes the opposite offset from the short-circuit one. With
			// Freset 50.5, AnalogLogic 'Min' gives 51.0 and any other value gives 50.0.
			var Fstart = AddNumericUnit(Parameters, LibraryFactory.F.Reset(null, LibraryLocalization.F.ResetFull, true, 52),
				RatingF, null, null, "({[@]Settings.AnalogLogic} == 'Min' ? 0.5 : -0.5)+{[@]Settings.Freset}", true);
			AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperF", F, Fstart));
		}
		protected override void FillTime()
		{
			var timeSC = AddNumericUnit(Parameters, LibraryFactory.T.SC(),
				RatingT, null, null, "1.2*{[@]Settings.Toperate}+0.1");
			// Reset time follows the same pattern of 1.2 × setting + 0.1 s as short-circuit time,
			// so Treset 1.0 gives 1.3 s.
			var timeStep = AddNumericUnit(Parameters, LibraryFactory.T.Reset(null, LibraryLocalization.T.ResetFull, true, 0.05),
				RatingT, null, null, "1.2*{[@]Settings.Treset}+0.1");
			AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", timeSC, timeStep));
		}
		protected override void FillInterpretation()
		{
			this.FillInterpretationMultiNumeric(LibraryLocalization.T.Reset, Measure.Second, "",
				RatingT, null, "{[@]Settings.Treset}", "{[@]Settings.dT}");
		}
		public override void SetPlainMode()
		{
			base.SetPlainMode();
		}
		protected override void FillTestResults(XMLTestResults results)
		{
			this.FillResultMultiNumeric(results,
				"FreqTreset",
				ConvertFault);
		}
		protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
		{
			base.FillTestDataConverter(data, parameters, results);
			data.Parameters.Add("FreqTreset@CheckTest", "ON");
			data.Parameters.Add("FreqTreset@Utest", parameters["U"]);
			// Init and Finish take the short-circuit and reset frequencies in that order, the same
			// two-stage order that WrapperF groups.
			data.Parameters.Add("FreqTreset@Init", parameters["FSC"]);
			data.Parameters.Add("FreqTreset@Finish", parameters["Freset"]);
			data.Parameters.Add("FreqTreset@TimeNoLoad", parameters["TSC"]);
			data.Parameters.Add("FreqTreset@TimeSC", parameters["Treset"]);

		}
		#endregion
	}
}

/*
 * Defines an eccentricity check for an impedance zone and exports it as a Node. FillAnalog and
 * FillTime add parameter units whose values come from formulas over the zone form settings and
 * shared parameters. FillInterpretation and FillTestResults bind the outcome to the "Eks" result.
 * FillTestDataConverter copies the resolved parameter values into the converter under "Eks@..."
 * and "Time@..." keys. SetPlainMode reuses the unit fields stored by the fill methods.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;

namespace Ralvevel.Library.Z.Tests
{
/// <summary>
/// Eccentricity Test
/// </summary>
[Category("Z")]
[Description("ZEksTest")]
[Export(typeof(Node))]
public class ZEksTest : ZBaseTest
{
#region Constructors

public ZEksTest() : this("ZEksTest", null, null)
{
}

public ZEksTest(string id, LocalString description = null, LocalString descriptionExtended = null) : 
    base(id, description ?? LibraryLocalization.Z.Eccentricity, 
            descriptionExtended ?? LibraryLocalization.Z.EccentricityExt)
{
    // The test is marked disabled when the zone form reports a 'polygon' parameter; otherwise the
    // formula yields null rather than false.
    IsActiveDisabled.DerivedFormula = "Z.Get_Param({[@]Settings.ZoneForm},'polygon') ? true : null";
}

#endregion

#region Methods

protected override void FillAnalog()
{
    // Base units are added first, so the units below come after them in Parameters.
    base.FillAnalog();

    // Current and angle units are kept in fields so SetPlainMode can change their editability; the
    // operate impedance and accuracy units are not kept.
    _Ikz = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SC(), RatingI, TransformerI, null, "{[@]Parameters.ISC}");
    LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Z.Operate(), RatingZ, TransformerZ, null,
                                 "Z.Get_Param({[@]Settings.ZoneForm},'Z')");
    _Phi = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.UI(), 
                                        null, null, null, "Z.Get_Param({[@]Settings.ZoneForm},'Ang')");
    LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Z.Accuracy());
}

protected override void FillTime()
{
    _Txx = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(), RatingT, null, null, "{[@]Parameters.TNL}");
    _Tkz = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(), RatingT, null, null, "{[@]Parameters.TSC}");
    _Tpause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT, null, null, "{[@]Parameters.TPause}");
}

protected override void FillInterpretation()
{
    // The expected value is the zone form's 'Eks' parameter, with no measure attached, and the
    // dZeks setting is passed alongside it.
    LibraryTestHelper.FillInterpretationMultiNumeric(this, LibraryLocalization.Z.Eccentricity, Measure.NoMeasure, "",
                                                     null, null, "Z.Get_Param({[@]Settings.ZoneForm},'Eks')", "{[@]Settings.dZeks}");
}

protected override void FillTestResults(XMLTestResults results)
{
    LibraryTestHelper.FillResultMultiNumeric(this, results, "Eks");
}

protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters,
                                              Dictionary<string, object > results)
{
    base.FillTestDataConverter(data, parameters, results);

    const string name = "Eks";

    // Each lookup uses the Dictionary indexer, so a missing key such as "Phi" or "ZAccuracy"
    // throws KeyNotFoundException instead of writing a null.
    data.Rele.Add("@LineAngle", parameters["Phi"]);
    data.Settings.Add("Zoperate", parameters["Zoperate"]);
    data.Parameters.Add(name + "@CheckTest", "ON");
    data.Parameters.Add(name + "@ITest", parameters["ISC"]);
    data.Parameters.Add(name + "@ZTest", parameters["Zoperate"]);
    data.Parameters.Add(name + "@Accuracy", parameters["ZAccuracy"]);

    data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
    data.Parameters.Add("Time@SC", parameters["TSC"]);
    data.Parameters.Add("Time@Pause", parameters["TPause"]);
}

#endregion

#region Properties

private IUnit _Phi;

private IUnit _Tpause;

private IUnit _Txx;

private IUnit _Ikz;

private IUnit _Tkz;

#endregion

#region ISelectableInPlainMode

public override void SetPlainMode()
{
    base.SetPlainMode();
    // These fields are assigned only in FillAnalog and FillTime, so they are null if those methods
    // have not run yet.
    UnitableHelper.SetIsEditable(null, _Tpause, _Txx, _Phi, _Ikz, _Tkz);
}

#endregion
}
}

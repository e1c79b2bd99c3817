/*
 * Defines an operate-time test that applies short-circuit current at half the zone form's
 * impedance for the angle setting. It checks the result against the Toperate setting in seconds.
 * Units are built in FillAnalog and FillTime, and the result is read under "Toperate".
 * FillTestDataConverter writes current, impedance and angle under "Toperate@..." keys. No pause
 * time unit is added, and none is written to the converter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Nodable.Paths;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;

namespace Ralvevel.Library.Z.Tests
{
[Description("ZToperateTest")]
[Export(typeof(Node))]
[Category("Z")]
public class ZToperateTest : ZBaseTest
{
#region Constructors

public ZToperateTest() : this("ZToperateTest", null, null)
{
}

public ZToperateTest(string id, LocalString description = null, LocalString descriptionExtended = null) : 
    base(id, description ?? LibraryLocalization.T.Operate, descriptionExtended ?? LibraryLocalization.T.OperateExt)
{
    // Clears any activation formula, so unlike the eccentricity and angle tests, this test is not
    // disabled by the 'polygon' zone parameter.
    IsActiveDisabled.DerivedFormula = null;
}

#endregion

#region Methods

protected override void FillAnalog()
{
    base.FillAnalog();

    _Ikz = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SC(), RatingI, TransformerI, null, "{[@]Parameters.ISC}");

    // The unit is created with a null formula because its formula needs the path to the angle
    // unit, which does not exist yet.
    var zsc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Z.SC(), RatingZ, TransformerZ, null, null, true);
    var phi = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.UI(), null, null, null, "{[@]Settings.Phi}");
    // The unit derives half the impedance that Z.Find returns for the referenced angle: if Z.Find
    // returns 8, the unit derives 4.
    zsc.DerivedFormula = "0.5*Z.Find({[@]Settings.ZoneForm},{" + NodePath.GetPath(zsc, phi) + "})";
}

protected override void FillTime()
{
    _Txx = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(), RatingT, null, null, "{[@]Parameters.TNL}");
    _Tkz = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(), RatingT, null, null, "{[@]Parameters.TSC}");
}

protected override void FillInterpretation()
{
    // Unlike the other tests, RatingT is passed here, matching a result measured in seconds.
    LibraryTestHelper.FillInterpretationMultiNumeric(this, LibraryLocalization.T.Operate, Measure.Second, "", RatingT, null,
                                                     "{[@]Settings.Toperate}", "{[@]Settings.dT}");
}

protected override void FillTestResults(XMLTestResults results)
{
    LibraryTestHelper.FillResultMultiNumeric(this, results, "Toperate");
}

protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters,
                                              Dictionary<string, object> results)
{
    base.FillTestDataConverter(data, parameters, results);

    const string name = "Toperate";

    // "Phi" feeds both the relay line angle and Toperate@Fi; any missing key throws
    // KeyNotFoundException from the Dictionary indexer.
    data.Rele.Add("@LineAngle", parameters["Phi"]);
    data.Parameters.Add(name + "@CheckTest", "ON");
    data.Parameters.Add(name + "@I", parameters["ISC"]);
    data.Parameters.Add(name + "@Z", parameters["ZSC"]);
    data.Parameters.Add(name + "@Fi", parameters["Phi"]);

    data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
    data.Parameters.Add("Time@SC", parameters["TSC"]);
}

#endregion

#region Properties

private IUnit _Txx;

private IUnit _Ikz;

private IUnit _Tkz;

#endregion

#region ISelectableInPlainMode

public override void SetPlainMode()
{
    base.SetPlainMode();
    // These fields are assigned only in FillAnalog and FillTime, so they are null before those
    // methods run.
    UnitableHelper.SetIsEditable(null, _Txx, _Ikz, _Tkz);
}

#endregion
}
}

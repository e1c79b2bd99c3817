/*
 * Defines an angle test that runs at a fixed short-circuit current and half the zone form's
 * impedance, stepping the angle. FillAnalog and FillTime create the units. FillInterpretation
 * expects the zone form's 'Ang' parameter in degrees, together with the dPhi setting.
 * FillTestDataConverter writes values under "FiMCh@..." keys, the same name FillTestResults reads.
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
[Export(typeof(Node))]
[Description("ZPhiTest")]
[Category("Z")]
public class ZPhiTest : ZBaseTest
{
#region Constructors

public ZPhiTest() : this("ZPhiTest", null, null)
{
}

public ZPhiTest(string id, LocalString description = null, LocalString descriptionExtended = null) : 
    base(id, description ?? LibraryLocalization.Phi.MCh, descriptionExtended ?? LibraryLocalization.Phi.MChExt)
{
    // As in the eccentricity test, the test is disabled when the zone form reports 'polygon', and
    // the formula yields null otherwise.
    IsActiveDisabled.DerivedFormula = "Z.Get_Param({[@]Settings.ZoneForm},'polygon') ? true : null";
}

#endregion

#region Methods

protected override void FillAnalog()
{
    base.FillAnalog();

    _Ikz = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SC(), RatingI, TransformerI, null, "{[@]Parameters.ISC}");
    // The test impedance is half the zone form's 'Z' parameter: with Z = 10 the unit derives 5.
    LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Z.SC(), RatingZ, TransformerZ, null, 
                                 "0.5*Z.Get_Param({[@]Settings.ZoneForm},'Z')");
    // No rating, transformer or derived formula is passed for the angle step unit.
    LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.Step());
}

protected override void FillTime()
{
    _Txx = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(), RatingT, null, null, "{[@]Parameters.TNL}");
    _Tkz = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(), RatingT, null, null, "{[@]Parameters.TSC}");
    _Tpause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT, null, null, "{[@]Parameters.TPause}");
}

protected override void FillInterpretation()
{
    LibraryTestHelper.FillInterpretationMultiNumeric(this, LibraryLocalization.Phi.MCh, Measure.Deg, "",
                                                     null, null, "Z.Get_Param({[@]Settings.ZoneForm},'Ang')", "{[@]Settings.dPhi}");
}

protected override void FillTestResults(XMLTestResults results)
{
    LibraryTestHelper.FillResultMultiNumeric(this, results, "FiMCh");
}

protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters,
                                              Dictionary<string, object> results)
{
    base.FillTestDataConverter(data, parameters, results);

    const string name = "FiMCh";

    // The line angle here comes from the "Setting" key, not "Phi"; a missing key throws
    // KeyNotFoundException from the Dictionary indexer.
    data.Rele.Add("@LineAngle", parameters["Setting"]);

    data.Parameters.Add(name + "@CheckTest", "ON");
    data.Parameters.Add(name + "@ITest", parameters["ISC"]);
    data.Parameters.Add(name + "@ZTest", parameters["ZSC"]);
    data.Parameters.Add(name + "@Step", parameters["PhiStep"]);

    data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
    data.Parameters.Add("Time@SC", parameters["TSC"]);
    data.Parameters.Add("Time@Pause", parameters["TPause"]);
}

#endregion

#region Properties

private IUnit _Txx;

private IUnit _Tpause;

private IUnit _Ikz;

private IUnit _Tkz;

#endregion

#region ISelectableInPlainMode

public override void SetPlainMode()
{
    base.SetPlainMode();
    // These fields are set only in FillAnalog and FillTime, so they are null before those methods
    // run.
    UnitableHelper.SetIsEditable(null, _Txx, _Tpause, _Ikz, _Tkz);
}

#endregion
}
}

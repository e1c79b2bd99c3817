/*
 * Defines a precise-work current test that sweeps short-circuit current around the Itp setting and
 * records impedance against current as a graph. FillAnalog builds the angle unit, the operate
 * impedance unit and the current sweep units. FillInterpretation creates the Z=f(I) graph unit,
 * which FillTestResults then fills from the "GraphZfromI_Points" result data.
 * FillTestDataConverter writes the resolved start, end, step and accuracy values under
 * "GraphZfromI@..." keys. FillInterpretation must run before FillTestResults, because the graph
 * unit field is assigned only there.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Graphs;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Nodable.Paths;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;

namespace Ralvevel.Library.Z.Tests
{
[Description("ZItpTest")]
[Export(typeof(Node))]
[Category("Z")]
public class ZItpTest : ZBaseTest
{
#region Constructors

public ZItpTest() : this("ZItpTest", null, null)
{
}

public ZItpTest(string id, LocalString description = null, LocalString descriptionExtended = null) :
    base(id, description ?? LibraryLocalization.I.PreciseWork, descriptionExtended ?? LibraryLocalization.I.PreciseWorkExt)
{
}

#endregion

#region Methods

protected override void FillAnalog()
{
    base.FillAnalog();

    // The angle unit is created before the impedance unit's formula is set, because that formula
    // embeds the node path from the impedance unit to this angle unit.
    var phi = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.UI(), null, null, null, "{[@]Settings.Phi}");
    var zItp = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Z.Operate(), RatingZ, TransformerZ);
    // Z.Find receives the zone form and the path to the angle unit, so the operate impedance is
    // derived from whatever the angle unit holds.
    zItp.DerivedFormula = "Z.Find({[@]Settings.ZoneForm},{" + NodePath.GetPath(zItp, phi) + "})";

    //Тестовая точка

    var iCheck1 = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SCstart(), RatingI, TransformerI, null,
                                               "1.1*{[@]Settings.Itp}", true);
    // The sweep runs from above the setting to below it: with Itp = 10 the start derives 11 and
    // the finish derives 9.
    var iCheck2 = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SCfinish(), RatingI, TransformerI, null,
                                               " 0.9*{[@]Settings.Itp}", true);
    // The step unit takes only the current transformer, with no rating. It is grouped with start
    // and finish in the wrapper and then linked to them by SetAsStep.
    var iCheckStep = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SCstep(), null, TransformerI);
    LibraryHelper.AddUnit(Parameters, new NumericWrapper("wrapper_I", iCheck1, iCheck2, iCheckStep));
    LibraryHelper.SetAsStep(iCheckStep, iCheck1, iCheck2);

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
    // The X axis is current in amperes and the Y axis is impedance in ohms; each axis gets the
    // same transformer formula as the matching parameter units.
    _GraphUnit = LibraryHelper.AddUnit(Results, new ResultMultiGraphUnit("GraphZfromI", new LocalString("Z=f(I)"), 
                                                                         null, true, null, "I", Measure.A, "Z", Measure.Ohm));

    _GraphUnit.XMeasureData.AnalogTransformer.SetFormula(TransformerI);
    _GraphUnit.YMeasureData.AnalogTransformer.SetFormula(TransformerZ);
    
    LibraryTestHelper.FillInterpretationMultiNumeric(this, LibraryLocalization.I.PreciseWork, Measure.A, "",
                                                     null, null,"{[@]Settings.Itp}", "{[@]Settings.dItp}");
}

protected override void FillTestResults(XMLTestResults results)
{
    const string name = "GraphZfromI";

    // Throws NullReferenceException if FillInterpretation has not yet created _GraphUnit. The
    // points are read from the "GraphZfromI_Points" results entry and placed in a new graph
    // captioned as precise work.
    _GraphUnit.Data = new ResultMultiGraph(LibraryLocalization.I.PreciseWork,
                                           XMLTestResults.ToDictionary(results, name + "_Points"),
                                           new GraphManagerCharacteristic(null, null));

    // The graph name also serves as the key for the multi-numeric result.
    LibraryTestHelper.FillResultMultiNumeric(this, results, name);
}

protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters,
                                              Dictionary<string, object> results)
{
    base.FillTestDataConverter(data, parameters, results);

    const string nameI = "GraphZfromI";

    // Dictionary indexer lookups throw KeyNotFoundException if the parameters map lacks a key such
    // as "ISCstep".
    data.Rele.Add("@LineAngle", parameters["Phi"]);
    data.Settings.Add("Zoperate", parameters["Zoperate"]);

    // The converter keys use the same prefix as the result name read in FillTestResults.
    data.Parameters.Add(nameI + "@CheckTest", "ON");
    data.Parameters.Add(nameI + "@IBeg", parameters["ISCstart"]);
    data.Parameters.Add(nameI + "@IEnd", parameters["ISCfinish"]);
    data.Parameters.Add(nameI + "@IDelta", parameters["ISCstep"]);
    data.Parameters.Add(nameI + "@Accuracy", parameters["ZAccuracy"]);

    data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
    data.Parameters.Add("Time@SC", parameters["TSC"]);
    data.Parameters.Add("Time@Pause", parameters["TPause"]);
}

#endregion

#region Properties

private ResultMultiGraphUnit _GraphUnit;

private IUnit _Txx;

private IUnit _Tpause;

private IUnit _Tkz;

#endregion

#region ISelectableInPlainMode

public override void SetPlainMode()
{
    base.SetPlainMode();
    // Only the time units are toggled here; the angle, impedance and sweep units are locals in
    // FillAnalog and cannot be reached from this method.
    UnitableHelper.SetIsEditable(null, _Tpause, _Txx, _Tkz);
}

#endregion
}
}

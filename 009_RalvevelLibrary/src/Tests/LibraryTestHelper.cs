/*
 * Extension helpers that set up test containers for interpretation tests. The FillInterpretation
 * and GetInterpretation methods add setting, tolerance and, for graphs, characteristic units to a
 * test's Parameters and a result unit to its Results. They then bind the result's measure data to
 * the setting units through SetFormula, so transformation ratios and analog transformers follow
 * the settings. The FillResult methods run afterwards and find those units again only by id, built
 * from a fixed prefix plus the caller's idPostfix, so both calls must use the same postfix and the
 * interpretation call must come first. The last helpers turn raw fault entries into numbers or
 * localized text.
 */
using System;
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Collections;
using Ralvevel.Frameworks.Relay.Models.Characteristics;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Graphs;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Ranges;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Library.Tests
{
  /// <summary>
  /// Holds no state of its own; each method works only on the containers, units and dictionaries
  /// passed to it.
  /// </summary>
  public static class LibraryTestHelper
  {
    #region InterpretationNumeric

    /// <summary>
    /// Builds a single-number interpretation with three units sharing idPostfix: a setting, a
    /// tolerance and a result. For example, idPostfix "2" gives "Setting2", "Tolerance2" and
    /// "Result2", the ids that FillResultNumeric later looks up.
    /// </summary>
    public static void FillInterpretationNumeric(this TestContainer test, LocalString description, Measure measure, string idPostfix = "",
      object rangeSource = null, object analogTransformer = null, string settingDerivedFormula = null, string toleranceDerivedFormula = null)
    {
      // The unit returned by AddNumericUnit is kept and configured, not the instance passed in, so
      // later formulas point at whatever the container actually holds.
      NumericUnit setting = test.Parameters.AddNumericUnit(new NumericUnit("Setting" + idPostfix, description.Copy(), null, measure, false), rangeSource, analogTransformer);

      // The tolerance starts as one item with a symmetrical range of 5. Its description is a copy
      // of the setting's description with a Δ pattern applied, and it shares the setting's analog
      // transformer argument but not its range source.
      ToleranceUnit tolerance = test.Parameters.AddToleranceUnit(new ToleranceUnit("Tolerance" + idPostfix, description.Copy("Δ{0}"), null, measure, false, new Tolerance {new ToleranceItem(null, Range.Symmetrical(5))}), analogTransformer);
      ResultNumericUnit result = test.Results.AddUnit(new ResultNumericUnit("Result" + idPostfix, description.Copy(), null, measure, true));
      // Binds the result's ratio and transformer to the setting by formula rather than copying
      // values, so changing the setting's measure data later also changes the result.
      result.MeasureData.TransformationRatio.SetFormula(setting.MeasureData.TransformationRatio);
      result.MeasureData.AnalogTransformer.SetFormula(setting.MeasureData.AnalogTransformer);

      // Derived formulas are optional: null leaves the unit's existing formula untouched, while
      // any non-null string, even an empty one, replaces it.
      if (settingDerivedFormula != null)
      {
        setting.DerivedFormula = settingDerivedFormula;
      }

      if (toleranceDerivedFormula != null)
      {
        tolerance.DerivedFormula = toleranceDerivedFormula;
      }
    }

    /// <summary>
    /// Same setup as GetInterpretationMultiNumeric, for callers that do not need the created
    /// setting and tolerance units, which are discarded.
    /// </summary>
    public static void FillInterpretationMultiNumeric(this TestContainer test, LocalString description, Measure measure, string idPostfix = "",
      object rangeSource = null, object analogTransformer = null, string settingDerivedFormula = null, string toleranceDerivedFormula = null)
    {
      NumericUnit setting;
      ToleranceUnit tolerance;
      GetInterpretationMultiNumeric(test, out setting, out tolerance, description, measure, idPostfix, rangeSource, analogTransformer, settingDerivedFormula, toleranceDerivedFormula);
    }

    /// <summary>
    /// Variant of FillInterpretationNumeric whose result unit holds several numeric results. The
    /// setting and tolerance units are handed back through out parameters so the caller can bind
    /// further formulas to them.
    /// </summary>
    public static void GetInterpretationMultiNumeric(this TestContainer test, out NumericUnit setting, out ToleranceUnit tolerance, LocalString description, Measure measure, string idPostfix = "",
      object rangeSource = null, object analogTransformer = null, string settingDerivedFormula = null, string toleranceDerivedFormula = null)
    {
      setting = test.Parameters.AddNumericUnit(new NumericUnit("Setting" + idPostfix, description.Copy(), null, measure, false), rangeSource, analogTransformer);

      tolerance = test.Parameters.AddToleranceUnit(new ToleranceUnit("Tolerance" + idPostfix, description.Copy("Δ{0}"), null, measure, false, new Tolerance {new ToleranceItem(null, Range.Symmetrical(5))}), analogTransformer);
      // A multi-numeric result is filled later by FillResultMultiNumeric, which looks it up as
      // "Result" plus the same postfix.
      ResultMultiNumericUnit result = test.Results.AddUnit(new ResultMultiNumericUnit("Result" + idPostfix, description.Copy(), null, measure, true));
      result.MeasureData.TransformationRatio.SetFormula(setting.MeasureData.TransformationRatio);
      result.MeasureData.AnalogTransformer.SetFormula(setting.MeasureData.AnalogTransformer);

      if (settingDerivedFormula != null)
      {
        setting.DerivedFormula = settingDerivedFormula;
      }

      if (toleranceDerivedFormula != null)
      {
        tolerance.DerivedFormula = toleranceDerivedFormula;
      }
    }

    #endregion InterpretationNumeric

    #region ResultsInterpretationGraph

    /// <summary>
    /// Makes each of the target's description, type, ratio and transformer a formula over the
    /// matching source property, so the target mirrors the source instead of holding its own data.
    /// </summary>
    private static void MeasureDataDirectlyBind(MeasureKeyObject source, MeasureKeyObject target)
    {
      target.Description.SetFormula(source.Description);
      target.Type.SetFormula(source.Type);
      target.TransformationRatio.SetFormula(source.TransformationRatio);
      target.AnalogTransformer.SetFormula(source.AnalogTransformer);
    }

    /// <summary>
    /// Makes the reduced X and Y axes follow the primary axes. The graph methods use it when no
    /// separate reduced measures are wanted.
    /// </summary>
    private static void GraphReducedMeasureDataDirectlyBind<T>(this ResultGraphUnitBase<T> result) where T : Result, IResultGraph
    {
      MeasureDataDirectlyBind(result.XMeasureData, result.XReducedMeasureData);
      MeasureDataDirectlyBind(result.YMeasureData, result.YReducedMeasureData);
    }

    /// <summary>
    /// Sets up a graph interpretation whose reduced axes equal the primary axes. It passes the X
    /// and Y description and measure twice to the reduced builder, then replaces the reduced
    /// measure data with formulas bound to the primary data.
    /// </summary>
    public static void FillInterpretationGraph(this TestContainer test, CharacteristicUnit characteristic,
      string descriptionX, Measure measureX, string descriptionY, Measure measureY,
      string idPostfix = "", object rangeSourceX = null, object analogTransformerX = null, object rangeSourceY = null, object analogTransformerY = null,
      string characteristicDerivedFormula = null, string settingXDerivedFormula = null, string settingYDerivedFormula = null, string toleranceDerivedFormula = null)
    {
      ResultGraphUnit result = test.FillInterpretationGraphReduced(characteristic, descriptionX, measureX, descriptionY, measureY,
        descriptionX, measureX, descriptionY, measureY, idPostfix,
        rangeSourceX, analogTransformerX, rangeSourceY, analogTransformerY,
        characteristicDerivedFormula, settingXDerivedFormula, settingYDerivedFormula, toleranceDerivedFormula);
      // Runs after construction, so the reduced descriptions and measures given to the constructor
      // are overridden by bindings to the primary axes.
      result.GraphReducedMeasureDataDirectlyBind();
    }

    /// <summary>
    /// Adds the characteristic, X and Y settings, a tolerance and a graph result, then wires the
    /// characteristic and result to the settings. Reduced descriptions and measures are kept as
    /// given, so the reduced axes may differ from the primary ones.
    /// </summary>
    public static ResultGraphUnit FillInterpretationGraphReduced(this TestContainer test, CharacteristicUnit characteristic,
      string descriptionX, Measure measureX, string descriptionY, Measure measureY,
      string reducedDescriptionX, Measure reducedMeasureX, string reducedDescriptionY, Measure reducedMeasureY,
      string idPostfix = "", object rangeSourceX = null, object analogTransformerX = null, object rangeSourceY = null, object analogTransformerY = null,
      string characteristicDerivedFormula = null, string settingXDerivedFormula = null, string settingYDerivedFormula = null, string toleranceDerivedFormula = null)
    {
      // The id is written to the caller's object before it is added, so that object is changed as
      // a side effect; FillResultCartesianGraph finds the unit again as "SettingCharacteristic"
      // plus the postfix.
      characteristic.Id = "SettingCharacteristic" + idPostfix;
      // All later characteristic wiring goes to the unit returned by AddUnit, not to the argument.
      var characteristicClone = test.Parameters.AddUnit(characteristic);
      NumericUnit settingX = test.Parameters.AddNumericUnit(new NumericUnit("SettingX" + idPostfix, new LocalString(descriptionX), null, measureX, false, 1), rangeSourceX, analogTransformerX);
      NumericUnit settingY = test.Parameters.AddNumericUnit(new NumericUnit("SettingY" + idPostfix, new LocalString(descriptionY), null, measureY, false, 1), rangeSourceY, analogTransformerY);
      // The tolerance applies to the Y axis: it takes the Y measure, Y's analog transformer and a
      // description of Δ before the Y description, for example "ΔU" for Y "U".
      ToleranceUnit tolerance = test.Parameters.AddToleranceUnit(new ToleranceUnit("Tolerance" + idPostfix, new LocalString("Δ" + descriptionY), null, measureY, false, new Tolerance { new ToleranceItem(null, Range.Symmetrical(5)) }), analogTransformerY);
      // The result description reads as Y as a function of X; for example, X "I" and Y "U" give
      // "U=f(I)".
      var result = test.Results.AddUnit(new ResultGraphUnit("Result" + idPostfix, new LocalString(descriptionY + "=f(" + descriptionX + ")"), null, true, null,
        descriptionX, measureX, descriptionY, measureY, reducedDescriptionX, reducedMeasureX, reducedDescriptionY, reducedMeasureY));
      // Each result axis takes its ratio and transformer from the setting of the same axis, so X
      // and Y can scale independently.
      result.XMeasureData.TransformationRatio.SetFormula(settingX.MeasureData.TransformationRatio);
      result.XMeasureData.AnalogTransformer.SetFormula(settingX.MeasureData.AnalogTransformer);
      result.YMeasureData.TransformationRatio.SetFormula(settingY.MeasureData.TransformationRatio);
      result.YMeasureData.AnalogTransformer.SetFormula(settingY.MeasureData.AnalogTransformer);

      // The characteristic's X value is a formula over settingX, while its X description and
      // measure type are stored as plain data copied from the arguments.
      characteristicClone.XConstance.Data = descriptionX;
      characteristicClone.XValue.SetFormula(settingX);
      characteristicClone.XMeasure.TransformationRatio.SetFormula(settingX.MeasureData.TransformationRatio);
      characteristicClone.XMeasure.AnalogTransformer.SetFormula(settingX.MeasureData.AnalogTransformer);
      characteristicClone.XMeasure.Description.Data = descriptionX;
      characteristicClone.XMeasure.Type.Data = measureX;
      characteristicClone.YConstance.Data = descriptionY;
      characteristicClone.YValue.SetFormula(settingY);
      characteristicClone.YMeasure.TransformationRatio.SetFormula(settingY.MeasureData.TransformationRatio);
      characteristicClone.YMeasure.AnalogTransformer.SetFormula(settingY.MeasureData.AnalogTransformer);
      characteristicClone.YMeasure.Description.Data = descriptionY;
      characteristicClone.YMeasure.Type.Data = measureY;
      // Each derived formula is applied only when given and only after all bindings are in place.
      if (characteristicDerivedFormula != null)
      {
        characteristicClone.DerivedFormula = characteristicDerivedFormula;
      }

      if (settingXDerivedFormula != null)
      {
        settingX.DerivedFormula = settingXDerivedFormula;
      }

      if (settingYDerivedFormula != null)
      {
        settingY.DerivedFormula = settingYDerivedFormula;
      }

      if (toleranceDerivedFormula != null)
      {
        tolerance.DerivedFormula = toleranceDerivedFormula;
      }
      return result;
    }

    /// <summary>
    /// Multi-graph counterpart of FillInterpretationGraph. It also returns the result unit so
    /// callers can adjust it further.
    /// </summary>
    public static ResultMultiGraphUnit FillInterpretationMultiGraph(this TestContainer test, CharacteristicUnit characteristic,
      string descriptionX, Measure measureX, string descriptionY, Measure measureY,
      string idPostfix = "", object rangeSourceX = null, object analogTransformerX = null, object rangeSourceY = null, object analogTransformerY = null,
      string characteristicDerivedFormula = null, string settingXDerivedFormula = null, string settingYDerivedFormula = null, string toleranceDerivedFormula = null)
    {
      var result = test.FillInterpretationMultiGraphReduced(characteristic, descriptionX, measureX, descriptionY, measureY,
        descriptionX, measureX, descriptionY, measureY, idPostfix,
        rangeSourceX, analogTransformerX, rangeSourceY, analogTransformerY,
        characteristicDerivedFormula, settingXDerivedFormula, settingYDerivedFormula, toleranceDerivedFormula);
      result.GraphReducedMeasureDataDirectlyBind();
      return result;
    }

    /// <summary>
    /// Same construction as FillInterpretationGraphReduced, but with a result that holds several
    /// graphs, read later by FillResultCartesianMultiGraph.
    /// </summary>
    public static ResultMultiGraphUnit FillInterpretationMultiGraphReduced(this TestContainer test, CharacteristicUnit characteristic,
      string descriptionX, Measure measureX, string descriptionY, Measure measureY,
      string reducedDescriptionX, Measure reducedMeasureX, string reducedDescriptionY, Measure reducedMeasureY,
      string idPostfix = "", object rangeSourceX = null, object analogTransformerX = null, object rangeSourceY = null, object analogTransformerY = null,
      string characteristicDerivedFormula = null, string settingXDerivedFormula = null, string settingYDerivedFormula = null, string toleranceDerivedFormula = null)
    {
      characteristic.Id = "SettingCharacteristic" + idPostfix;
      var characteristicClone = test.Parameters.AddUnit(characteristic);
      NumericUnit settingX = test.Parameters.AddNumericUnit(new NumericUnit("SettingX" + idPostfix, new LocalString(descriptionX), null, measureX, false, 1), rangeSourceX, analogTransformerX);
      NumericUnit settingY = test.Parameters.AddNumericUnit(new NumericUnit("SettingY" + idPostfix, new LocalString(descriptionY), null, measureY, false, 1), rangeSourceY, analogTransformerY);
      ToleranceUnit tolerance = test.Parameters.AddToleranceUnit(new ToleranceUnit("Tolerance" + idPostfix, new LocalString("Δ" + descriptionY), null, measureY, false, new Tolerance { new ToleranceItem(null, Range.Symmetrical(5)) }), analogTransformerY);
      var result = test.Results.AddUnit(new ResultMultiGraphUnit("Result" + idPostfix, new LocalString(descriptionY + "=f(" + descriptionX + ")"), null, true, null,
        descriptionX, measureX, descriptionY, measureY, reducedDescriptionX, reducedMeasureX, reducedDescriptionY, reducedMeasureY));
      result.XMeasureData.TransformationRatio.SetFormula(settingX.MeasureData.TransformationRatio);
      result.XMeasureData.AnalogTransformer.SetFormula(settingX.MeasureData.AnalogTransformer);
      result.YMeasureData.TransformationRatio.SetFormula(settingY.MeasureData.TransformationRatio);
      result.YMeasureData.AnalogTransformer.SetFormula(settingY.MeasureData.AnalogTransformer);
      // Unlike the single-graph builder, the characteristic's Tolerance is also bound to the
      // tolerance unit here.
      characteristicClone.Tolerance.SetFormula(tolerance);

      characteristicClone.XConstance.Data = descriptionX;
      characteristicClone.XValue.SetFormula(settingX);
      characteristicClone.XMeasure.TransformationRatio.SetFormula(settingX.MeasureData.TransformationRatio);
      characteristicClone.XMeasure.AnalogTransformer.SetFormula(settingX.MeasureData.AnalogTransformer);
      characteristicClone.XMeasure.Description.Data = descriptionX;
      characteristicClone.XMeasure.Type.Data = measureX;
      characteristicClone.YConstance.Data = descriptionY;
      characteristicClone.YValue.SetFormula(settingY);
      characteristicClone.YMeasure.TransformationRatio.SetFormula(settingY.MeasureData.TransformationRatio);
      characteristicClone.YMeasure.AnalogTransformer.SetFormula(settingY.MeasureData.AnalogTransformer);
      characteristicClone.YMeasure.Description.Data = descriptionY;
      characteristicClone.YMeasure.Type.Data = measureY;
      if (characteristicDerivedFormula != null)
      {
        characteristicClone.DerivedFormula = characteristicDerivedFormula;
      }

      if (settingXDerivedFormula != null)
      {
        settingX.DerivedFormula = settingXDerivedFormula;
      }

      if (settingYDerivedFormula != null)
      {
        settingY.DerivedFormula = settingYDerivedFormula;
      }

      if (toleranceDerivedFormula != null)
      {
        tolerance.DerivedFormula = toleranceDerivedFormula;
      }
      return result;
    }

    /// <summary>
    /// Complex-graph setup for a characteristic group. Reduced axes mirror the primary axes through
    /// the same binding step.
    /// </summary>
    public static void FillInterpretationMultiComplexGraph(this TestContainer test, CharacteristicGroupUnit characteristicGroup,
      string descriptionX, Measure measureX, string descriptionY, Measure measureY,
      string idPostfix = "")
    {
      ResultMultiGraphUnit result = test.FillInterpretationMultiComplexGraphReduced(characteristicGroup, descriptionX, measureX, descriptionY, measureY,
        descriptionX, measureX, descriptionY, measureY, idPostfix);
      result.GraphReducedMeasureDataDirectlyBind();
    }

    /// <summary>
    /// Adds only the result unit. The group itself is not added to Parameters, and no setting or
    /// tolerance units are created, so the group must already be in place.
    /// </summary>
    public static ResultMultiGraphUnit FillInterpretationMultiComplexGraphReduced(this TestContainer test, CharacteristicGroupUnit characteristicGroup,
      string descriptionX, Measure measureX, string descriptionY, Measure measureY,
      string reducedDescriptionX, Measure reducedMeasureX, string reducedDescriptionY, Measure reducedMeasureY,
      string idPostfix = "")
    {
      // The description follows the same "Y=f(X)" pattern as the other graph builders.
      var result = test.Results.AddUnit(new ResultMultiGraphUnit("Result" + idPostfix,
        new LocalString(descriptionY + "=f(" + descriptionX + ")"), null, true, null,
        descriptionX, measureX, descriptionY, measureY, reducedDescriptionX, reducedMeasureX, reducedDescriptionY, reducedMeasureY));

      // The result's ratios and transformers come from the group's own X and Y measures instead of
      // from setting units.
      result.XMeasureData.TransformationRatio.SetFormula(characteristicGroup.XMeasure.TransformationRatio);
      result.XMeasureData.AnalogTransformer.SetFormula(characteristicGroup.XMeasure.AnalogTransformer);
      result.YMeasureData.TransformationRatio.SetFormula(characteristicGroup.YMeasure.TransformationRatio);
      result.YMeasureData.AnalogTransformer.SetFormula(characteristicGroup.YMeasure.AnalogTransformer);

      // The axis descriptions and measure types are written into the group as plain data, changing
      // the caller's group object.
      characteristicGroup.XMeasure.Description.Data = descriptionX;
      characteristicGroup.XMeasure.Type.Data = measureX;
      characteristicGroup.YMeasure.Description.Data = descriptionY;
      characteristicGroup.YMeasure.Type.Data = measureY;
      return result;
    }

    #endregion ResultsInterpretationGraph

    #region ResultNumeric

    /// <summary>
    /// Builds the numeric result from the current output values of the matching setting and
    /// tolerance units and the array that XMLTestResults holds under key. A postfix different from
    /// the one used at setup makes the lookups use other ids.
    /// </summary>
    public static void FillResultNumeric(this TestContainer test, XMLTestResults results, string key, string idPostfix = "")
    {
      test.Results.GetChild<ResultNumericUnit>("Result" + idPostfix).Data =
        new ResultNumeric(test.Parameters.GetChild<NumericUnit>("Setting" + idPostfix).ValueOut.Data, XMLTestResults.ToArray(results, key), test.Parameters.GetChild<ToleranceUnit>("Tolerance" + idPostfix).ValueOut.Data);
    }

    /// <summary>
    /// Fills a multi-numeric result from a dictionary read under key. keyConverter is passed on to
    /// ResultMultiNumeric, which gets null when none is given.
    /// </summary>
    public static void FillResultMultiNumeric(this TestContainer test, XMLTestResults results, string key, Func<string, LocalString> keyConverter = null, string idPostfix = "", bool removeEmpty = false)
    {
      IDictionary<string, object> dict = XMLTestResults.ToDictionary(results, key, removeEmpty);
      // An empty ResultMultiNumeric is used only when removeEmpty is set and no entries remain.
      // With removeEmpty false, an empty dictionary still goes through the full constructor.
      if (removeEmpty && dict.Count == 0)
      {
        test.Results.GetChild<ResultMultiNumericUnit>("Result" + idPostfix).Data = new ResultMultiNumeric();
      }
      else
      {
        test.Results.GetChild<ResultMultiNumericUnit>("Result" + idPostfix).Data =
          new ResultMultiNumeric(test.Parameters.GetChild<NumericUnit>("Setting" + idPostfix).ValueOut.Data, dict, test.Parameters.GetChild<ToleranceUnit>("Tolerance" + idPostfix).ValueOut.Data, keyConverter, null); 
      }
    }

    #endregion ResultNumeric

    #region ResultCartesianGraph

    /// <summary>
    /// Builds a single graph from the points stored under keyPrefix plus "_Points", for example
    /// "Curve_Points" for "Curve". The curve is checked against the characteristic formula and
    /// tolerance.
    /// </summary>
    public static void FillResultCartesianGraph(this TestContainer test, XMLTestResults results, string keyPrefix, string idPostfix = "")
    {
      CharacteristicUnit characteristic = test.Parameters.GetChild<CharacteristicUnit>("SettingCharacteristic" + idPostfix);
      // The tolerance is transformed against the characteristic's current X value before use, and
      // no check for an empty tolerance is made here.
      Tolerance tolerance = test.Parameters.GetChild<ToleranceUnit>("Tolerance" + idPostfix).ValueOut.Data.TransformDiapason(characteristic.XValue.ValueOut.Data);
      test.Results.GetChild<ResultGraphUnit>("Result" + idPostfix).Data =
        new ResultGraph(characteristic.ValueOut.Data.LocalDescription, XMLTestResults.ToArray(results, keyPrefix + "_Points"),
          new GraphManagerCharacteristic(characteristic.CharacheristicFormula, tolerance), null, null);
    }

    public static void FillResultCartesianMultiGraph(this TestContainer test, XMLTestResults results, string keyPrefix, Func<string, LocalString> keyConverter = null, string idPostfix = "")
    {
      CharacteristicUnit characteristic = test.Parameters.GetChild<CharacteristicUnit>("SettingCharacteristic" + idPostfix);
      var toleranceUnit = test.Parameters.GetChild<ToleranceUnit>("Tolerance" + idPostfix);
      // An empty tolerance becomes null, so TransformDiapason runs only when the tolerance has at
      // least one item.
      Tolerance tolerance = toleranceUnit.ValueOut.Data.Count == 0 ? null : toleranceUnit.ValueOut.Data.TransformDiapason(characteristic.XValue.ValueOut.Data);
      test.Results.GetChild<ResultMultiGraphUnit>("Result" + idPostfix).Data =
        new ResultMultiGraph(characteristic.ValueOut.Data.LocalDescription, XMLTestResults.ToDictionary(results, keyPrefix + "_Points", false),
          new GraphManagerCharacteristic(characteristic.CharacheristicFormula, tolerance), keyConverter, null);
    }

    /// <summary>
    /// The group is expected under "Characteristic" plus the postfix, not "SettingCharacteristic",
    /// so it must be registered under that id beforehand.
    /// </summary>
    public static void FillResultCartesianMultiComplexGraph(this TestContainer test, XMLTestResults results, string keyPrefix, Func<string, LocalString> keyConverter = null, string idPostfix = "")
    {
      CharacteristicGroupUnit characteristicGroup = test.Parameters.GetChild<CharacteristicGroupUnit>("Characteristic" + idPostfix);
      Tolerance tolerance;
      // The formula and tolerance both come from the group's active items and range. The tolerance
      // is set through the out parameter and used unchanged.
      List<CharacteristicItemData> characteristicFormula = CharacteristicHelper.GetCharacteristicFormula(characteristicGroup.ValueOut.Data.GetActiveItems(), characteristicGroup.GetRange(), out tolerance);
      test.Results.GetChild<ResultMultiGraphUnit>("Result" + idPostfix).Data =
        new ResultMultiGraph(BaseLocalization.Characteristic.Complex(), XMLTestResults.ToDictionary(results, keyPrefix + "_Points", false), new GraphManagerCharacteristic(characteristicFormula, tolerance), keyConverter, null);
    }

    #endregion ResultCartesianGraph

    #region FillResultDescriptions

    /// <summary>
    /// Sets each item's description to its dictionary key, or to keyConverter's result for that key
    /// when a converter is given.
    /// </summary>
    private static void FillResultDescriptions<T>(ResultMulti<T> resultMulti, Func<string, LocalString> keyConverter) where T : Result
    {
      foreach (var kvp in resultMulti.Items)
      {
        kvp.Value.Description.LocalValue = keyConverter == null ? kvp.Key : keyConverter(kvp.Key);
      }
    }

    #endregion FillResultDescriptions

    #region ConvertEnum

    /// <summary>
    /// Looks up the fault key among the nodes under the unit's EnumLimiter and returns that node's
    /// localized description. If no node matches, the key itself is wrapped as text.
    /// </summary>
    public static LocalString ConvertFault(EnumCollectionUnit unit, string key)
    {
      Node node = Node.GetChildNode(unit.EnumLimiter, key);
      if (node != null)
      {
        return node.LocalDescription;
      }
      return new LocalString(key);
    }
    
    /// <summary>
    /// Returns a boxed double when the string converts, otherwise the original text as a
    /// LocalString, so callers receive one of two types.
    /// </summary>
    public static object GetNumericResult(string result)
    {
      double newResult;
      if (ConvertionHelper.TryConvert(result, out newResult))
      {
        return newResult;
      }
      return new LocalString(result);
    }

    /// <summary>
    /// Lazily yields faults whose key starts with "Fault" and has exactly one underscore, with the
    /// part after it equal to key. For example, "Fault3_A" with key "A" yields ("Fault3", value),
    /// while "Fault3_A_B" is skipped.
    /// </summary>
    public static IEnumerable<KeyValuePair<string, string>> GetFaultsData(IDictionary<string, string> result, string key)
    {
      foreach (KeyValuePair<string, string> kvp in result)
      {
        if (kvp.Key.StartsWith("Fault", StringComparison.Ordinal))
        {
          // Splitting on '_' separates the fault name from the key it belongs to. With no
          // underscore there is only one part, so the entry is skipped.
          string[] keyParts = kvp.Key.Split('_');
          if (keyParts.Length == 2 && keyParts[1] == key)
          {
            yield return new KeyValuePair<string, string>(keyParts[0], kvp.Value);
          }
        }
      }
    }

    /// <summary>
    /// Same filtering as GetFaultsData, with each value passed through GetNumericResult. Nothing
    /// runs until the sequence is enumerated.
    /// </summary>
    public static IEnumerable<KeyValuePair<string, object>> GetFaultsNumericData(IDictionary<string, string> result, string key)
    {
      foreach (KeyValuePair<string, string> kvp in GetFaultsData(result, key))
      {
        yield return new KeyValuePair<string, object>(kvp.Key, GetNumericResult(kvp.Value));
      }
    }

    #endregion ConvertEnum
  }
}

using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Transformers;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using System;
using System.Collections.Generic;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract
{
    public abstract class UniversalGeneralContainer : UniversalContainer, IActionContainer
    {
        /// <summary>
        /// Passes null for id and both descriptions.
        /// </summary>
        public UniversalGeneralContainer() : this(null, null, null) { }
        /// <summary>
        /// Forwards to UniversalContainer with canSwitchContent and isEditableContent fixed to
        /// false and no nodesType, so only sub-container editability and node types are left to the
        /// caller.
        /// </summary>
        public UniversalGeneralContainer(string id, LocalString description = null, LocalString descriptionExtended = null, Boolean? isEditableSubContainer = null, Type[] subContainerNodesType = null) : base(id, description, descriptionExtended, false, false, isEditableSubContainer, null, subContainerNodesType) { }

        /// <summary>
        /// Assigned in FillTemplate and null before it runs; the same object is also stored in
        /// Transformer under "I".
        /// </summary>
        public AnalogTransformerUnit TransformerI { get; private set; }
        public AnalogTransformerUnit TransformerU { get; private set; }
        public AnalogTransformerUnit TransformerP { get; private set; }
        public AnalogTransformerUnit TransformerZ { get; private set; }

        /// <summary>
        /// Keys are "I", "U", "P" and "Z". Dictionary.Add throws on a duplicate key, so the
        /// dictionary can be filled only once per instance.
        /// </summary>
        readonly Dictionary<String, AnalogTransformerUnit> _Transformer = new Dictionary<String, AnalogTransformerUnit>();
        public Dictionary<String, AnalogTransformerUnit> Transformer
        {
            get { return _Transformer; }
        }

        public NumericRangeUnit RatingF { get; private set; }
        public NumericRangeUnit RatingI { get; private set; }
        public NumericRangeUnit RatingU { get; private set; }
        public NumericRangeUnit RatingP { get; private set; }
        public NumericRangeUnit RatingZ { get; private set; }
        public NumericRangeUnit RatingT { get; private set; }

        /// <summary>
        /// Keys are "F", "I", "U", "P", "Z" and "T", each mapping to the matching Rating property.
        /// </summary>
        readonly Dictionary<String, NumericRangeUnit> _Rating = new Dictionary<String, NumericRangeUnit>();

        public Dictionary<String, NumericRangeUnit> Rating
        {
            get { return _Rating; }
        }

        public DescriptorsContainer Descriptors { get; private set; }
        public SettingsContainer Settings { get; private set; }
        public ParametersContainer Parameters { get; private set; }
        public InputsContainer Inputs { get; private set; }
        public OutputsContainer Outputs { get; private set; }
        public ElementCollectionContainer Elements { get; private set; }

        public NumericUnit TestCount { get; private set; }
        /// <summary>
        /// Public fields rather than properties; both are created in FillTemplate with a range
        /// limited by RatingT.
        /// </summary>
        public NumericUnit TSwitchOn;
        public NumericUnit TSwitchOff;

        public ActionUnit ActionBefore { get; private set; }
        public ActionUnit ActionAfter { get; private set; }

        /// <summary>
        /// Detaching (newParent null) leaves Descriptors untouched; only attaching to a parent
        /// resets its editability data to null.
        /// </summary>
        protected override void OnParentChanging(Node oldParent, Node newParent)
        {
            base.OnParentChanging(oldParent, newParent);

            if (newParent != null)
                Descriptors.IsEditable.Data = null;
        }

        protected override void FillTemplate()
        {
            base.FillTemplate();

            // Descriptors, Settings and Parameters are added in this order, which fixes their
            // order among the container's children.
            Descriptors = new DescriptorsContainer("Descriptors", null, null, false, true) { IsOpen = false, IsAlwaysSwitchable = true };
            Add(Descriptors);

            Settings = new SettingsContainer("Settings", null, null, false, false, null, false) { IsOpen = false };
            Add(Settings);

            Parameters = new ParametersContainer("Parameters", null, null, false, false, null, false) { IsOpen = false };
            Add(Parameters);

            // The five descriptor string units are added inside the delegate passed to
            // Descriptors.Mode.Evaluate with false, not directly.
            Descriptors.Mode.Evaluate(false, delegate
              {
                    Descriptors.Add(new StringUnit("Company", BaseLocalization.Mapping.Company()));
                    Descriptors.Add(new StringUnit("Station", BaseLocalization.Mapping.Station()));
                    Descriptors.Add(new StringUnit("Cell", BaseLocalization.Mapping.Cell()));
                    Descriptors.Add(new StringUnit("Defend", BaseLocalization.Mapping.Defend()));
                    Descriptors.Add(new StringUnit("User", BaseLocalization.Mapping.User()));
              });

            Settings.Add(new SeparateUnit("GroupPrimaries", null, null, new LocalStringData(BaseLocalization.Groups.Transformers())));

            #region Transformer

            TransformerI = new AnalogTransformerUnit("TransformerI", BaseLocalization.I.Transformer(),
                BaseLocalization.I.TransformerExt(), Measure.Amp, true, new AnalogTransformer("I", 1000, 1));
            Settings.Add(TransformerI);
            // The derived formula refers to this unit's own Settings path; the same pattern is
            // used for the ratings and switch times below.
            TransformerI.DerivedFormula = "{[@]Settings.TransformerI}";
            Transformer.Add("I", TransformerI);

            TransformerU = new AnalogTransformerUnit("TransformerU", BaseLocalization.U.Transformer(), BaseLocalization.U.TransformerExt(), Measure.Volt, true, new AnalogTransformer("U", 1000, 1));
            Settings.Add(TransformerU);
            TransformerU.DerivedFormula = "{[@]Settings.TransformerU}";
            Transformer.Add("U", TransformerU);

            TransformerP = new AnalogTransformerUnit("TransformerP", BaseLocalization.P.TransformerReduced(), BaseLocalization.P.TransformerReducedExt(), Measure.Watt, false, new AnalogTransformer("P", 1000, 1));
            Settings.Add(TransformerP);
            // P is bound to Transformer.Mul over TransformerI and TransformerU, so it follows
            // those two instead of being set on its own; editability data is then cleared.
            TransformerP.SetFormula("Transformer.Mul('P',", TransformerI, ",", TransformerU, ")");
            TransformerP.IsEditable.Data = null;
            Transformer.Add("P", TransformerP);

            TransformerZ = new AnalogTransformerUnit("TransformerZ", BaseLocalization.Z.TransformerReduced(), BaseLocalization.Z.TransformerReducedExt(), Measure.Ohm, false, new AnalogTransformer("Z", 1000, 1));
            Settings.Add(TransformerZ);
            // Z is bound to Transformer.Div with TransformerU as the first operand and
            // TransformerI as the second.
            TransformerZ.SetFormula("Transformer.Div('Z',", TransformerU, ",", TransformerI, ")");
            TransformerZ.IsEditable.Data = null;
            Transformer.Add("Z", TransformerZ);

            #endregion

            Settings.Add(new SeparateUnit("GroupWorkingRanges", null, null, new LocalStringData(BaseLocalization.Groups.WorkingRanges())));

            #region Ratings

            // F has no transformer binding, unlike I, U, P and Z below.
            RatingF = new NumericRangeUnit("RatingF", BaseLocalization.F.Rating(), BaseLocalization.F.RatingExt(), Measure.Hertz, false, new NumericRange(25, 350, 1.0 / 10000));
            Settings.Add(RatingF);
            RatingF.StayActiveOnDerived = true;
            RatingF.DerivedFormula = "{[@]Settings.RatingF}";
            Rating.Add("F", RatingF);

            RatingI = new NumericRangeUnit("RatingI", BaseLocalization.I.Rating(), BaseLocalization.I.RatingExt(), Measure.Amp, false, new NumericRange(0, 100, 1.0 / 1000));
            Settings.Add(RatingI);
            // The rating's measure converts through TransformerI, so the transformer units must
            // already exist here.
            RatingI.MeasureData.AnalogTransformer.SetFormula(TransformerI);
            RatingI.StayActiveOnDerived = true;
            RatingI.DerivedFormula = "{[@]Settings.RatingI}";
            Rating.Add("I", RatingI);

            RatingU = new NumericRangeUnit("RatingU", BaseLocalization.U.Rating(), BaseLocalization.U.RatingExt(), Measure.Volt, false, new NumericRange(0, 240, 1.0 / 1000));
            Settings.Add(RatingU);
            RatingU.MeasureData.AnalogTransformer.SetFormula(TransformerU);
            RatingU.StayActiveOnDerived = true;
            RatingU.DerivedFormula = "{[@]Settings.RatingU}";
            Rating.Add("U", RatingU);

            RatingP = new NumericRangeUnit("RatingP", BaseLocalization.P.Rating(), BaseLocalization.P.RatingExt(), Measure.Watt, false, new NumericRange(0, 10000, 1.0 / 10000));
            Settings.Add(RatingP);
            // P and Z ratings bind to the computed transformers, so their conversion follows
            // changes to TransformerI and TransformerU.
            RatingP.MeasureData.AnalogTransformer.SetFormula(TransformerP);
            RatingP.StayActiveOnDerived = true;
            RatingP.DerivedFormula = "{[@]Settings.RatingP}";
            Rating.Add("P", RatingP);

            RatingZ = new NumericRangeUnit("RatingZ", BaseLocalization.Z.Rating(), BaseLocalization.Z.RatingExt(), Measure.Ohm, false, new NumericRange(0, 1000, 1.0 / 10000));
            Settings.Add(RatingZ);
            RatingZ.MeasureData.AnalogTransformer.SetFormula(TransformerZ);
            RatingZ.StayActiveOnDerived = true;
            RatingZ.DerivedFormula = "{[@]Settings.RatingZ}";
            Rating.Add("Z", RatingZ);

            // RatingT is created before the switch times because both use it as their range limit.
            RatingT = new NumericRangeUnit("RatingT", BaseLocalization.T.Rating(), BaseLocalization.T.RatingExt(), Measure.Second, false, new NumericRange(0, 3600, 1.0 / 1000));
            Settings.Add(RatingT);
            RatingT.StayActiveOnDerived = true;
            RatingT.DerivedFormula = "{[@]Settings.RatingT}";
            Rating.Add("T", RatingT);

            #endregion

            Settings.Add(new SeparateUnit("GroupSwitch", null, null, new LocalStringData(BaseLocalization.Groups.Switch())));
            TSwitchOn = new NumericUnit("TSwitchOn", BaseLocalization.Switch.On(), BaseLocalization.Switch.OnExt(), Measure.Second, false, 0);
            Settings.Add(TSwitchOn);

            TSwitchOn.StayActiveOnDerived = true;
            TSwitchOn.DerivedFormula = "{[@]Settings.TSwitchOn}";
            // The range limiter formula points at RatingT, so the allowed switch-on time follows
            // whatever range RatingT holds.
            TSwitchOn.RangeLimiter.SetFormula(RatingT);

            TSwitchOff = new NumericUnit("TSwitchOff", BaseLocalization.Switch.Off(), BaseLocalization.Switch.OffExt(), Measure.Second, false, 0);
            Settings.Add(TSwitchOff);

            TSwitchOff.StayActiveOnDerived = true;
            TSwitchOff.DerivedFormula = "{[@]Settings.TSwitchOff}";
            TSwitchOff.RangeLimiter.SetFormula(RatingT);

            // TestCount starts at 1 within a range built from 1, 100 and 1; unlike the Settings
            // units it is not added to Settings here but to Parameters by OnTestBlockInitialized.
            TestCount = new NumericUnit("TestCount", BaseLocalization.Tests.RunCount(), BaseLocalization.Tests.RunCountExt(), Measure.None, true, 1, new NumericRange(1, 100, 1)) { DerivedFormula = "{[@]Parameters.TestCount}" };

            // Both action units are only created here; they reach Parameters through
            // OnTestBlockInitialized.
            ActionBefore = new ActionUnit("ActionBefore", BaseLocalization.Tests.Action.Before(), BaseLocalization.Tests.Action.BeforeExt(), false, null);
            ActionAfter = new ActionUnit("ActionAfter", BaseLocalization.Tests.Action.After(), BaseLocalization.Tests.Action.AfterExt(), false, null);

            // Runs last so that overrides can use TestCount, ActionBefore and ActionAfter, which
            // are all set by this point.
            OnTestBlockInitialized();
        }

        /// <summary>
        /// Sets default measure prefixes on Settings and Parameters only; Descriptors holds string
        /// units and is not included.
        /// </summary>
        protected override void OnTemplateFilled()
        {
            Settings.SetDefaultMeasurePrefix();
            Parameters.SetDefaultMeasurePrefix();
        }

        /// <summary>
        /// Adds a group separator followed by TestCount, the Scheme unit created in
        /// UniversalContainer.InitProperties, and the two actions, in this display order.
        /// </summary>
        protected virtual void OnTestBlockInitialized()
        {
            Parameters.Add(new SeparateUnit("GroupTestsSettings", null, null, new LocalStringData(BaseLocalization.Groups.TestsSettings())));
            Parameters.Add(TestCount);
            Parameters.Add(Scheme);
            Parameters.Add(ActionBefore);
            Parameters.Add(ActionAfter);
        }

        /// <summary>
        /// Returns null instead of a list of template types.
        /// </summary>
        protected override IList<Type> GetTemplatesType()
        {
            return null;
        }
    }
}

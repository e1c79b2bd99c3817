/*
 * Models a protection as a general container whose Tests collection and Parameters are editable
 * only under its ON setting. FillTemplate builds Tests, adds a configuration separator and the ON
 * switch to Settings, and binds the IsEditable of both Parameters and Tests to one formula over
 * ON. SetPlainMode later resets editability on a fixed set of units, and the static constructor
 * supplies the group name that Group reads.
 */
using System;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract
{
    [Description("Defend")]
    public abstract class DefendContainer : UniversalGeneralContainer, IDefendContainer
    {
        static DefendContainer()
        {
            // Runs once before any instance exists, so the Group getter always finds the "Defends"
            // entry.
            Node.Groups["Defends"] = BaseLocalization.Node.Group.Defends();
        }

        public DefendContainer()
            : this(null, null, null)
        { }

        bool _IsFixedSchema = true;
        public DefendContainer(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableTests = null, Type[] testType = null)
            : base(id, description, descriptionExtended, isEditableTests, testType)
        {
            // Both constructors open the container and make it editable. The Type overload below
            // differs only in wrapping a single test type into an array, or passing null when none
            // is given.
            IsOpen = true;
            IsEditable.Data = true;
        }

        public DefendContainer(string id, LocalString description, LocalString descriptionExtended, Boolean? isEditableTests, Type testType)
            : base(id, description, descriptionExtended, isEditableTests, testType == null ? null : new Type[] { testType })
        {
            IsOpen = true;
            IsEditable.Data = true;
        }

        public override string Group
        {
            get { return Node.Groups["Defends"].GetValue(); }
        }

        public override bool IsAdvancedEmptyCollection
        {
            get { return true; }
        }

        public BooleanUnit ON { get; private set; }

        public TestCollectionContainer Tests { get; private set; }

        public override IUnitable SubContainer
        {
            get { return Tests; }
        }

        protected override void FillTemplate()
        {
            base.FillTemplate();
            Tests = new TestCollectionContainer("Tests", isEditableContent: _IsEditableSubContainer, nodesType: _NodesTypeSubContainer);
            Add(Tests);
            Settings.Add(new SeparateUnit("GroupConfig", null, null, new LocalStringData(BaseLocalization.Groups.Configuration())));
            ON = new BooleanUnit("ON", BaseLocalization.Relay.DefendON(), BaseLocalization.Relay.DefendONExt(), false, true);
            Settings.Add(ON);
            Settings.IsOpen = true;
            // The same array is handed to both SetFormula calls, pairing the ON unit with the text
            // " ? true : null", so Parameters and Tests follow one expression driven by ON.
            var formula = new object[] { ON, " ? true : null" };
            Parameters.IsEditable.SetFormula(formula);
            Parameters.IsOpen = true;
            Tests.IsEditable.SetFormula(formula);
        }

        public virtual void SetPlainMode()
        {
            // Passes null as the editability of the inherited units listed here plus ON; the next
            // call does the same for the scheme and the before and after actions.
            UnitableHelper.SetIsEditable(null, new IUnitable[] { TransformerI, TransformerU, TransformerP, TransformerZ, RatingI, RatingF, RatingU, RatingP, RatingZ, RatingT, TSwitchOn, TSwitchOff, ON });
            UnitableHelper.SetIsEditable(null, new IUnitable[] { Scheme, ActionBefore, ActionAfter });
        }


        public bool IsFixedSchema
        {
            get { return _IsFixedSchema; }
            set { SetProperty("IsFixedSchema", value, ref _IsFixedSchema); }
        }
    }
}

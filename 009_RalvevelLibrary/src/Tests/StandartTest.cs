/*
 * Builds a relay test's parameter template and turns the chosen settings into XML converter
 * parameters. FillTemplate calls the base template first, then adds each parameter group and calls
 * a virtual fill hook for it; by default only the two contact hooks create units, and the others
 * are left for subclasses. FillTestDataConverter later reads the contact values and the switch
 * times, and SetPlainMode locks the units for editing and marks all of them active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.Contacts;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Library.Tests
{
    public abstract class StandartTest : XMLBasedTest
    {
        #region Fields
        /// <summary>
        /// Assigned by FillInContacts during FillTemplate and null before then; kept so
        /// SetPlainMode can lock it.
        /// </summary>
        protected InContactCollectionUnit _InContacts;
        /// <summary>
        /// Assigned by FillOutContacts during FillTemplate and null before then; kept so
        /// SetPlainMode can lock it.
        /// </summary>
        protected OutContactUnit _OutContact;
        #endregion


        #region .ctor
        /// <summary>
        /// Passes a null id to the main constructor, which has no descriptions.
        /// </summary>
        public StandartTest() : this(null)
        {
        }
        public StandartTest(String id, LocalString description = null, LocalString descriptionExtended=null) : base(id, description, descriptionExtended)
        {
        }
        #endregion


        #region Methods
        /// <summary>
        /// Each group is added before its hook runs, so anything the hook adds to Parameters comes
        /// after that group's entry.
        /// </summary>
        protected override void FillTemplate()
        {
            base.FillTemplate();

            #region Mode
            this.Parameters.Add(LibraryFactory.Group.Mode);

            this.FillMode();
            #endregion

            #region AnalogValues
            Parameters.Add(LibraryFactory.Group.AnalogValues);

            FillAnalog();
            FillAdvancedAnalog();
            #endregion

            #region Times
            Parameters.Add(LibraryFactory.Group.Times);

            this.FillTime();
            #endregion

            #region Link
            Parameters.Add(LibraryFactory.Group.OutContacts);

            this.FillInContacts();
            #endregion

            #region Link
            Parameters.Add(LibraryFactory.Group.InContact);

            this.FillOutContacts();
            #endregion

            #region Measurment
            Parameters.Add(LibraryFactory.Group.Measurment);

            this.FillInterpretation();
            #endregion
        }
        /// <summary>
        /// The dictionary indexers throw KeyNotFoundException if "OutContact" or "InContacts" is
        /// missing from parameters.
        /// </summary>
        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            data.Parameters.Add("@CheckTest", "ON");

            #region Link
            var outContact = parameters["OutContact"].ConvertTo<Ralvevel.Frameworks.Relay.Models.Contacts.OutContact>();
            // The contact number is written one lower, so contact 3 is written as 2.
            data.Parameters.Add("InContact@Number", outContact.Number - 1);
            // A normally open contact is written as "0" and any other contact as "1".
            data.Parameters.Add("InContact@Type", outContact.NormalOpen ? "0" : "1") ;

            var inContacts = parameters["InContacts"].ConvertTo<Ralvevel.Frameworks.Relay.Models.Contacts.InContactCollection>();
            data.Parameters.Add("OutContact@OutContactAll", inContacts.ToXmlLine());
            #endregion


            #region  Time
            var tSwitchOn = this.TSwitchOn.ValueOut.Data;
            // A zero time adds no entry, so only nonzero pause values reach the native parameters.
            if (tSwitchOn != 0)
            {
                data.ParametersNative.Add("Time@PauseAfterSwitch", ConvertionHelper.ConvertToString(tSwitchOn));
            }

            var tSwitchOff = this.TSwitchOff.ValueOut.Data;
            if (tSwitchOff != 0)
            {
                data.ParametersNative.Add("Time@Switch", ConvertionHelper.ConvertToString(tSwitchOff) );
            }
            #endregion
        }
        /// <summary>
        /// Reads the count from the TestCount unit; if that unit is null, or reading or casting its
        /// value throws, the exception is swallowed and the count is 1.
        /// </summary>
        protected override int OnGetTestCount()
        {
            if (this.TestCount != null)
            {
                try
                {
                    return (int)this.TestCount.ValueOut.Data;
                }
                catch
                {
                }
            }

            return 1;
        }

        /// <summary>
        /// Empty hooks that subclasses override to add units to their groups.
        /// </summary>
        protected virtual void FillMode()
        {
        }
        protected virtual void FillAnalog()
        {
        }
        protected virtual void FillAdvancedAnalog()
        {
        }
        protected virtual void FillTime()
        {
        }
        protected virtual void FillInContacts()
        {
            // Adds an editable unit bound to the "{[@]Settings.InContacts}" expression and keeps
            // the returned unit in _InContacts.
            _InContacts = LibraryHelper.AddUnit(
                this.Parameters, 
                new InContactCollectionUnit("InContacts", isEditable: true),
                null,
                "{[@]Settings.InContacts}");
        }
        protected virtual void FillOutContacts()
        {
            _OutContact = LibraryHelper.AddUnit(
                this.Parameters,
                new OutContactUnit("OutContact", isEditable: true),
                null,
                "{[@]Settings.OutContact}");
        }
        protected virtual void FillInterpretation()
        { 
        }


        /// <summary>
        /// Turns off editing on the rating, setting and time units and on both contact fields. It
        /// then sets every IUnit in Parameters to active and to stay active on derived tests.
        /// </summary>
        public virtual void SetPlainMode()
        {
            UnitableHelper.SetIsEditable(false, this.RatingI, this.RatingF, this.RatingU, this.RatingP, this.RatingZ, this.RatingT);

            UnitableHelper.SetIsEditable(false, TestCount, Scheme, ActionBefore, ActionAfter, 
                TSwitchOn, TSwitchOff, _InContacts, _OutContact);

            foreach (var unit in this.Parameters.OfType<Ralvevel.Frameworks.Relay.Structure.Unitable.Units.IUnit>())
            {
                unit.IsActive = true;
                unit.StayActiveOnDerived = true;
            }
        }
        #endregion
    }
}

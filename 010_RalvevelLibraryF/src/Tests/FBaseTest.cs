/*
 * Forms the common base for the four F tests, which take DefendF as their parent type. FillMode
 * and FillAnalog add the Fault collection and the base voltage to Parameters, each derived from
 * the same path on the parent. FillTestDataConverter turns the test's parameter values into
 * converter entries, choosing DC or AC power from the fault selection. SetPlainMode clears the
 * derivation and editability formulas that FillMode set up, and ConvertFault reads from the same
 * Fault unit.
 */
using Ralvevel.Library.F;
using Ralvevel.Library.F.Containers;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Library;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;

namespace Ralvevel.Library.F.Tests
{
    public abstract class FBaseTest : StandartTest
    {
        public FBaseTest()
            : this(null, null, null)
        {
        }

        public FBaseTest(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description, descriptionExtended)
        {
            // Sets the parent type to DefendF, which the derived formulas below point to with
            // their Parameters paths.
            DerivedParentType = typeof(DefendF);
        }

        #region Unit Definitions

        EnumCollectionUnit _Fault;

        NumericUnit U;

        #endregion

        #region Template

        protected override void FillMode()
        {
            // Derived from Parameters.Fault, the unit that DefendF computes from AnalogType.
            _Fault = LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.EnumCollectionUnit>(Parameters, LibraryFFactory.Mode.Fault(), null, "{[@]Parameters.Fault}");
        }

        protected override void FillAnalog()
        {
            U = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.Base(null, true, LibraryFFactory.UDefault), RatingU, TransformerU, null, "{[@]Parameters.U}");
        }

        protected override string GetReleName()
        {
            // The returned name is used as-is by the base class; this override always returns
            // "ReleU".
            return "ReleU";
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);

            // Both lookups require the "U" and "Fault" keys, since the Dictionary indexer throws
            // when a key is missing.
            data.Settings.Add("UNoLoad", parameters["U"]);

            // A CN_DC selection sets DC power and turns on the Uab/Uc flag without filling any
            // faults; any other selection sets AC power and fills each selected fault.
            if ((parameters["Fault"] as EnumCollection).Contains(new EnumItem("CN_DC")))
            {
                data.Rele.Add("Power@TypePower", "DC");
                data.Parameters.Add("Fault@FaultpowerUabOutUcIc", "ON");
            }
            else
            {
                data.Rele.Add("Power@TypePower", "AC");
                LibraryHelper.FillFaults(data.Parameters, parameters["Fault"] as EnumCollection);
            }
        }

        /// <summary>
        /// Passes the call on to LibraryHelper unchanged, giving derived tests a shorter name for
        /// adding units.
        /// </summary>
        protected static T AddUnit<T>(Node container, T unit, object isEditableFormula = null, string derivedFormula = null, bool? stayActiveOnDerived = null) where T : Frameworks.Relay.Structure.Unitable.Units.IUnit
        {
            return LibraryHelper.AddUnit(container, unit, isEditableFormula, derivedFormula, stayActiveOnDerived);
        }

        protected static NumericUnit AddNumericUnit(Node container, NumericUnit unit, object rangeSource = null, object analogTransformer = null, object isEditableFormula = null, string derivedFormula = null, bool? stayActiveOnDerived = null)
        {
            return LibraryHelper.AddNumericUnit(container, unit, rangeSource, analogTransformer, isEditableFormula, derivedFormula, stayActiveOnDerived);
        }

        protected LocalString ConvertFault(string key)
        {
            // Relies on _Fault, so it works only after FillMode has run.
            return LibraryTestHelper.ConvertFault(_Fault, key);
        }

        /// <summary>
        /// Needs FillMode and FillAnalog to have run first, since it uses U and _Fault without
        /// checking for null.
        /// </summary>
        public override void SetPlainMode()
        {
            base.SetPlainMode();

            U.IsEditable.Data = null;

            // Clears both derivation formulas, so editability and hidden items no longer follow
            // the parent.
            _Fault.IsEditable.DerivedFormula = null;
            _Fault.HiddenItems.DerivedFormula = null;

            // The "Setting" and "Tolerance" entries are cast with as, so each one becomes null
            // when it is not an IUnitable.
            UnitableHelper.SetIsEditable(null, _Fault, Parameters["Setting"] as Frameworks.Relay.Structure.Unitable.IUnitable, Parameters["Tolerance"] as Frameworks.Relay.Structure.Unitable.IUnitable);
        }

        #endregion
    }
}

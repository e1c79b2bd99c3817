/*
 * Abstract base for the U tests: it builds the fault, frequency, phase and current units, the
 * input contacts and the fault schemes, and turns the chosen values into converter entries.
 * ConvertFault and SetPlainMode use _Fault, which FillMode creates, so FillMode has to run before
 * them. FillTestDataConverter chooses DC or AC power from the fault set and sends current and
 * phase only when they are not zero. SetPlainMode drops the derived fault formulas and passes the
 * main units to UnitableHelper.SetIsEditable.
 */
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Schemes;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;
using System;
using System.Collections.Generic;

namespace Ralvevel.Library.U.Tests
{
    public abstract class UBaseTest : StandartTest
	{
		#region Properties

		// Свойства режима неисправностей
		private EnumCollectionUnit _Fault;

		// Искомые параметры
		private NumericUnit Freq;

		private NumericUnit Phi;

		private NumericUnit I;

		#endregion

		#region Ctors

		public UBaseTest() : this(null) { }

		public UBaseTest(string id, LocalString description = null, LocalString descriptionExtended = null)
			: base(id, description, descriptionExtended)
		{
            // The formula below disables the test unless the Characteristic setting is
            // IndependentMin or IndependentMax.
            DerivedParentType = typeof(Containers.DefendU);

            IsActiveDisabled.DerivedFormula = @"{[@]Settings.Characteristic} != 'IndependentMin' && {[@]Settings.Characteristic} != 'IndependentMax'";
		}

		#endregion

        #region ProtectionsBaseTest

		protected override void FillMode()
		{
            _Fault = LibraryHelper.AddUnit(Parameters, LibraryUFactory.Mode.Fault(), null, "{[@]Parameters.Fault}");
            _Fault.IsEditable.DerivedFormula = "U.FaultEditableConvert({[@]Settings.AnalogType})";
            _Fault.HiddenItems.DerivedFormula = "U.FaultHiddenItemsConvert({[@]Settings.AnalogType})";

            Scheme.EnumLimiter.Add(SchemeItem.System("U_DC_Uab", LibraryLocalization.Scheme.U_DC_Uab));
            Scheme.EnumLimiter.Add(SchemeItem.System("U_AC_Uab180", LibraryLocalization.Scheme.ACUab180));
            
            // A DC_Uab fault gives U_DC_Uab, ACUab180 gives U_AC_Uab180, and any other fault gives
            // an empty scheme; both names are registered just above.
            Scheme.SetFormula(_Fault, " != 'DC_Uab' ? (", _Fault, "!= 'ACUab180' ? '' : 'U_AC_Uab180') : 'U_DC_Uab'");
        }

        #region AndClass

        protected override void FillAnalog()
		{
			// Frequency defaults to 50, and phase and current default to 0. Each is derived from
			// its matching Settings or Parameters entry.
			Freq = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.F.Base(null, true, 50), RatingF, null, null, @"{[@]Settings.Freq}");
            Phi = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.UI(null, true, 0), null, null, null, @"{[@]Parameters.Phi}");
            I = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.Check(null, false, 0), RatingI, TransformerI, null, @"{[@]Parameters.ITest}");
        }

        protected override void FillInContacts()
        {
            // For a DC_Uab fault the contacts are fixed to '!1;0;0;0'; any other fault takes them
            // from Settings.InContacts.
            _InContacts = LibraryHelper.AddUnit(Parameters, new InContactCollectionUnit("InContacts", isEditable: true), null, @"{[Parameters]Fault}=='DC_Uab'? '!1;0;0;0' : {[@]Settings.InContacts}");
        }

        protected override string GetReleName()
        {
            return "ReleU";
        }

        #endregion

        #endregion

        #region Members

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);

            // Values within 1e-7 of zero count as zero and are left out. The (double) cast
            // unboxes, so ITest and Phi must be stored as double or InvalidCastException is
            // thrown.
            if (Math.Abs((double)parameters["ITest"]) > 0.0000001)
            {
                data.Settings.Add("INoLoad", parameters["ITest"]);
            }

            // Frequency is always sent, unlike current and phase.
            data.Settings.Add("Freq", parameters["Freq"]);

            if (Math.Abs((double)parameters["ITest"]) > 0.0000001)
            {
                // Ioperate is ITest divided by 1.2, so an ITest of 1.2 gives 1.0 and 6 gives 5.
                data.Settings.Add("Ioperate", ConvertionHelper.ConvertTo<double>(parameters["ITest"], false, null) / 1.2);
            }

            if (Math.Abs((double)parameters["Phi"]) > 0.0000001)
            {
                data.Settings.Add("Phi", parameters["Phi"]);
            }

            // A fault set holding DC_Uab selects DC power and turns FaultUdc on; any other set
            // selects AC and goes to LibraryHelper.FillFaults. A Fault value that is not an
            // EnumCollection becomes null and throws here.
            if ((parameters["Fault"] as EnumCollection).Contains(new EnumItem("DC_Uab", null, null)))
            {
                data.Rele.Add("Power@TypePower", "DC");
                data.Parameters.Add("Fault@FaultUdc", "ON");
            }
            else
            {
                data.Rele.Add("Power@TypePower", "AC");
                LibraryHelper.FillFaults(data.Parameters, parameters["Fault"] as EnumCollection);
            }
        }

        /// <summary>
        /// Fault keys map to localized text through _Fault, so this works only after FillMode has
        /// run.
        /// </summary>
        protected LocalString ConvertFault(string key)
		{
            return LibraryTestHelper.ConvertFault(_Fault, key);
		}

        public override void SetPlainMode()
        {
            base.SetPlainMode();

            // The AnalogType-based formulas from FillMode are removed, so editability and hidden
            // items no longer follow the settings; _Fault must already exist here.
            _Fault.IsEditable.DerivedFormula = null;

            _Fault.HiddenItems.DerivedFormula = null;

            UnitableHelper.SetIsEditable(null, Freq, Phi, I, _Fault, Parameters["Setting"] as IUnitable, Parameters["Tolerance"] as IUnitable);
        }

        #endregion
    }
}

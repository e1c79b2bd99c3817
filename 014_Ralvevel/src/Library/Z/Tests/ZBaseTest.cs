/*
 * Serves as the common base for Z-protection tests, tying derived tests to the DefendZ parent
 * type. Through the StandartTest fill hooks it adds a fault selection, a frequency value and an
 * earth-coefficient group to Parameters. When the test data is exported, the frequency, the faults
 * and the settings of the chosen earth-coefficient form are written to the XML converter. Plain
 * mode then locks these units, together with the Setting and Tolerance units, against editing.
 */
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Z.Containers;
using Ralvevel.Library.Tests;

using System.Collections.Generic;
using System.Linq;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Library.Z.Tests
{
    public abstract class ZBaseTest : StandartTest
    {
        #region Fields
        protected EnumCollectionUnit _Fault;
        protected NumericUnit _Freq;

        /// <summary>
        /// Filled by FillAdvancedAnalog with the earth-coefficient units; SetPlainMode concatenates
        /// it, so it must have been filled before plain mode is set.
        /// </summary>
        protected List<IUnit> NumericsList;
        #endregion

        public ZBaseTest()
            : this(null)
        { }
        public ZBaseTest(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description, descriptionExtended)
        {
            DerivedParentType = typeof(DefendZ);      
        }

        #region Overrides

        protected override void FillMode()
        {
            _Fault = Parameters.AddUnit<EnumCollectionUnit>(LibraryZFactory.Mode.Fault(), null, "{[@]Parameters.Fault}");
        }

        protected override void FillAnalog()
        {
            // The unit reads its value from the frequency setting, and FillTestDataConverter then
            // reads it back under the key "Freq".
            _Freq = Parameters.AddNumericUnit(LibraryFactory.F.Base(null, true, 50d), RatingF, null, null, "{[@]Settings.Freq}");
        }

        protected override void FillAdvancedAnalog()
        {
            Parameters.AddUnit<SeparateUnit>(LibraryFactory.Group.EarthCoefficient);
            NumericsList = LibraryZFactory.AddEarthCoefficient(Parameters, true);
        }

        protected override string GetReleName()
        {
            return "ReleZ";
        }
        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            // The base entries are written first, and the Z-specific settings and faults are added
            // to them afterwards.
            base.FillTestDataConverter(data, parameters, results);

            // Settings
            data.Settings.Add("Freq", parameters["Freq"]);

            // Parameters
            LibraryHelper.FillFaults(data.Parameters, parameters["Fault"] as EnumCollection);

            // Rele
            string stEarthCoefficient = (parameters["EarthCoefficient"] as EnumItem).Id;
            // The chosen earth-coefficient form decides which pair of values is exported. Z0Z1
            // sends amplitude and angle, RX sends RERL and XEXL, and kL sends kL amplitude and
            // angle. CheckUseReRlXeXl is set to ON only for RX, and an unknown id adds nothing.
            if (stEarthCoefficient == "Z0Z1")
            {
                data.Rele.Add("CheckUseReRlXeXl", "OFF");
                data.Settings.Add("Z0Z1_Amplitude", parameters["EC_Amplitude"]);
                data.Settings.Add("Z0Z1_Angle", parameters["EC_Angle"]);
            }
            else if (stEarthCoefficient == "RX")
            {
                data.Rele.Add("CheckUseReRlXeXl", "ON");
                data.Settings.Add("RERL", parameters["EC_RERL"]);
                data.Settings.Add("XEXL", parameters["EC_XEXL"]);
            }
            else if (stEarthCoefficient == "kL")
            {
                data.Rele.Add("CheckUseReRlXeXl", "OFF");
                data.Settings.Add("kL_Amplitude", parameters["KL_Amplitude"]);
                data.Settings.Add("kL_Angle", parameters["KL_Angle"]);
            }
        }
        #endregion

        #region Helper
        protected LocalString ConvertFault(string key)
        {
            return LibraryTestHelper.ConvertFault(_Fault, key);
        }
        #endregion

        #region Mode
        public override void SetPlainMode()
        {
            base.SetPlainMode();

            // The Setting and Tolerance units are looked up by name.
            UnitableHelper.SetIsEditable(false, new IUnit[] { _Fault, _Freq,
                Parameters["Setting"] as IUnit, Parameters["Tolerance"] as IUnit }.Concat(NumericsList).ToArray());
        }
        #endregion
    }
}

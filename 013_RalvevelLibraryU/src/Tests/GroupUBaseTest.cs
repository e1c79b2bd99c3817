/*
 * Forms the abstract base for tests that live under a DefendGroupU parent. It adds frequency and
 * phase-angle parameters bound to formulas and names the relay "ReleU". It also copies the
 * frequency and fault selection into the XML test converter after the base converter runs.
 */
namespace Ralvevel.Library.U.Tests
{
    using Ralvevel.Frameworks.Relay.Models.Enums;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
    using Ralvevel.Library.Tests;
    using Ralvevel.Library.U.Containers;
    using System.Collections.Generic;

    public abstract class GroupUBaseTest : StandartTest
    {
        /// <summary>
        /// Not assigned in this class; ConvertFault passes it to LibraryTestHelper.ConvertFault as
        /// it is.
        /// </summary>
        protected EnumCollectionUnit _Fault;

        public GroupUBaseTest()
            : this(null, null, null)
        {
            
        }

        public GroupUBaseTest(string id, LocalString description = null, LocalString descriptionExtended = null) 
            : base(id, description, descriptionExtended)
        {
            this.DerivedParentType = typeof(DefendGroupU);
        }

        protected override void FillAnalog()
        {
            // The frequency defaults to 50, the same value DefendUPlainBase fixes for Freq, and is
            // bound to the formula "{[@]Settings.Freq}".
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.F.Base(isActive: true, data: 50), RatingF, null, null, "{[@]Settings.Freq}");
            // The phase-angle parameter defaults to 0 and is bound to "{[@]Parameters.Phi}".
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.UI(isActive: true, data: 0), null, null, null, "{[@]Parameters.Phi}");
        }

        protected override string GetReleName()
        {
            return "ReleU";
        }

        protected override void FillTestDataConverter(Frameworks.Relay.Xml.XMLTestConverter data, System.Collections.Generic.Dictionary<string, object> parameters, System.Collections.Generic.Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);

            // The parameters dictionary must contain "Freq" and "Fault", or the indexer throws
            // KeyNotFoundException. The "as" cast gives null when "Fault" is not an
            // EnumCollection.
            data.Settings.Add("Freq", parameters["Freq"]);
            LibraryHelper.FillFaults(data.Parameters, parameters["Fault"] as EnumCollection);
        }

        protected LocalString ConvertFault(string key)
        {
            return LibraryTestHelper.ConvertFault(this._Fault, key);
        }
    }
}

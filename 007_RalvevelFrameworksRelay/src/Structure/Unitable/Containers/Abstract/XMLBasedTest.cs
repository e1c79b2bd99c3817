/*
 * Implements the test cycle with an XMLTestConverter keyed by GetReleName and GetZoneTag.
 * OnGetTestData collects the Id and output value of every unit in Parameters and Results, lets the
 * subclass fill the converter, and returns its data. Execute sends that data to the driver as a
 * string, and the returned object array goes back through the converter into FillTestResults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using QuaneDor.Driver;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xml;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract
{
    public abstract class XMLBasedTest : TestContainer, IUnitableDebug
    {
        public static void ExecuteData(IDriver driver, object data, Action<object> onDataReady)
        {
            // Data that is not a string reaches the driver as null.
            driver.SendTestObject(data as string, onDataReady);
        }

        public XMLBasedTest()
            : this(null)
        { }

        public XMLBasedTest(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description, descriptionExtended)
        {
        }

        #region IUnitableDebug

        public string DebugInfo
        {
            // Builds the payload through OnGetTestData directly, so reading it leaves IsRunning
            // and the date stamp untouched.
            get { return OnGetTestData() as string; }
        }

        #endregion

        public override void Execute(IDriver driver, object data, Action<object> onDataReady)
        {
            ExecuteData(driver, data, onDataReady);
        }

        protected override void OnSetTestData(object[] resultXml)
        {
            FillTestResults(new XMLTestConverter(GetReleName(), GetZoneTag()).GetResults(resultXml));
        }

        protected override object OnGetTestData()
        {
            var converter = new XMLTestConverter(GetReleName(), GetZoneTag());
            FillTestDataConverter(converter, GetUnitsData(Parameters), GetUnitsData(Results));
            return converter.GetData();
        }

        protected virtual string GetZoneTag()
        {
            // Subclasses override this to use another zone tag for both the request and the result
            // conversion.
            return "Zone1";
        }

        protected abstract string GetReleName();

        protected virtual void FillTestResults(XMLTestResults results)
        {
        }

        protected abstract void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results);

        static Dictionary<string, object> GetUnitsData(Node node)
        {
            var result = new Dictionary<string, object>();
            // Dictionary.Add throws if two units share an Id, so each Id within the node must be
            // unique.
            node.OfType<IUnit>().ForEach(x => result.Add(x.Id, x.ValueOut.Data));
            return result;
        }
    }
}

/*
 * Base for a single runnable test whose measured values live in a Results container and whose run
 * state sits in a TestManagerObject. A run starts with GetTestData, which marks the test running
 * and clears the date stamp before asking the subclass for its payload. Execute then runs against
 * an IDriver, and SetTestData hands the answer to the subclass, clears IsRunning and stamps the
 * current time. ClearResult resets each result unit and the stamp, IsValid folds the accessible
 * results into one verdict, and GetXml/SetXml carry the evaluation flag and date through
 * serialization.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xml;
using QuaneDor.Driver;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract
{
    [Description("Test")]
    public abstract class TestContainer : UniversalGeneralContainer, ITestContainer
    {
        public TestContainer() : this(null) { }
        public TestContainer(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description, descriptionExtended)
        {
            IsOpen = false;
        }

        public abstract void Execute(IDriver driver, object data, Action<object> onDataReady);

        #region Results

        public ResultsCollectionContainer Results { get; private set; }

        Type _HeaderSource;
        /// <summary>
        /// Returns the explicitly set type if any, otherwise the runtime type of the first node in
        /// Results, or null when Results is empty.
        /// </summary>
        public Type HeaderSource
        {
            get
            {
                if (_HeaderSource != null)
                    return _HeaderSource;

                var node = Results.FirstOrDefault();
                if (node != null)
                    return node.GetType();
                else
                    return null;
            }
            set { SetProperty("HeaderSource", value, ref _HeaderSource); }
        }

        protected abstract void OnSetTestData(object[] result);

        protected abstract object OnGetTestData();

        #endregion

        #region Unitable

        public override bool IsAdvanced
        {
            get { return true; }
        }

        public override IUnitable SubContainer
        {
            get { return Results; }
        }

        public override void SetXml(XElement element, XSerializableMode mode)
        {
            base.SetXml(element, mode);
            // GetTestManager below creates a TestManagerObject, which these casts rely on.
            // IsEvaluated is read as a nullable flag, and the date falls back to the default when
            // the attribute is absent.
            var context = TestManager as TestManagerObject;
            context.IsEvaluated = element.GetAttributeData<bool?>("IsEvaluated");
            context.DateStamp = element.GetAttributeDataOrDefault<DateTime?>("Date");
        }

        public override XElement GetXml(XSerializableMode mode)
        {
            var element = base.GetXml(mode);
            var context = TestManager as TestManagerObject;
            element.SetData(context.IsEvaluated, "@IsEvaluated");
            element.SetDataOrDefault<DateTime?>(context.DateStamp, null, "@Date");
            return element;
        }

        protected override void FillTemplate()
        {
            base.FillTemplate();
            Settings.IsActive = false;
            Results = new ResultsCollectionContainer();
            Add(Results);
        }

        protected override void OnTemplateFilled()
        {
            base.OnTemplateFilled();
            MeasureObjectHelper.SetDefaultMeasurePrefix(Results);
        }

        protected override TestManagerBase GetTestManager(NodeIdentifer nodeIdentifer)
        {
            return new TestManagerObject(nodeIdentifer, this);
        }

        ICommand _ClearResultCommand;
        public ICommand ClearResultCommand
        {
            get
            {
                // Built on first access and cached, so every caller shares one command.
                _ClearResultCommand = _ClearResultCommand ?? new RelayCommand(param =>
                    {
                        ClearResultCommandEval();
                    });
                return _ClearResultCommand;
            }
        }

        protected virtual void ClearResultCommandEval()
        {
            (TestManager as TestManagerObject).DateStamp = DateTime.MinValue;
            Results
                .OfType<IResultUnit>()
                .ForEach(x => { x.ClearResultCommand.Execute(null); });
        }

        #endregion

        bool _IsRunning;
        public bool IsRunning 
        {
            get { return _IsRunning; }
            protected set { SetProperty("IsRunning", value, ref _IsRunning); }
        }

        /// <summary>
        /// Returns null as soon as any accessible result is missing or undecided, false if any is
        /// invalid, true if all are valid, and null when no accessible result exists. For example,
        /// valid, invalid, valid gives true, then false, and false stays.
        /// </summary>
        public bool? IsValid()
        {
            bool? result = null;
            foreach (var resultUnit in Results
                .OfType<IResultUnit>()
                .Where(item => UnitableHelper.HasUserAccess(item)))
            {
                Result item = resultUnit.ValueOut.Data as Result;
                if (item == null || item.IsValid == null)
                    return null;
             
                if (item.IsValid == false)
                    result = false;
                else if (result == null)
                    result = true;
            }
            return result;
        }

        public void ClearResult()
        {
            ClearResultCommand.Execute(null);
            IsRunning = false;
            (TestManager as TestManagerObject).DateStamp = DateTime.MinValue;
        }

        public void SetTestData(object[] result)
        {
            OnSetTestData(result);           
            IsRunning = false;
            (TestManager as TestManagerObject).DateStamp = DateTime.Now;
        }

        public object GetTestData()
        {
            // The flag and the cleared stamp are set before the subclass builds the payload, so
            // the test already shows as running while its data is assembled.
            IsRunning = true;
            (TestManager as TestManagerObject).DateStamp = DateTime.MinValue;
            return OnGetTestData();
        }

        public int GetTestCount()
        {
            // Never below 1: an override returning 0 or a negative count yields 1, while 5 stays
            // 5.
            return Math.Max(1, OnGetTestCount());
        }

        protected virtual int OnGetTestCount()
        {
            return 1;
        }
    }
}

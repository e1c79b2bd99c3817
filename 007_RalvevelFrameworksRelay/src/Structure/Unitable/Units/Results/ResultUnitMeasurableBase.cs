/*
 * Base for result units with a measure, each of which also owns a markup template manager. The
 * manager is created in the constructor and follows the unit through localization and XML. It is
 * updated after the base on UpdateLocalization, reads from the child element named
 * MarkupTemplateManager on SetXml, and has its XML appended to the base element on GetXml. A clear
 * command sets the data to null through an overridable step.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using Ralvevel.Frameworks.Relay.Xml;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results
{
    public abstract class ResultUnitMeasurableBase<T> : MeasurableUnit<T>, IResultUnit
    {
        #region Ctors

        public ResultUnitMeasurableBase() : this(null) { }

        public ResultUnitMeasurableBase(string id, LocalString description = null, LocalString descriptionExtended = null, Measure measure = Measure.None, bool isActive = true, T data = default(T)) :
            base(id, description, descriptionExtended, measure, isActive, data)
        {
            // Id is read after the base constructor has run; for a ResultMultiNumericUnit with id
            // V1 this gives ResultMultiNumericUnit_V1.
            GeneratedId = GetType().Name + "_" + Id;
            MarkupTemplateManager = new UnitableMarkupTemplateManager(this);
        }
        #endregion

        #region IUnitableMarkupContainer Members

        public string GeneratedId { get; private set; }
        public UnitableMarkupTemplateManager MarkupTemplateManager { get; private set; }

        public override void UpdateLocalization()
        {
            base.UpdateLocalization();
            MarkupTemplateManager.UpdateLocalization();
        }

        #endregion

        #region XSerializable Members

        public override void SetXml(XElement element, XSerializableMode mode)
        {
            base.SetXml(element, mode);
            // The base reads its part first, then the manager reads only its own child element.
            MarkupTemplateManager.SetXml(element.Element("MarkupTemplateManager"));
        }

        public override XElement GetXml(XSerializableMode mode)
        {
            XElement element = base.GetXml(mode);
            // The manager's XML is added after everything the base wrote.
            element.Add(MarkupTemplateManager.GetXml());
            return element;
        }

        #endregion

        #region Overrides

        public override bool HasEditableDescriptor { get { return true; } }

        protected override bool HasDefaultValueData()
        {
            return true;
        }

        /// <summary>
        /// Overridden with an empty body, so nothing extra happens here when part of the value data
        /// is set.
        /// </summary>
        protected override void OnSetValueDataPart()
        {
            //Do nothing
        }
        #endregion

        #region Commands
        private System.Windows.Input.ICommand _ClearResultCommand;
        public System.Windows.Input.ICommand ClearResultCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards; its parameter is ignored.
                _ClearResultCommand = _ClearResultCommand ?? new RelayCommand((param) => ClearResultCommandEval());
                return _ClearResultCommand;
            }
        }

        /// <summary>
        /// Virtual so that derived units can change how a result is cleared; here the data is set
        /// to null.
        /// </summary>
        protected virtual void ClearResultCommandEval()
        {
            SetData(null);
            return;
        }
        #endregion
    }
}

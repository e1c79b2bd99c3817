/*
 * Base for units whose value is a Result. Whenever something that affects counting changes, such
 * as the parent, the active state, IsActiveDisabled, IsEditable or the result's validity, it finds
 * the nearest UniversalContainer above the relevant node and asks its TestManager to update
 * statistics. It also owns a UnitableMarkupTemplateManager that follows the unit's localization
 * and XML, and offers a command that clears the result.
 */
using System.Windows.Input;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results
{
    /// <summary>
    /// Юнит определенного результата
    /// </summary>
    /// <typeparam name="T">Тип результата</typeparam>
    public abstract class ResultUnitBase<T> : Unit<T>, IResultUnit where T : Result
    {
        #region service
        public string GeneratedId { get; private set; }
        #endregion

        #region property
        public UnitableMarkupTemplateManager MarkupTemplateManager { get; private set; }


        ICommand _ClearResultCommand;
        public ICommand ClearResultCommand
        {
            get
            {
                // Created on first read and reused afterwards; executing it calls
                // ClearResultCommandEval, whatever the parameter.
                _ClearResultCommand = _ClearResultCommand ?? new RelayCommand((param) => ClearResultCommandEval());
                return _ClearResultCommand;
            }
        }
        #endregion

        #region fields
        /// <summary>
        /// Last seen validity of the result, null when the unit is constructed without data; a new
        /// value refreshes statistics only when its validity differs from this.
        /// </summary>
        private bool? _IsValid;

        #endregion

        #region constructor
        public ResultUnitBase()
            : this(null)
        {
        }
        public ResultUnitBase(string id, LocalString description = null, LocalString descriptionExtended = null,
            bool isActive = true, T data = null)
            : base(id, description, descriptionExtended, isActive, data)
        {
            // Built once from the runtime type name and Id; for a type named ResultUnitA with Id
            // "r1" this gives "ResultUnitA_r1", and a null Id leaves only the type name and the
            // underscore.
            GeneratedId = GetType().Name + "_" + Id;

            _IsValid = (data == null) ? null : data.IsValid;

            IsActiveDisabled.ValueOutChanged += CountersDependency_ValueOutChanged;
            IsEditable.ValueOutChanged += CountersDependency_ValueOutChanged;

            MarkupTemplateManager = new UnitableMarkupTemplateManager(this);
        }
        #endregion

        #region override
        public override void UpdateLocalization()
        {
            base.UpdateLocalization();
            MarkupTemplateManager.UpdateLocalization();
        }
        public override void SetXml(XElement element, XSerializableMode mode)
        {
            base.SetXml(element, mode);
            // Reads the MarkupTemplateManager child element, which GetXml appends after the base
            // content.
            MarkupTemplateManager.SetXml(element.Element("MarkupTemplateManager"));
        }
        public override XElement GetXml(XSerializableMode mode)
        {
            var element = base.GetXml(mode);
            element.Add(MarkupTemplateManager.GetXml());
            return element;
        }

        protected override void OnParentChanging(Node oldParent, Node newParent)
        {
            base.OnParentChanging(oldParent, newParent);
            // Both the container being left and the one being joined are refreshed.
            UpdateCounters(oldParent);
            UpdateCounters(newParent);
        }
        protected override void OnValueOutChangedSuccessfully(IOut<T> valueOut)
        {
            // A null result always refreshes the counters and leaves the cached validity as it
            // was.
            if (valueOut.Data == null)
            {
                UpdateCounters(Parent);
                return;
            }
            var isValid = valueOut.Data.IsValid;
            if (isValid != _IsValid)
            {
                _IsValid = valueOut.Data.IsValid;
                UpdateCounters(Parent);
            }
        }
        #endregion


        void UpdateCounters(Node node)
        {
            if (node != null)
            {
                // Searches upward from the node for a UniversalContainer; nothing happens for a
                // null node or when none is found.
                var container = node.GetParent<UniversalContainer>(true);
                if (container != null)
                    container.TestManager.UpdateStatistic();
            }
        }
        void CountersDependency_ValueOutChanged(object sender, ValueOutArgs e)
        {
            UpdateCounters(Parent);
        }

        #region unit
        public override bool HasEditableDescriptor
        {
            get
            {
                return true;
            }
        }
        protected override bool HasDefaultValueData()
        {
            return true;
        }

        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            UpdateCounters(Parent);
        }


        protected override void OnSetValueDataPart()
        {
            // Для Data.Clone() - не нужно
        }
        #endregion

        #region method
        /// <summary>
        /// Virtual so that derived units can change what clearing does; here the data is set to
        /// null.
        /// </summary>
        protected virtual void ClearResultCommandEval()
        {
            SetData(null);
        }
        #endregion
    }
}

/*
 * Item<T> is a node cell whose content lives in a Value<T> object holding data, a formula and the
 * choice between them (Source), and it publishes the evaluated, coerced result as ValueOut. The
 * value object reports its changes through ValuePropertyChanged. A "ValueOut" change is
 * re-evaluated by GetValueOut, and OnValueOutChanged compares the result with the cached
 * _previousValueOut before raising value-changed and property notifications. A DerivedFormula
 * template has its "[@]" replaced with the path from this node to DerivedParent and is applied
 * through SetFormulaFromDerived. Virtual hooks let subclasses coerce input and results, supply
 * default data or defer Init; when IsLazyInit returns true, Init must be called before Value or
 * ValueOut is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;

using Ralvevel.Frameworks.Relay.Structure.Nodable.Paths;
using Ralvevel.Frameworks.Relay.Formula;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    public class Item<T> : ValuableNode, IItem
    {
        /// <summary>
        /// Template text that takes effect only through CalculateDerivedFormula, which replaces
        /// each "[@]" with the path to DerivedParent.
        /// </summary>
        private string _DerivedFormula;
        

        /// <summary>
        /// Static, so one instance is shared by every Item of the same closed type T;
        /// CreateDefaultValueData fills it on first use.
        /// </summary>
        protected static T _DefaultValueDataInstance;
        /// <summary>
        /// Passed to each new Value&lt;T&gt; as its default; it stays default(T) unless
        /// HasDefaultValueData returns true before InitValue runs.
        /// </summary>
        protected T _DefaultValueData;
        
        /// <summary>
        /// Last reported result, seeded by Init; OnValueOutChanged compares new results against it,
        /// and SetSource returns it when the source does not change.
        /// </summary>
        protected IOut<T> _previousValueOut;
        

        private ValueInteractiveManager _ValueManager;
        private ICommand _SwitchSourceCommand;

        private static Type _DataType = typeof(T);
        /// <summary>
        /// Evaluated once per closed type; when true, OnValueOutChanged reports every evaluation,
        /// even one equal to the cached result.
        /// </summary>
        private static bool isStructureData = StructureHelper.IsStructure(typeof(T));

        /// <summary>
        /// Объект значения (данные, формула, источник), чьи изменения приходят в ValuePropertyChanged.
        /// </summary>
        public Value<T> Value { get; protected set; }

        public Item()
            : this(null, null, null, default(T))
        {
        }

        /// <summary>
        /// Init runs here unless IsLazyInit returns true, and any overrides it calls run before a
        /// subclass constructor body; the manager is created only after Init.
        /// </summary>
        public Item(string id, LocalString description = null, LocalString descriptionExtended = null, T data = default(T))
            : base(id, description, descriptionExtended)
        {
            if (!IsLazyInit())
                Init(data);

            _ValueManager = new ValueInteractiveManager(this);
        }

        public Item(NodeIdentifer nodeIdentifer, LocalString description = null, LocalString descriptionExtended = null, T data = default(T))
            : base(nodeIdentifer, description, descriptionExtended)
        {
            if (!IsLazyInit())
                Init(data);

            _ValueManager = new ValueInteractiveManager(this);
        }

        #region Properties

        #region IValue<T> implementation
        public override IOut SetSource(SourceEnum value)
        {
            OnSetValueDataPart();

            // Compared against the base source of the value object rather than Source; if they are
            // equal, nothing is re-evaluated or raised.
            if (!Equals(Value.GetBaseSource(), value))
            {
                Value.SetSource(value);
                return OnValueOutChanged();
            }

            return _previousValueOut;
        }

        public override SourceEnum Source
        {
            get { return Value.Source; }
            set
            {
                SetSource(value);
            }
        }
        
        


        public override string Formula
        {
            get { return Value.Formula; }
            set 
            {
                OnSetValueDataPart();

                // The value object rebuilds its evaluator only when the text changes and raises
                // Formula, FormulaParts, ItemPathCollection (and ValueOut on a formula source),
                // which come back through ValuePropertyChanged.
                Value.Formula = value;
            }
        }

        public override string DerivedFormula
        {
            get { return _DerivedFormula; }
            set
            {
                // Only an actual change recalculates, and it is forced, so clearing the template
                // also resets the cell to Data with an empty formula.
                if (SetPropertyValue("DerivedFormula", value, ref _DerivedFormula))
                {                    
                    CalculateDerivedFormula(true);
                }
            }
        }

        public override IEnumerable<Out<DataExpression>> GetFormulaExpression()
        {
            return Value.GetFormulaExpression();
        }
        
        public ValueInteractiveManager ValueManager
        {
            get { return _ValueManager; }
        }
        
        #endregion

        public override Type DataType
        {
            get { return _DataType; }
        }

        public T Data
        {
            get
            {            
                // Reads go through GetCoercedData; the setter stores the value without
                // CoerceSetData, which is applied only in SetValueObjectData, InitValue and XML
                // loading.
                return GetCoercedData(Value.Data);
            }
            set
            {                
                
                OnSetValueDataPart();

                // The value object moves the StructureChanged subscription of structure data and
                // raises "Data"; storing data while the cell is on a formula raises only "Data",
                // not a change of value.
                Value.Data = value;
            }
        }

        public IOut<T> ValueOut
        {
            get
            {
                // Evaluated anew on every read; nothing here caches it, and reading it raises no
                // events.
                return GetValueOut();
            }
        }
        
        public IList<ItemPath> ItemPathCollection
        {
            get
            {
                return Value.ItemPathCollection;
            }
        }

        public IList<object> FormulaParts
        {
            get
            {
                return Value.FormulaParts;
            }
        }
        #endregion

        public override void UpdateLocalization()
        {
            base.UpdateLocalization();
            var data = Data;
            // When Data is null, the default data is localized instead; OnValueOutChanged then
            // raises a change only if the refreshed result differs or T is structure data.
            var localizable = (data != null ? data : _DefaultValueData) as ILocalizable;
            if (localizable != null)
                localizable.UpdateLocalization();
            OnValueOutChanged();
        }

        #region Override methods

        protected override void OnDerivedParentChanged(Node oldParent, Node newParent)
        {
            base.OnDerivedParentChanged(oldParent, newParent);
            // Not forced, so with an empty template a parent change leaves the current formula and
            // source as they are.
            CalculateDerivedFormula(false);
        }

        protected override void SetData(object value)
        {
            // The cast throws for an object of another type, and also for null when T is a value
            // type.
            Data = (T)value;
        }

        protected override object GetData()
        {
            return Data;
        }

        protected override IOut GetValue()
        {
            return ValueOut;
        }

        public override IOut GetActualValue()
        {
            return GetValueOut();
        }

        protected override void OnHierarchicalDescriptionCurrentChanged()
        {
            base.OnHierarchicalDescriptionCurrentChanged();
            // Only an invalid result is re-evaluated, because GetCoercedValue builds its error
            // from HierarchicalDescription and so it must pick up the new description.
            if (!_previousValueOut.IsValid)
                OnValueOutChanged();            
        }

        #endregion
        
        /// <summary>
        /// Formula is set before Source switches to Formula, so the switch evaluates the new text;
        /// when clearing, the source returns to Data before the formula is emptied.
        /// </summary>
        protected virtual void SetFormulaFromDerived(string formula)
        {
            if (!string.IsNullOrEmpty(formula))
            {
                Formula = formula;
                Source = SourceEnum.Formula;
            }
            else
            {
                Source = SourceEnum.Data;
                Formula = "";
            }
        }

        

        protected virtual bool HasDefaultValueData()
        {
            return false;
        }

        protected virtual IOut<T> GetCoercedValue(IOut<T> valueOut)
        {
            // An invalid result is rewrapped with an ItemValueOutError carrying this item's
            // HierarchicalDescription and the original error; valid results pass through
            // unchanged.
            if (!valueOut.IsValid)
            {
                return new Out<T>(valueOut.Data, new ItemValueOutError(HierarchicalDescription, valueOut.Error, this));
            }

            return valueOut;
        }

        protected virtual T GetCoercedData(T data)
        {
            return data;
        }

        protected virtual T CoerceSetData(T value)
        {
            return value;
        }

        protected virtual void OnSetValueDataPart()
        {
        }

        protected virtual T CreateDefaultValueData()
        {
            // For a value-type T this comparison with null is always false, so the method returns
            // default(T) and never calls Activator; for a reference type, T needs a public
            // parameterless constructor.
            if (_DefaultValueDataInstance == null)
            {
                _DefaultValueDataInstance = Activator.CreateInstance<T>();
            }

            return _DefaultValueDataInstance;
        }

        protected virtual bool IsLazyInit()
        {
            return false;
        }

        protected void Init(T data)
        {
            // The default must exist before InitValue, which hands _DefaultValueData to the new
            // Value<T>.
            if (HasDefaultValueData())
            {
                _DefaultValueData = CreateDefaultValueData();
            }

            InitValue(data);
            // The cache is seeded from the data value even when the formula source is active.
            _previousValueOut = GetCoercedValue(GetDataValue());
        }

        protected virtual void InitValue(T data)
        {
            Value = new Value<T>(this, CoerceSetData(data), _DefaultValueData);
            // Without this link, changes inside the value object would not reach
            // ValuePropertyChanged or the item's listeners.
            Value.PropertyChangedAction = ValuePropertyChanged;
        }

        private void CalculateDerivedFormula(bool forced)
        {
            var isNullOrEmpty = string.IsNullOrEmpty(_DerivedFormula);
            if (forced || !isNullOrEmpty)
            {
                // With a DerivedParent whose path is P, a template "[@]*2" becomes "P*2"; an empty
                // template or a missing parent passes "", which switches the cell to Data.
                SetFormulaFromDerived(isNullOrEmpty || DerivedParent == null? "" : _DerivedFormula.Replace("[@]", NodePath.GetPath(this, DerivedParent)));
            }
        }

        protected virtual void SetValueObjectData(T value)
        {
            Data = CoerceSetData(value);
        }

        #region Evaluation of value

        private IOut<T> GetValueOut()
        {
            return GetCoercedValue(Source == SourceEnum.Data ? GetDataValue() : GetFormulaValue());
        }

        public Out<T> GetFormulaValue()
        {
            return Value.GetFormulaValue();
        }

        public Out<T> GetDataValue()
        {
            return Value.GetDataValue();
        }
        
        protected virtual bool OnValueOutChanging(IOut<T> valueOut)
        {
            return true;
        }        
        protected virtual void OnValueOutChangedSuccessfully(IOut<T> valueOut)
        {
        }


        /// <summary>
        /// Получает имена изменённых свойств действующего объекта значения: изменение его
        /// ValueOut пересчитывает значение элемента, остальные свойства передаются дальше.
        /// </summary>
        protected void ValuePropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "ValueOut":
                    OnValueOutChanged();
                    break;
                case "Source":
                case "Data":
                case "Formula":
                case "FormulaParts":
                case "ItemPathCollection":
                    OnPropertyChanged(propertyName);
                    break;
            }
        }

        protected IOut OnValueOutChanged(IOut<T> valueOut = null)
        {
            if (valueOut == null)
                valueOut = GetValueOut();

            // The cache is updated before OnValueOutChanging, so a change the hook rejects is
            // still cached and will not fire again for an equal result.
            if (isStructureData || !object.Equals(_previousValueOut, valueOut))
            {
                _previousValueOut = valueOut;
                if (OnValueOutChanging(valueOut))
                {
                    // Listeners receive the value-changed event first, then the "ValueOut"
                    // property change, then the success hook runs.
                    FireValueChanged(valueOut);
                    OnPropertyChanged("ValueOut");
                    OnValueOutChangedSuccessfully(valueOut);
                }
            }

            return valueOut;
        }


        #endregion /IValue<T> implementation

        #region Xml
        protected void SetValueXml(XElement element, XSerializableMode mode)
        {
            SetValueXml(Value, element, mode);
        }

        protected void SetValueXml(Value<T> value, XElement element, XSerializableMode mode)
        {            
            var dataXmlElement = element.Element("Data");
            // A Value element without a Data child is the compact form, where the data is read
            // from the element itself and any formula is cleared.
            if (dataXmlElement == null)
            {
                value.Data = CoerceSetData(element.FromXmlData<T>());
                value.Formula = "";
                value.Source = SourceEnum.Data;
            }
            else
            {
                value.Data = CoerceSetData(dataXmlElement.FromXmlData<T>());
                value.Formula = element.GetDataOrDefault<string>("Formula", "");
                // Any Source attribute other than "Formula", including a missing one, loads as
                // Data.
                value.Source = element.GetAttributeDataOrDefault<string>("Source", "Data") == "Formula" ? SourceEnum.Formula : SourceEnum.Data;
            }
        }
               
        public override void SetXml(XElement element, XSerializableMode mode)
        {
            base.SetXml(element, mode);
            // The derived formula is applied before the stored value, so the formula, data and
            // source read from XML override what the template set.
            if (mode == XSerializableMode.System)
            {
                var derivedFormula = element.Element("DerivedFormula");
                if (derivedFormula != null)
                    DerivedFormula = derivedFormula.Value;                
            }
            SetXmlValueData(element.Element("Value"), mode);            
        }
               
        protected virtual void SetXmlValueData(XElement element, XSerializableMode mode)
        {
            SetValueXml(element, mode);
        }

        protected XObject[] GetValueXml(XSerializableMode mode, bool isCompact = true)
        {
            return GetValueXml(Value, mode, isCompact);
        }

        protected XObject[] GetValueXml(Value<T> value, XSerializableMode mode, bool isCompact = true)
        {            
            var children = new List<XObject>();
            // The compact form is used only when isCompact is set, the base source is Data and the
            // formula is empty; for example, data 5 with no formula writes just the data XML,
            // while formula "A+1" writes a Source attribute, a Data element and a Formula element.
            bool formulaRequired = value.GetBaseSource() == SourceEnum.Formula;
            bool formulaIsEmpty = string.IsNullOrEmpty(value.Formula);            
            var dataXelement = value.Data.ToXmlData();
            if (isCompact && !formulaRequired && formulaIsEmpty)
            {
                // In the compact form, data that serializes to null adds no child at all.
                if (dataXelement != null)                
                    children.Add(dataXelement);
            }
            else
            {
                if (formulaRequired)
                    children.Add(new XAttribute("Source", "Formula"));
                
                children.Add(new XElement("Data", dataXelement));

                if (!formulaIsEmpty)
                    children.Add(new XElement("Formula", value.Formula));
            }

            return children.ToArray();
        }

        public override XElement GetXml(XSerializableMode mode)
        {
            var node = base.GetXml(mode);
            if (mode == XSerializableMode.System)
            {
                // DerivedFormula is written only in System mode, matching SetXml, which reads it
                // only in that mode.
                if (!string.IsNullOrEmpty(DerivedFormula))
                    node.AddFirst(new XElement("DerivedFormula", DerivedFormula));
            }
            
            // Added first after DerivedFormula, so Value ends up as the first child, ahead of
            // DerivedFormula and the base content.
            node.AddFirst(new XElement("Value", GetXmlValueData(mode)));
            return node;
        }
        protected virtual XObject[] GetXmlValueData(XSerializableMode mode)
        {
            return GetValueXml(mode);
        }
        #endregion /Xml

        public ICommand SwitchSourceCommand
        {
            get
            {
                // Created on first access and then reused.
                _SwitchSourceCommand = _SwitchSourceCommand ?? new RelayCommand((param) => SwitchSourceCommandEval(param));
                return _SwitchSourceCommand;
            }
        }

        protected virtual void SwitchSourceCommandEval(object param)
        {            
            // With "UpdateData" on a formula source, the current result is copied into Data before
            // toggling, so the cell keeps the computed value; any other parameter only toggles the
            // source.
            if (param as string == "UpdateData" && Source == SourceEnum.Formula)            
                Data = ValueOut.Data;
            
            Source = Source == SourceEnum.Data ? SourceEnum.Formula : SourceEnum.Data;
        }
    }
}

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
    /// <summary>
    /// Value cell whose output comes from stored Data or from a formula, chosen by Source; every
    /// change to the effective value goes through OnValueOutChanged, which notifies listeners only
    /// when the value actually differs.
    /// </summary>
    public class ItemD<T> : ValuableNode
    {
        private SourceEnum _Source;        
        private T _Data;        
        private string _DerivedFormula;
        

        /// <summary>
        /// Shared by all cells of the same closed type T; CreateDefaultValueData fills it once, so
        /// cells that use a default value all point to the same object.
        /// </summary>
        protected static T _DefaultValueDataInstance;
        protected T _DefaultValueData;
        
        /// <summary>
        /// Last value that was published; OnValueOutChanged compares against it so it does not
        /// raise a second notification for an equal value.
        /// </summary>
        protected Out<T> _previousValueOut;
        

        private ValueInteractiveManager _ValueManager;
        private ICommand _SwitchSourceCommand;

        private static Type _DataType = typeof(T);
        /// <summary>
        /// For structure types, changes happen inside the object, so change detection relies on
        /// reference changes and on StructureChanged rather than on Equals.
        /// </summary>
        private static bool isStructureData = StructureHelper.IsStructure(typeof(T));

        public ItemD()
            : this(null, null, null, default(T))
        {
        }

        private IFormulaEvaluator FormulaEvaluator = ItemFormula.Empty;

        public ItemD(string id, LocalString description = null, LocalString descriptionExtended = null, T data = default(T))
            : base(id, description, descriptionExtended)
        {
            // Subclasses that return true from IsLazyInit must call Init themselves, otherwise
            // _previousValueOut stays null and the first check of IsValid on it throws.
            if (!IsLazyInit())
                Init(data);

            _ValueManager = new ValueInteractiveManager(this);
        }

        public ItemD(NodeIdentifer nodeIdentifer, LocalString description = null, LocalString descriptionExtended = null, T data = default(T))
            : base(nodeIdentifer, description, descriptionExtended)
        {
            if (!IsLazyInit())
                Init(data);

            _ValueManager = new ValueInteractiveManager(this);
        }

        #region Properties

        #region IValue<T> implementation
        /// <summary>
        /// The return value is the value now in effect; if Source is unchanged, the cached previous
        /// value is returned without being evaluated again.
        /// </summary>
        public override IOut SetSource(SourceEnum value)
        {
            OnSetValueDataPart();

            if (SetPropertyValue("Source", value, ref _Source))
            {
                return OnValueOutChanged();
            }

            return _previousValueOut;
        }

        public override SourceEnum Source
        {
            get { return _Source; }
            set
            {
                SetSource(value);
            }
        }
        
        


        public override string Formula
        {
            get { return FormulaEvaluator.Formula; }
            set 
            {
                OnSetValueDataPart();

                // The new evaluator is built only when the text changes, because SetFormula closes
                // the old evaluator and unhooks its events.
                if (!string.Equals(value, FormulaEvaluator.Formula))
                {
                    SetFormula(value);

                    OnPropertyChanged("Formula");
                    OnPropertyChanged("FormulaParts");
                    OnPropertyChanged("ItemPathCollection");
                    
                    // With Source set to Data, a formula edit leaves the visible value unchanged,
                    // so nothing is raised.
                    if (Source == SourceEnum.Formula)
                        OnValueOutChanged();
                }
            }
        }

        public override string DerivedFormula
        {
            get { return _DerivedFormula; }
            set
            {
                if (SetPropertyValue("DerivedFormula", value, ref _DerivedFormula))
                {                    
                    // Runs with forced set to true, so clearing the derived formula also clears
                    // Formula and switches back to Data.
                    CalculateDerivedFormula(true);
                }
            }
        }

        public override IEnumerable<Out<DataExpression>> GetFormulaExpression()
        {
            return FormulaEvaluator.FormulaExpression;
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
                return GetCoercedData(_Data);
            }
            set
            {                
                
                OnSetValueDataPart();

                bool b = false;
                // A structure reference is swapped by hand so that StructureChanged moves from the
                // old object to the new one; null on either side skips that step.
                if (isStructureData)
                {
                    if (!ReferenceEquals(_Data, value))
                    {
                        if (_Data != null)
                            ((_Data as IStructure))
                                .StructureChanged -= Data_StructureChanged;
                        _Data = value;
                        if (_Data != null)
                            ((_Data as IStructure))
                                .StructureChanged += Data_StructureChanged;

                        b = true;
                        OnPropertyChanged("Data");
                    }
                }
                else
                    b = SetPropertyValue("Data", value, ref _Data);                

                // Storing data while the cell is on a formula raises only "Data", not a change of
                // value.
                if (b && Source == SourceEnum.Data)
                    OnValueOutChanged();
                
            }
        }

        public IOut<T> ValueOut
        {
            get
            {
                return GetValueOut();
            }
        }
        
        public IList<ItemPath> ItemPathCollection
        {
            get
            {
                return FormulaEvaluator.ItemPathCollection;
            }
        }

        public IList<object> FormulaParts
        {
            get
            {
                return FormulaEvaluator.FormulaParts;
            }
        }
        #endregion

        public override void UpdateLocalization()
        {
            base.UpdateLocalization();
            var data = Data;
            // When Data is null, localization is applied to the shared default instance.
            var localizable = (data != null ? data : _DefaultValueData) as ILocalizable;
            if (localizable != null)
                localizable.UpdateLocalization();
            OnValueOutChanged();
        }

        #region Override methods

        protected override void OnDerivedParentChanged(Node oldParent, Node newParent)
        {
            base.OnDerivedParentChanged(oldParent, newParent);
            CalculateDerivedFormula(false);
        }

        protected override void SetData(object value)
        {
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
            // Errors carry the hierarchical description (see GetCoercedValue), so an invalid value
            // is rebuilt to show the new description.
            if (!_previousValueOut.IsValid)
                OnValueOutChanged();            
        }

        #endregion
        
        private void SetFormula(string formula)
        {
            // Only a real evaluator is unhooked and closed; the shared Empty instance is never
            // closed.
            if (FormulaEvaluator != ItemFormula.Empty)
            {
                FormulaEvaluator.ValueOutChanged -= ItemFormula_ValueOutChanged;
                FormulaEvaluator.FormulaChanged -= ItemFormula_FormulaChanged;
                FormulaEvaluator.Close();
            }
            
            FormulaEvaluator = ItemFormula.Empty;

            if (!string.IsNullOrEmpty(formula))
            {
                int formulaLength = formula.Length;
                // A formula that is wholly wrapped in braces, such as "{a.b}", is treated as one
                // path "a.b" and not as an expression. A string like "{a}+{b}" has its first '}'
                // before the end, so it is parsed as a full formula.
                if (formula[0] == '{' && formula.IndexOf('}') == formulaLength - 1)
                    FormulaEvaluator = new ItemPath(this, formula.Substring(1, formulaLength - 2));
                else
                    FormulaEvaluator = new ItemFormula(this, formula);
                
                FormulaEvaluator.ValueOutChanged += ItemFormula_ValueOutChanged;
                FormulaEvaluator.FormulaChanged += ItemFormula_FormulaChanged;
            }
        }
        
        private Out<T> GetTypedValue(IOut valueOut)
        {            
            var valueData = valueOut.Data;

            T valueTypedData;
            if (valueData is T)
            {
                valueTypedData = (T)valueData;

                // A null result falls back to _DefaultValueData, which is default(T) unless
                // HasDefaultValueData is true.
                return new Out<T>(valueTypedData == null ? _DefaultValueData : valueTypedData, valueOut.Error);
            }
            else
            {
                bool typeHasConverted = ConvertionHelper.TryConvert(valueData, out valueTypedData);
                
                // An error from upstream takes precedence; the conversion error is reported only
                // when the source value had none.
                return new Out<T>(valueTypedData == null ? _DefaultValueData : valueTypedData, valueOut.Error ?? (!typeHasConverted ? ValueConvertionError.Default : null));
            }
        }

        protected virtual void SetFormulaFromDerived(string formula)
        {
            if (!string.IsNullOrEmpty(formula))
            {
                // The order matters: the formula is set before Source becomes Formula, and Source
                // goes back to Data before the formula is cleared, so the value is never evaluated
                // while Source points at a formula that is not ready.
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

        /// <summary>
        /// Wraps any error in ItemValueOutError so that it records which cell and which path
        /// failed.
        /// </summary>
        protected virtual Out<T> GetCoercedValue(Out<T> valueOut)
        {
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
            // This lazy creation is not synchronized, and T needs a public parameterless
            // constructor.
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
            if (HasDefaultValueData())
            {
                _DefaultValueData = CreateDefaultValueData();
            }

            InitValue(data);
            // Starts the baseline from the data value even when Source is later set to Formula;
            // the first later evaluation then publishes the difference.
            _previousValueOut = GetCoercedValue(GetDataValue());
        }

        protected virtual void InitValue(T data)
        {
            _Data = CoerceSetData(data);
            if (isStructureData && _Data != null)
            {
                (_Data as IStructure).StructureChanged += Data_StructureChanged;
            }
        }

        private void CalculateDerivedFormula(bool forced)
        {
            var isNullOrEmpty = string.IsNullOrEmpty(_DerivedFormula);
            if (forced || !isNullOrEmpty)
            {
                // "[@]" is replaced by this cell's path from DerivedParent; without a parent the
                // formula is cleared instead of being left unresolved.
                SetFormulaFromDerived(isNullOrEmpty || DerivedParent == null? "" : _DerivedFormula.Replace("[@]", NodePath.GetPath(this, DerivedParent)));
            }
        }

        protected virtual void SetValueObjectData(T value)
        {
            Data = CoerceSetData(value);
        }

        #region Evaluation of value

        private Out<T> GetValueOut()
        {
            return GetCoercedValue(Source == SourceEnum.Data ? GetDataValue() : GetFormulaValue());
        }

        public Out<T> GetFormulaValue()
        {
            return GetTypedValue(FormulaEvaluator.GetActualValue());
        }

        public Out<T> GetDataValue()
        {
            return new Out<T>(_Data == null ? _DefaultValueData : _Data);
        }
        
        protected virtual bool OnValueOutChanging(IOut<T> valueOut)
        {
            return true;
        }        
        protected virtual void OnValueOutChangedSuccessfully(IOut<T> valueOut)
        {
        }


        private void Data_StructureChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("Data");
            if (Source == SourceEnum.Data)
                OnValueOutChanged();
        }

        private void ItemFormula_ValueOutChanged(object sender, ValueOutArgs e)
        {
            if (Source == SourceEnum.Formula)
                OnValueOutChanged(GetCoercedValue(GetTypedValue(e.ValueOut)));
        }

        private void ItemFormula_FormulaChanged(object sender, NodePathChangedArgs e)
        {
            OnPropertyChanged("Formula");
            if (Source == SourceEnum.Formula)
                OnValueOutChanged();
        }

        protected IOut OnValueOutChanged(Out<T> valueOut = null)
        {
            if (valueOut == null)
                valueOut = GetValueOut();

            // Structure data is always treated as changed, because equal references can still hide
            // changes to their contents.
            if (isStructureData || !object.Equals(_previousValueOut, valueOut))
            {
                // The baseline is updated before the veto, so a change rejected by
                // OnValueOutChanging is not offered again for the same value.
                _previousValueOut = valueOut;
                if (OnValueOutChanging(valueOut))
                {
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
            var dataXmlElement = element.Element("Data");
            // A "Value" element without a "Data" child is the compact form written by GetValueXml,
            // where the element holds only the data.
            if (dataXmlElement == null)
            {
                // Formula is cleared before Source is set, so that loading never evaluates a
                // formula left over from earlier.
                Data = CoerceSetData(element.FromXmlData<T>());
                Formula = "";
                Source = SourceEnum.Data;
            }
            else
            {
                Data = CoerceSetData(dataXmlElement.FromXmlData<T>());
                Formula = element.GetDataOrDefault<string>("Formula", "");
                // Any Source attribute other than "Formula", including a missing one, loads as
                // Data.
                Source = element.GetAttributeDataOrDefault<string>("Source", "Data") == "Formula" ? SourceEnum.Formula : SourceEnum.Data;
            }
        }
               
        public override void SetXml(XElement element, XSerializableMode mode)
        {
            base.SetXml(element, mode);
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
            var children = new List<XObject>();
            bool formulaRequired = Source == SourceEnum.Formula;
            bool formulaIsEmpty = string.IsNullOrEmpty(Formula);            
            var dataXelement = Data.ToXmlData();
            // Compact form is used only when Source is Data and there is no formula text;
            // otherwise data, formula and the Source attribute are written out in full.
            if (isCompact && !formulaRequired && formulaIsEmpty)
            {
                if (dataXelement != null)                
                    children.Add(dataXelement);
            }
            else
            {
                if (formulaRequired)
                    children.Add(new XAttribute("Source", "Formula"));
                
                children.Add(new XElement("Data", dataXelement));

                if (!formulaIsEmpty)
                    children.Add(new XElement("Formula", Formula));
            }

            return children.ToArray();
        }

        public override XElement GetXml(XSerializableMode mode)
        {
            var node = base.GetXml(mode);
            if (mode == XSerializableMode.System)
            {
                if (!string.IsNullOrEmpty(DerivedFormula))
                    node.AddFirst(new XElement("DerivedFormula", DerivedFormula));
            }
            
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
                _SwitchSourceCommand = _SwitchSourceCommand ?? new RelayCommand((param) => SwitchSourceCommandEval(param));
                return _SwitchSourceCommand;
            }
        }

        protected virtual void SwitchSourceCommandEval(object param)
        {            
            // "UpdateData" copies the current formula result into Data before switching, so the
            // value keeps its content when it changes to Data.
            if (param as string == "UpdateData" && Source == SourceEnum.Formula)            
                Data = ValueOut.Data;
            
            Source = Source == SourceEnum.Data ? SourceEnum.Formula : SourceEnum.Data;
        }
    }
}

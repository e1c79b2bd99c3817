/*
 * A graph node that lets the user pick a characteristic item from a limiter collection, filtered
 * by whether each item's IsMax matches the MaxLogic flag. It reduces the chosen item's formula
 * with the X and Y constant names and values, and plots the curve with lower and upper tolerance
 * deviation curves. Non-editable selections are mapped by Id onto the limiter's own instance.
 * Editable ones are copied into a per-mode switchable list (user or constructor) and their
 * contents are synced back into the limiter entry with the same Id. XML persistence stores a
 * non-editable user value as its Id only, plus any extra editable user items. Changes to the X/Y
 * properties, MaxLogic, tolerance or the limiter recompute the formula and/or request a graph
 * redraw.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;

using DalriRex.GraphView;
using QuaneDor;

using Ralvevel.Frameworks.Relay.Models;
using Ralvevel.Frameworks.Relay.Models.Ranges;
using Ralvevel.Frameworks.Relay.Models.Graphs;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Limiters;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Models.Characteristics;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

/// <summary>
/// Exported through MEF under the Node contract, which is why a parameterless constructor exists.
/// </summary>
[Export(typeof(Node))]
public class CharacteristicUnit : GraphUnit<CharacteristicItem>
{
    private static readonly NodeIdentifer Identifer_MaxLogic = new NodeIdentifer("AnalogLogic");
    private static readonly LocalString Localization_MaxLogic = BaseLocalization.Common.MaxLogic();

    private static readonly NodeIdentifer Identifer_XConstance = new NodeIdentifer("XConstance");
    private static readonly LocalString Localization_XConstance = BaseLocalization.Cartesian.X.ConstanceGExt();

    private static readonly NodeIdentifer Identifer_XValue = new NodeIdentifer("XValue");
    private static readonly LocalString Localization_XValue = BaseLocalization.Cartesian.X.ValueGExt();

    private static readonly NodeIdentifer Identifer_XMin = new NodeIdentifer("XMin");
    private static readonly LocalString Localization_XMin = BaseLocalization.Cartesian.X.MinGExt();

    private static readonly NodeIdentifer Identifer_XMax = new NodeIdentifer("XMax");
    private static readonly LocalString Localization_XMax = BaseLocalization.Cartesian.X.MaxGExt();



    private static readonly NodeIdentifer Identifer_YConstance = new NodeIdentifer("YConstance");
    private static readonly LocalString Localization_YConstance = BaseLocalization.Cartesian.Y.ConstanceGExt();

    private static readonly NodeIdentifer Identifer_YValue = new NodeIdentifer("YValue");
    private static readonly LocalString Localization_YValue = BaseLocalization.Cartesian.Y.ValueGExt();

    private static readonly NodeIdentifer Identifer_Tolerance = new NodeIdentifer("Tolerance");
    private static readonly LocalString Localization_Tolerance = BaseLocalization.Tolerance.Base();

    private static readonly LocalString Localization_CharacteristicLimiter = BaseLocalization.Common.Elements();

    /// <summary>
    /// The editable item last accepted by CoerceSetData. Its PropertyChanged is listened to so
    /// description edits reach the limiter, and it is unsubscribed before every replacement.
    /// </summary>
    private CharacteristicItem _ActiveEditableData;
    /// <summary>
    /// Result of CharacteristicHelper.Reduce. It keeps its previous value when the X/Y constant
    /// names are empty or the data has no Items, and stays null until the first successful reduce.
    /// </summary>
    private IList<CharacteristicItemData> _CharacteristicFormula;

    public CharacteristicUnit()
        : this(null)
    {
    }

    /// <summary>
    /// Copies of editable items, one entry per Id, for constructor mode and user mode.
    /// UpdateLimiter pushes the list for the current mode into the matching limiter entries, and
    /// ResetCommandEval restores from the constructor list.
    /// </summary>
    private List<CharacteristicItem> ConstructorSwitchableItems = new List<CharacteristicItem>();
    private List<CharacteristicItem> UserSwitchableItems = new List<CharacteristicItem>();

    public CharacteristicUnit(string id, LocalString description = null, LocalString descriptionExtended = null,
        bool isActive = true, CharacteristicItem data = null, CharacteristicItem[] characteristics = null)
        : base(id, description ?? BaseLocalization.Unit.Characteristic(), descriptionExtended, isActive, data: data)
    {
        // The filtered list is seeded from the raw array first, because SetLimiterItems ends in
        // GetExistLimiterItem, which searches CharacteristicLimiterFiltred.
        this.InitCharacteristicLimiterFiltred(characteristics);
        // Returns the first clone even if MaxLogic would filter it out, and null when the array is
        // null or empty.
        CharacteristicItem value = this.SetLimiterItems(characteristics);
        this.Init(data ?? value);
        // Handlers are wired only after the limiter is filled, so the constructor's adds do not
        // also pass through CharacteristicLimiter_CollectionChanged, which would repeat
        // OnLimiterItemAdded.
        this.Init();
    }

    #region Node: Properties

    protected override void InitProperties()
    {
        base.InitProperties();

        this.CharacteristicLimiter = new CharacteristicLimiter("CharacteristicLimiter", CharacteristicUnit.Localization_CharacteristicLimiter);
        this.MaxLogic = new BooleanProperty(CharacteristicUnit.Identifer_MaxLogic, CharacteristicUnit.Localization_MaxLogic, null);
        this.XConstance = new StringProperty(CharacteristicUnit.Identifer_XConstance, CharacteristicUnit.Localization_XConstance, null, null);
        this.XValue = new NumericProperty(CharacteristicUnit.Identifer_XValue, CharacteristicUnit.Localization_XValue, null);
        this.XMin = new NumericProperty(CharacteristicUnit.Identifer_XMin, CharacteristicUnit.Localization_XMin, null);
        this.XMax = new NumericProperty(CharacteristicUnit.Identifer_XMax, CharacteristicUnit.Localization_XMax, null);
        this.YConstance = new StringProperty(CharacteristicUnit.Identifer_YConstance, CharacteristicUnit.Localization_YConstance, null, null);
        this.YValue = new NumericProperty(CharacteristicUnit.Identifer_YValue, CharacteristicUnit.Localization_YValue, null);
        this.Tolerance = new ToleranceProperty(CharacteristicUnit.Identifer_Tolerance, CharacteristicUnit.Localization_Tolerance, null);

        // Registers all nine properties with the node, including the limiter collection itself.
        this.AddProperty(this.XConstance, this.XValue, this.YConstance, this.YValue, this.XMin, this.XMax, this.MaxLogic, this.CharacteristicLimiter, this.Tolerance);
    }

    protected override bool IsLazyInit()
    {
        return true;
    }

    /// <summary>
    /// Editable user items are restored before the value, so a saved editable value finds its
    /// switchable entry. An Id-only Data element (the compact form written by GetUserXmlValueData)
    /// is replaced by a placeholder item with that id. Coercion then maps the placeholder to the
    /// limiter item with the same Id.
    /// </summary>
    protected override void SetUserXmlValueData(XElement element)
    {
        XElement userCharacteristicsElement = element.Element("UserCharacteristics");
        if (userCharacteristicsElement != null)
        {
            foreach (XElement item in userCharacteristicsElement.Elements())
            {
                this.SetSwitchableItem(true, item.ConvertTo<CharacteristicItem>());
            }
        }
        // Falls back to the element itself, for output where the Id element replaced the whole
        // value.
        XElement dataElement = element.Element("Data") ?? element;
        XElement userElement = dataElement != null ? dataElement.Element("Id") : null;
        if (userElement != null)
        {
            string id = userElement.Value;
            dataElement.ReplaceNodes(new CharacteristicItem(id, null, null, "{T}", false, true).ConvertToXElement());
        }

        // Base deserialization runs in non-constructor mode, so coercion stores editable values in
        // the user switchable list.
        this.Mode.Evaluate(isConstructor: false, action: () =>
        {
            base.SetUserXmlValueData(element);
        });
    }

    /// <summary>
    /// A non-editable user value is reduced to an Id element. If base produced no Data element, the
    /// whole output becomes just that Id element. Editable user items are appended only if their Id
    /// is still in the limiter, they are not constructor entries, and they are not the current user
    /// value, which is already serialized.
    /// </summary>
    protected override XObject[] GetUserXmlValueData()
    {
        XObject[] values = base.GetUserXmlValueData();

        CharacteristicItem userValue = this._UserValue.Data;
        if (userValue != null && !userValue.IsEditable)
        {
            var sourceElement = new XElement("Id", userValue.Id);
            var dataElement = values.OfType<XElement>().FirstOrDefault(x => x.Name == "Data");
            if (dataElement == null)
            {
                values = new XObject[] { sourceElement };
            }
            else
            {
                dataElement.ReplaceNodes(sourceElement);
            }
        }

        var userItems = this.UserSwitchableItems.Where(x => x.IsEditable && this.CharacteristicLimiter.Any(y => y.Id == x.Id) &&
            !this.ConstructorSwitchableItems.Contains(x) && !Equals(this._UserValue.Data, x)).ToArray();
        if (userItems.Length > 0)
        {
            return values.Concat(new XObject[] { new XElement("UserCharacteristics", userItems.Select(x => x.ConvertToXElement()).ToArray()) }).ToArray();
        }

        return values;
    }

    /// <summary>
    /// A null value is ignored, leaving the previous object data in place.
    /// </summary>
    protected override void SetValueObjectData(CharacteristicItem value)
    {
        if (value != null)
        {
            base.SetValueObjectData(value);
        }
    }

    /// <summary>
    /// Editable data passes through unchanged. Non-editable data is swapped for the filtered
    /// limiter item with the same Id, or kept as is when none matches.
    /// </summary>
    protected override CharacteristicItem GetCoercedData(CharacteristicItem data)
    {
        if (data != null)
        {
            if (data.IsEditable)
            {
                return data;
            }

            CharacteristicItem template = this.GetExistLimiterItem(data);
            return template ?? data;
        }

        return null;
    }

    protected override CharacteristicItem CoerceSetData(CharacteristicItem value)
    {
        // Unsubscribing before any return means a null value leaves no listener attached to the
        // old item.
        if (this._ActiveEditableData != null)
        {
            this._ActiveEditableData.PropertyChanged -= this.EditableData_PropertyChanged;
        }
        if (value == null)
        {
            return value;
        }
        // A copy is stored in the current mode's switchable list and returned. Later changes to
        // the caller's object therefore do not affect the unit, and the limiter entry with the
        // same Id takes the copy's descriptions and items.
        if (value.IsEditable)
        {
            this._ActiveEditableData = this.SetSwitchableItem(this.IsUserActiveValue(), value);
            this._ActiveEditableData.PropertyChanged += this.EditableData_PropertyChanged;
            this.SetLimiterItem(this._ActiveEditableData);
            return this._ActiveEditableData;
        }

        CharacteristicItem template = this.GetExistLimiterItem(value);
        return template ?? value;
    }

    protected override IOut<CharacteristicItem> GetCoercedValue(IOut<CharacteristicItem> valueOut)
    {
        // Muted so that coercion raises no CharacteristicLimiterFiltred notification.
        this.UpdateCharacteristicLimiterFiltred(mute: true);

        // Example: if the incoming Id is absent from the filtered list (for instance after
        // MaxLogic excluded it), template is null. The output then falls back to the first
        // filtered item, with SelectedNodeError.Default unless the input already carried an error.
        CharacteristicItem template = this.GetExistLimiterItem(valueOut.Data);
        // For an editable match, the incoming object is kept rather than the limiter instance, and
        // its contents are copied into the limiter entry.
        if (template != null && template.IsEditable)
        {
            template = valueOut.Data;
            this.SetLimiterItem(template);
        }

        bool isValid = template != null;
        Out<CharacteristicItem> out_ = new Out<CharacteristicItem>(
            data: template ?? this.CharacteristicLimiterFiltred.FirstOrDefault(),
            error: valueOut.Error ?? (isValid && valueOut.IsValid ? null : SelectedNodeError.Default));
        return base.GetCoercedValue(out_);
    }

    protected override void OnValueModeChanged()
    {
        // Limiter entries are refreshed from the new mode's switchable list before base handling.
        this.UpdateLimiter();
        base.OnValueModeChanged();
    }

    /// <summary>
    /// User edits are discarded and limiter entries are restored from the constructor copies before
    /// base reset.
    /// </summary>
    protected override void ResetCommandEval()
    {
        this.UserSwitchableItems.Clear();
        foreach (CharacteristicItem item in this.ConstructorSwitchableItems)
        {
            this.SetLimiterItem(item);
        }
        base.ResetCommandEval();
    }

    #endregion

    #region Node: Evaluation

    /// <summary>
    /// Every value-out change recomputes the reduced formula and requests a graph redraw.
    /// </summary>
    protected override bool OnValueOutChanging(IOut<CharacteristicItem> valueOut)
    {
        this.OnCharacteristicFormulaChanged();
        return base.OnValueOutChanging(valueOut);
    }

    protected override void OnGraphUpdating()
    {
        this.FillGraph();
    }

    #endregion

    #region Properties

    public BooleanProperty MaxLogic { get; protected set; }

    public NumericProperty XMin { get; protected set; }

    public NumericProperty XMax { get; protected set; }

    public NumericProperty XValue { get; protected set; }

    public StringProperty XConstance { get; protected set; }

    public NumericProperty YValue { get; protected set; }

    public StringProperty YConstance { get; protected set; }

    public ToleranceProperty Tolerance { get; private set; }

    #endregion

    #region Peroperty

    public CharacteristicLimiter CharacteristicLimiter { get; protected set; }

    /// <summary>
    /// Limiter items whose IsMax equals MaxLogic. The list is replaced, never mutated, on each
    /// update.
    /// </summary>
    public IList<CharacteristicItem> CharacteristicLimiterFiltred { get; protected set; }

    public IList<CharacteristicItemData> CharacheristicFormula
    {
        get
        {
            return this._CharacteristicFormula;
        }
    }

    #endregion

    #region Event

    /// <summary>
    /// Raised only after a successful reduce, not when the reduce is skipped.
    /// </summary>
    public event EventHandler CharacterisFormulaChanged;
    #endregion

    /// <summary>
    /// Samples 200 points over the computed range. When there is no formula or range, the chart is
    /// filled with an empty list, which clears the curve. Deviation curves are refreshed inside the
    /// same ChartsHelper.Update call.
    /// </summary>
    private void FillGraph()
    {
        IList<Point> points = new List<Point>();
        Models.Ranges.Range range;
        if (this._CharacteristicFormula != null && this.TryGetGraphRange(this._CharacteristicFormula, out range))
        {
            points = CharacteristicHelper.GetFormula(range, this._CharacteristicFormula, 200U);
        }

        ChartsHelper.Update(this.ChartsData, () =>
        {
            ChartsHelper.FillChart(this._Graph, points, this.XMeasure.FactorAbsolute, this.YMeasure.FactorAbsolute);
            this.FillGraphDeviations();
        });
    }

    /// <summary>
    /// Both deviation charts are cleared first, so they stay empty when no range can be computed.
    /// The tolerance is transformed relative to XValue. Element 0 feeds the minimum chart and
    /// element 1 the maximum chart.
    /// </summary>
    private void FillGraphDeviations()
    {
        this._GraphDeviationMin.Clear();
        this._GraphDeviationMax.Clear();
        Models.Ranges.Range range;
        if (this._CharacteristicFormula != null && this.TryGetGraphRange(this._CharacteristicFormula, out range))
        {
            PointsContainer[] deviations = CharacteristicHelper.GetDeviations(range, this._CharacteristicFormula,
                ToleranceHelper.TransformDiapason(this.Tolerance.ValueOut.Data, this.XValue.ValueOut.Data), 200U);
            ChartsHelper.FillChart(this._GraphDeviationMin, deviations[0], this.XMeasure.FactorAbsolute, this.YMeasure.FactorAbsolute);
            ChartsHelper.FillChart(this._GraphDeviationMax, deviations[1], this.XMeasure.FactorAbsolute, this.YMeasure.FactorAbsolute);
        }
    }

    /// <summary>
    /// Succeeds only when a value exists and its IsMax equals MaxLogic. Explicit bounds are used
    /// unless either is negative, they are equal, or either is positive infinity. Example: XMin 50
    /// and XMax 10 give the range 10 to 50.
    /// </summary>
    private bool TryGetGraphRange(IList<CharacteristicItemData> formula, out Models.Ranges.Range range)
    {
        bool max = this.MaxLogic.ValueOut.Data;
        if (ValueOut.Data != null && max == ValueOut.Data.IsMax)
        {
            double xMin = this.XMin.ValueOut.Data;
            double xMax = this.XMax.ValueOut.Data;

            // When explicit bounds are rejected, the range is derived from XValue. An XValue of
            // zero or less yields false.
            bool isAbsoluteRange = xMin < 0 || xMax < 0 || xMin == xMax || double.IsPositiveInfinity(xMin) || double.IsPositiveInfinity(xMax);
            if (isAbsoluteRange)
            {
                double xValue = this.XValue.ValueOut.Data;
                if (xValue > 0)
                {
                    var item = default(CharacteristicItemData);
                    double y = CharacteristicHelper.GetY(formula, xValue, out item);

                    // Regular means the formula has a segment at xValue and its y is positive and
                    // finite.
                    bool isRegular = item != null && y > 0 && y < double.PositiveInfinity;
                    // Example with xValue 100: when MaxLogic is false, a regular point gives 10 to
                    // 100 and an irregular one gives 10 to 90. When MaxLogic is true, a regular
                    // point gives 100 to 2000 and an irregular one gives 110 to 2000.
                    range = Models.Ranges.Range.Normal((!max ? 0.1 : (isRegular ? 1.0 : 1.1)) * xValue, (!max ? (isRegular ? 1.0 : 0.9) : 20.0) * xValue);
                    return true;
                }
            }
            else
            {
                range = Models.Ranges.Range.Normal(Math.Min(xMin, xMax), Math.Max(xMin, xMax));
                return true;
            }
        }
        range = null;
        return false;
    }

    private void OnCharacteristicFormulaChanged()
    {
        CharacteristicItem data = this.ValueOut.Data;
        string xid = this.XConstance.ValueOut.Data;
        string yid = this.YConstance.ValueOut.Data;

        if (!string.IsNullOrEmpty(xid) && !string.IsNullOrEmpty(yid))
        {
            if (data != null && data.Items != null)
            {
                // The dictionary maps the X constant name to XValue and the Y name to YValue. The
                // collection initializer uses Add, so equal names throw on the duplicate key.
                this._CharacteristicFormula = CharacteristicHelper.Reduce(data.Items, this.XValue.ValueOut.Data,
                    new Dictionary<string, object> {
                    { xid, this.XValue.ValueOut.Data },
                    { yid, this.YValue.ValueOut.Data }
                    });

                if (this.CharacterisFormulaChanged != null)
                {
                    this.CharacterisFormulaChanged(this, EventArgs.Empty);
                }

                this.OnPropertyChanged("CharacteristicFormula");
            }
        }

        // The graph dependency change is signalled even when the reduce was skipped, so range-only
        // changes such as XMin still redraw.
        this.OnGraphDependencyChanging();
    }


    #region Initalize/Indetify

    private void Init()
    {
        this.CharacteristicLimiter.CollectionChanged += this.CharacteristicLimiter_CollectionChanged;
        this.PropertyChanged += this.CharacteristicUnit_PropertyChanged;

        this.OnCharacteristicFormulaChanged();

        // XMin and XMax take no part in the reduce, but they are routed here so the graph range is
        // recomputed through the trailing redraw request.
        this.XConstance.ValueOutChanged += this.CharacteristicFormulaDependency_ValueOutChanged;
        this.XValue.ValueOutChanged += this.CharacteristicFormulaDependency_ValueOutChanged;
        this.XMin.ValueOutChanged += this.CharacteristicFormulaDependency_ValueOutChanged;
        this.XMax.ValueOutChanged += this.CharacteristicFormulaDependency_ValueOutChanged;
        this.YConstance.ValueOutChanged += this.CharacteristicFormulaDependency_ValueOutChanged;
        this.YValue.ValueOutChanged += this.CharacteristicFormulaDependency_ValueOutChanged;

        this.MaxLogic.ValueOutChanged += this.MaxLogic_ValueOutChanged;
        this.Tolerance.ValueOutChanged += this.Tolerance_ValueOutChanged;
    }

    /// <summary>
    /// The constructor variant works from the raw array, because the limiter is still empty at that
    /// point. Null entries and items whose IsMax differs from MaxLogic are skipped.
    /// </summary>
    private void InitCharacteristicLimiterFiltred(CharacteristicItem[] items)
    {
        var list = new List<CharacteristicItem>();
        if (items != null)
        {
            bool max = this.MaxLogic.ValueOut.Data;
            foreach (CharacteristicItem item in items)
            {
                if (item != null && max == item.IsMax)
                {
                    list.Add(item);
                }
            }
        }
        this.CharacteristicLimiterFiltred = list;
    }

    private void UpdateCharacteristicLimiterFiltred(bool mute = false)
    {
        var list = new List<CharacteristicItem>();
        bool max = this.MaxLogic.ValueOut.Data;
        foreach (Node node in this.CharacteristicLimiter)
        {
            var item = node as CharacteristicItem;
            if (item != null && max == item.IsMax)
            {
                list.Add(item);
            }
        }
        this.CharacteristicLimiterFiltred = list;
        if (!mute)
        {
            this.OnPropertyChanged("CharacteristicLimiterFiltred");
        }
    }

    /// <summary>
    /// Each item is cloned before it is added. OnLimiterItemAdded is called directly because the
    /// collection-changed handler is not yet attached.
    /// </summary>
    private CharacteristicItem SetLimiterItems(params CharacteristicItem[] items)
    {
        var result = default(CharacteristicItem);
        if (items != null)
        {
            for (int i = 0, n = items.Length; i < n; i++)
            {
                var item = items[i].Clone() as CharacteristicItem;
                if (i == 0)
                {
                    result = item;
                }
                this.CharacteristicLimiter.Add(item);
                this.OnLimiterItemAdded(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Public variant that adds copies after construction, relying on the attached
    /// collection-changed handler for per-item setup. It then selects the first item of the whole
    /// limiter, not necessarily one just added.
    /// </summary>
    public void SetItems(params CharacteristicItem[] items)
    {
        for (int i = 0, n = items.Length; i < n; i++)
        {
            this.CharacteristicLimiter.Add(items[i].Copy());
        }

        this.Data = this.CharacteristicLimiter.FirstOrDefault() as CharacteristicItem;
    }

    private void UpdateLimiter()
    {
        List<CharacteristicItem> list = this.IsUserActiveValue() ? this.UserSwitchableItems : this.ConstructorSwitchableItems;
        foreach (CharacteristicItem item in list)
        {
            this.SetLimiterItem(item);
        }
    }

    /// <summary>
    /// Acts only when both the source and the limiter match are editable and are different
    /// instances. It assigns source.Items.Copy() rather than the source's own Items reference.
    /// </summary>
    private void SetLimiterItem(CharacteristicItem source)
    {
        CharacteristicItem item = this.GetExistLimiterItem(source);
        if (source != null && source.IsEditable && item != null && item.IsEditable && !ReferenceEquals(source, item))
        {
            item.LocalDescription = source.LocalDescription;
            item.LocalDescriptionExtended = source.LocalDescriptionExtended;
            item.Items = source.Items.Copy();
        }
    }

    /// <summary>
    /// Searches only the filtered list, so items whose IsMax differs from MaxLogic never match.
    /// </summary>
    private CharacteristicItem GetExistLimiterItem(CharacteristicItem source)
    {
        if (source != null)
        {
            string id = source.Id;
            return this.CharacteristicLimiterFiltred.FirstOrDefault(x => x.Id == id);
        }
        return null;
    }

    /// <summary>
    /// Any entry with the same Id is removed and the new copy is appended, keeping one entry per
    /// Id. The returned copy is the instance stored in the list.
    /// </summary>
    private CharacteristicItem SetSwitchableItem(bool isUser, CharacteristicItem item)
    {
        string id = item.Id;
        var copy = item.Copy();

        List<CharacteristicItem> list = isUser ? this.UserSwitchableItems : this.ConstructorSwitchableItems;
        CharacteristicItem exist = list.Find(x => x.Id == id);
        if (exist != null)
        {
            list.Remove(exist);
        }
        list.Add(copy);

        return copy;
    }

    /// <summary>
    /// An editable item seeds both switchable lists, giving mode switches and resets a baseline.
    /// </summary>
    private void OnLimiterItemAdded(CharacteristicItem item)
    {
        item.PropertyChanged += this.CharacteristicItem_PropertyChanged;

        if (item.IsEditable)
        {
            this.SetSwitchableItem(true, item);
            this.SetSwitchableItem(false, item);
            this.SetLimiterItem(item);
        }
    }

    private void OnLimiterItemRemoved(CharacteristicItem item)
    {
        item.PropertyChanged -= this.CharacteristicItem_PropertyChanged;
    }

    #endregion

    #region EventHandler

    /// <summary>
    /// After per-item subscribe/unsubscribe, the filtered list is rebuilt with notification and the
    /// value is re-evaluated, since the current selection may have been removed.
    /// </summary>
    void CharacteristicLimiter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null)
        {
            var oldItems = e.OldItems;
            for (int i = 0, n = oldItems.Count; i < n; i++)
            {
                var item = oldItems[i] as CharacteristicItem;
                if (item != null)
                {
                    this.OnLimiterItemRemoved(item);
                }
            }
        }
        if (e.NewItems != null)
        {
            var newItems = e.NewItems;
            for (int i = 0, n = newItems.Count; i < n; i++)
            {
                var item = newItems[i] as CharacteristicItem;
                if (item != null)
                {
                    this.OnLimiterItemAdded(item);
                }
            }
        }

        this.UpdateCharacteristicLimiterFiltred(mute: false);
        this.OnValueOutChanged(null);
    }

    /// <summary>
    /// Only description changes are synced here. Changes to the item's formula items do not trigger
    /// a sync.
    /// </summary>
    void EditableData_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "Description" || e.PropertyName == "DescriptionExtended")
        {
            this.SetLimiterItem(sender as CharacteristicItem);
        }
    }

    void CharacteristicUnit_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "Source")
        {
            this.UpdateLimiter();
        }
    }

    /// <summary>
    /// Lookups match by Id, so an Id change forces the value to be re-coerced.
    /// </summary>
    protected virtual void CharacteristicItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "Id")
        {
            this.OnValueOutChanged(null);
        }
    }

    void CharacteristicFormulaDependency_ValueOutChanged(object sender, ValueOutArgs e)
    {
        this.OnCharacteristicFormulaChanged();
    }

    /// <summary>
    /// After refiltering, the constructor value resets to the first filtered item when its Id is
    /// gone, which also applies when it is null. The user value resets likewise only when it is
    /// non-null and excluded; otherwise it is reassigned unchanged. The value is then re-evaluated
    /// and the formula recomputed.
    /// </summary>
    void MaxLogic_ValueOutChanged(object sender, ValueOutArgs e)
    {
        this.UpdateCharacteristicLimiterFiltred(mute: false);
        CharacteristicItem userData = this._UserValue.Data;

        if (!this.CharacteristicLimiterFiltred.Any(x => x.Id == this._ConstructorValue.Data?.Id))
        {
            this._ConstructorValue.Data = this.CharacteristicLimiterFiltred.FirstOrDefault();
        }

        if (userData != null && !this.CharacteristicLimiterFiltred.Any(x => x.Id == userData.Id))
        {
            this._UserValue.Data = this.CharacteristicLimiterFiltred.FirstOrDefault();
        }
        else
        {
            this._UserValue.Data = userData;
        }

        this.OnValueOutChanged(null);
        this.OnCharacteristicFormulaChanged();
    }

    /// <summary>
    /// Tolerance only shapes the deviation curves, so a redraw is requested without recomputing the
    /// formula.
    /// </summary>
    void Tolerance_ValueOutChanged(object sender, ValueOutArgs e)
    {
        this.OnGraphDependencyChanging();
    }

    #endregion
}

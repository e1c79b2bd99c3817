/*
 * Derives the display prefix and the scaling factors for one measure type from three editable
 * properties: analog transformer, transformation ratio and measure type. It also uses the
 * manager's primary or secondary mode. Two prefix slots are kept, one per mode, and _PrefixCurrent
 * is the active slot validated against the type. Property ValueOutChanged events copy values into
 * Data fields and call OnFactorChanged. Changes to type, mode and prefix go through
 * OnPrefixChanged, which then recomputes the factors. Identifiers and descriptors are cached in
 * static dictionaries per prefix key. Close detaches every handler.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units
{
  using Ralvevel.Frameworks.Relay.ComponentModel;
  using Ralvevel.Frameworks.Relay.Models.Measures;
  using Ralvevel.Frameworks.Relay.Models.Transformers;
  using Ralvevel.Frameworks.Relay.Numeric;
  using Ralvevel.Frameworks.Relay.Structure.Nodable;
  using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
  using Ralvevel.Frameworks.Relay.Xml;
  using System;
  using System.Collections.Generic;
  using System.Xml.Linq;

  /// <summary>
  /// Объект-обертка, хранящий единицы измерения и множителей для определенного типа измерения.
  /// Представляет собой инструмент для работы с относительными и абсоютными единицами измерений.
  /// </summary>
  public class MeasureObject : NotificationBaseObject, IMeasurable, IClosable
  {
    #region Constructors

    /// <summary>
    /// idPrefix names both the node identifiers and the XML attributes, and descriptionPrefix keys
    /// the localized descriptors. Setting disablePrimary forces secondary mode whatever the manager
    /// says.
    /// </summary>
    public MeasureObject(UnitableManagerObject manager, string idPrefix = "", string descriptionPrefix = "", bool disablePrimary = false)
    {
      this.Manager = manager;
      this._DisablePrimary = disablePrimary;
      this._IdPrefix = idPrefix;

      this.Init(GetIdentiferDictionary(idPrefix), GetDescriptorDictionary(descriptionPrefix));
    }

    #endregion

    #region Properties

    public MeasurePrefix[] GetMeasurePrefixes(Measure measure, Boolean? isPrimary)
    {
      if (this.Type.ValueOut.Data == measure)
      {
        // This is true when no mode is asked for or when the asked mode matches the current one;
        // the active, validated prefix is then returned.
        if (!isPrimary.HasValue || (this.DataIsPrimaryValue && isPrimary.Value) || (!this.DataIsPrimaryValue && !isPrimary.Value))
        {
          return new MeasurePrefix[] { this.Prefix };
        }

        // For the inactive mode, the raw slot is returned without validation. For example, in
        // primary mode a request with isPrimary false yields _Prefix.
        return new MeasurePrefix[] { isPrimary.Value ? this._PrefixPrimary : this._Prefix };
      }

      return new MeasurePrefix[0];
    }

    public void SetMeasurePrefix(Measure measure, MeasurePrefix prefix, Boolean? isPrimary)
    {
      // A request for another measure type is ignored.
      if (this.Type.ValueOut.Data == measure)
      {
        this.SetMeasurePrefix(prefix, isPrimary);
      }
    }

    public void SetMeasurePrefix(MeasurePrefix prefix, Boolean? isPrimary)
    {
      // A prefix for the active mode goes through the Prefix setter, which raises events and
      // recomputes the factors. A prefix for the inactive mode is stored silently.
      if (!isPrimary.HasValue || (this.DataIsPrimaryValue && isPrimary.Value) || (!this.DataIsPrimaryValue && !isPrimary.Value))
      {
        this.Prefix = prefix;
      }
      else if (isPrimary.Value)
      {
        this._PrefixPrimary = prefix;
      }
      else
      {
        this._Prefix = prefix;
      }
    }

    public Measure[] GetMeasures()
    {
      return new Measure[] { this.Type.ValueOut.Data };
    }

    public Boolean DataIsPrimaryValue
    {
      get
      {
        // This is false whenever _DisablePrimary is set, even though the setter still stores the
        // manager's flag.
        return !this._DisablePrimary && this._DataIsPrimaryValue;
      }
      private set
      {
        this._DataIsPrimaryValue = value;
      }
    }

    public Double Factor
    {
      get
      {
        // A cached value updated only by OnFactorChanged or SetXml, starting at 1.
        return this._Factor;
      }
    }

    public Double FactorAbsolute
    {
      get
      {
        return this._FactorAbsolute;
      }
    }

    public AnalogTransformerProperty AnalogTransformer { get; protected set; }

    public NumericProperty TransformationRatio { get; protected set; }

    public MeasureProperty Type { get; protected set; }

    public MeasurePrefix Prefix
    {
      get
      {
        return this._PrefixCurrent;
      }
      set
      {
        // The setter writes the slot of the current mode. The getter returns _PrefixCurrent, which
        // OnPrefixChanged recomputes through GetPrefix.
        if (this.DataIsPrimaryValue)
        {
          this._PrefixPrimary = value;
        }
        else
        {
          this._Prefix = value;
        }

        this.OnPrefixChanged();
      }
    }

    #endregion

    #region Work Members

    protected virtual NodeIdentiferDictionary GetIdentiferDictionary(String key)
    {
      NodeIdentiferDictionary collection;

      // Instances with the same key share one NodeIdentiferDictionary through the static cache.
      if (!IdentiferBase.TryGetValue(key, out collection))
      {
        collection = new NodeIdentiferDictionary(key);
        IdentiferBase.Add(key, collection);
      }

      return collection;
    }

    protected virtual DescriptorDictionary GetDescriptorDictionary(String key)
    {
      DescriptorDictionary collection;

      // Instances with the same key share one DescriptorDictionary.
      if (!DescriptorBase.TryGetValue(key, out collection))
      {
        collection = new DescriptorDictionary(key);
        DescriptorBase.Add(key, collection);
      }

      return collection;
    }

    protected virtual void Init(NodeIdentiferDictionary idDic, DescriptorDictionary descrDic)
    {
      // The Data fields are set before the properties are created, because they serve as the
      // properties' initial values. Manager must be non-null here.
      this.DataAnalogTransformer = new AnalogTransformer();
      this.DataTransformationRatio = 1D;
      this.DataIsPrimaryValue = this.Manager.IsPrimaryValue;

      this.AnalogTransformer = new AnalogTransformerProperty(idDic.AnalogTransformer, descrDic.AnalogTransformer, null, this.DataAnalogTransformer, true, true);
      this.TransformationRatio = new NumericProperty(idDic.TransformationRatio, descrDic.TransformationRatio, descrDic.TransformationRatioExtended, this.DataTransformationRatio, true, true, false);
      this.Type = new MeasureProperty(idDic.Type, descrDic.Type, descrDic.TypeExtended, Measure.None, true, true);

      // The factors are not computed here, so Factor and FactorAbsolute stay 1 until a change or
      // SetXml updates them.
      this.Manager.IsPrimaryValueChanged += this.Manager_IsPrimaryValueChanged;
      this.AnalogTransformer.ValueOutChanged += this.AnalogTransformer_ValueOutChanged;
      this.TransformationRatio.ValueOutChanged += this.TransformationRatio_ValueOutChanged;
      this.Type.ValueOutChanged += this.Type_ValueOutChanged;


    }

    private Double GetFactor()
    {
      // A non-nominal transformer uses the absolute factor, and a nominal one uses the relative
      // factor.
      if (!this.DataAnalogTransformer.IsNominal)
      {
        return this.GetFactorAbsolute();
      }
      else
      {
        return this.GetFactorRelative();
      }
    }

    private Double GetFactorRelative()
    {
      // Потому что коэффициент трансформации устанавливается в кВ а уставка в В, мВ и т.д.
      // Формулу быстрее помнить, чем обосновывать.
      return NumericHelper.DecimalDivide(this.DataTransformationRatio, this.DataAnalogTransformer.Secondary);
    }

    private Double GetFactorAbsolute()
    {
      // Reads Prefix, meaning _PrefixCurrent, so that field must be up to date before this runs.
      Double factor = NumericHelper.DecimalMultiply(MeasureHelper.GetFactor(this.Prefix), this.DataTransformationRatio);  // Тип Double

      // Независимо от того, трансформатор в настройках или нет, если нам нужны первичные значения, то надо учитывать и множитель, который позволяет работать с первичными значениями
      if (this.DataIsPrimaryValue)
      {
        // For example, a prefix factor of 1000, ratio 1 and Primary 110 give 110000.
        return NumericHelper.DecimalMultiply(factor, this.DataAnalogTransformer.Primary);
      }

      return factor;
    }

    /// <summary>
    /// Получить базовый фактор.
    /// Не учитывает ни тип отображаемых значений, ни трансфомратор.
    /// </summary>
    public Double GetFactorBase()
    {
      // This matches GetFactorAbsolute without the prefix multiplier.
      if (this.DataIsPrimaryValue)
        return NumericHelper.DecimalMultiply(this.DataTransformationRatio, this.DataAnalogTransformer.Primary);

      return this.DataTransformationRatio;
    }

    private Double GetFactor(out Double factorAbsolute)
    {
      // The absolute factor is always computed, so that OnFactorChanged can update both cached
      // values in one pass. The result otherwise equals GetFactor().
      factorAbsolute = this.GetFactorAbsolute();

      if (!this.DataAnalogTransformer.IsNominal)
      {
        return factorAbsolute;
      }
      else
      {
        return this.GetFactorRelative();
      }
    }

    private MeasurePrefix GetPrefix()
    {
      // Takes the slot of the current mode and validates it against the current measure type.
      return MeasureHelper.ValidatePrefix(this.Type.ValueOut.Data, this.DataIsPrimaryValue ? this._PrefixPrimary : this._Prefix);
    }

    #endregion

    #region Event Members

    public event EventHandler PrefixChanged;

    public event EventHandler FactorChanged;

    public event EventHandler FactorAbsoluteChanged;

    #endregion

    #region Event Handlers

    private void OnPrefixChanged()
    {
      // PrefixChanged fires even when the value is unchanged. The factors are recomputed
      // afterward, because the absolute factor depends on the prefix.
      this.SetProperty("Prefix", this.GetPrefix(), ref this._PrefixCurrent);
      if (this.PrefixChanged != null)
      {
        this.PrefixChanged(this, EventArgs.Empty);
      }

      this.OnFactorChanged();
    }

    private void OnFactorChanged()
    {
      Double factorAbsolute;

      // Both fields are assigned before any event fires, so handlers see a consistent pair. Each
      // event fires only if its value actually changed.
      var isFactorChanged = this.SetPropertyValue("Factor", this.GetFactor(out factorAbsolute), ref this._Factor);
      var isFactorAbsoluteChanged = this.SetPropertyValue("FactorAbsolute", factorAbsolute, ref this._FactorAbsolute);

      if (this.FactorChanged != null && isFactorChanged)
      {
        this.FactorChanged(this, EventArgs.Empty);
      }

      if (this.FactorAbsoluteChanged != null && isFactorAbsoluteChanged)
      {
        this.FactorAbsoluteChanged(this, EventArgs.Empty);
      }
    }

    private void Manager_IsPrimaryValueChanged(object sender, EventArgs e)
    {
      // A change of mode switches the active prefix slot, so the prefix and factors are
      // re-derived.
      this.DataIsPrimaryValue = this.Manager.IsPrimaryValue;
      this.OnPrefixChanged();
    }

    private void AnalogTransformer_ValueOutChanged(object sender, ValueOutArgs e)
    {
      // The value is cached in a plain field, because the factor helpers read the fields rather
      // than the properties.
      this.DataAnalogTransformer = (e.ValueOut as IOut<AnalogTransformer>).Data;
      this.OnFactorChanged();
    }

    private void TransformationRatio_ValueOutChanged(object sender, ValueOutArgs e)
    {
      this.DataTransformationRatio = (e.ValueOut as IOut<Double>).Data;
      this.OnFactorChanged();
    }

    private void Type_ValueOutChanged(object sender, ValueOutArgs e)
    {
      // A change of type re-validates the active prefix against the new measure.
      this.OnPrefixChanged();
    }
    #endregion

    #region Serialization

    public void SetXml(XElement element, XSerializableMode mode)
    {
      // Rebuilds state straight from the property values and attributes, raising no events. The
      // Data fields and mode are set first, because GetPrefix and the factor helpers read them.
      this.DataAnalogTransformer = this.AnalogTransformer.ValueOut.Data;
      this.DataTransformationRatio = this.TransformationRatio.ValueOut.Data;
      this.DataIsPrimaryValue = this.Manager.IsPrimaryValue;

      // A missing attribute falls back to MeasurePrefix.Default.
      this._Prefix = element.GetAttributeDataOrDefault(_IdPrefix + "MeasurePrefix", MeasurePrefix.Default);
      this._PrefixPrimary = element.GetAttributeDataOrDefault(_IdPrefix + "MeasurePrefixPrimary", MeasurePrefix.Default);

      // This must precede the factors, because GetFactorAbsolute reads Prefix.
      this._PrefixCurrent = this.GetPrefix();
      this._Factor = this.GetFactor();
      this._FactorAbsolute = this.GetFactorAbsolute();
    }

    public XElement GetXml(XElement root, XSerializableMode mode)
    {
      // Both raw slots are written instead of the current prefix, mirroring the attributes that
      // SetXml reads.
      root.SetDataOrDefault(this._Prefix, MeasurePrefix.Default, "@" + _IdPrefix + "MeasurePrefix");
      root.SetDataOrDefault(this._PrefixPrimary, MeasurePrefix.Default, "@" + _IdPrefix + "MeasurePrefixPrimary");

      return root;
    }

    #endregion

    #region Identications

    protected class NodeIdentiferDictionary
    {
      public readonly NodeIdentifer AnalogTransformer;
      public readonly NodeIdentifer TransformationRatio;
      public readonly NodeIdentifer Type;

      /// <summary>
      /// Identifiers are formed by prepending the key, so prefixed instances get distinct node ids.
      /// </summary>
      public NodeIdentiferDictionary(String key)
      {
        this.AnalogTransformer = new NodeIdentifer(key + "AnalogTransformer");
        this.TransformationRatio = new NodeIdentifer(key + "TransformationRatio");
        this.Type = new NodeIdentifer(key + "MeasureType");
      }
    }

    protected class DescriptorDictionary
    {
      public readonly LocalString AnalogTransformer;
      public readonly LocalString TransformationRatio;
      public readonly LocalString TransformationRatioExtended;
      public readonly LocalString Type;
      public readonly LocalString TypeExtended;

      public DescriptorDictionary(String key)
      {
        // Each descriptor is a copy of a shared localization entry made with the key followed by
        // "{0}".
        this.AnalogTransformer = BaseLocalization.Relay.Transformer().Copy(key + "{0}");
        this.TransformationRatio = BaseLocalization.Relay.Kt().Copy(key + "{0}");
        this.TransformationRatioExtended = BaseLocalization.Relay.KtExt().Copy(key + "{0}");
        this.Type = BaseLocalization.Measures.Base().Copy(key + "{0}");
        this.TypeExtended = BaseLocalization.Measures.BaseExt().Copy(key + "{0}");
      }
    }

    #endregion

    #region Closable

    public bool Closed
    {
      get;
      private set;
    }

    public virtual void Close()
    {
      // Calling Close again does nothing. After it, Manager is null, so Init and SetXml can no
      // longer be used.
      if (!this.Closed)
      {
        this.Manager.IsPrimaryValueChanged -= this.Manager_IsPrimaryValueChanged;
        this.AnalogTransformer.ValueOutChanged -= this.AnalogTransformer_ValueOutChanged;
        this.TransformationRatio.ValueOutChanged -= this.TransformationRatio_ValueOutChanged;
        this.Type.ValueOutChanged -= this.Type_ValueOutChanged;

        this.Manager = null;
        this.Closed = true;
      }
    }

    #endregion

    #region Fields

    private UnitableManagerObject Manager;
    private String _IdPrefix;

    /// <summary>
    /// Static caches shared by all instances and keyed by prefix.
    /// </summary>
    protected static readonly Dictionary<String, NodeIdentiferDictionary> IdentiferBase = new Dictionary<String, NodeIdentiferDictionary>();
    protected static readonly Dictionary<String, DescriptorDictionary> DescriptorBase = new Dictionary<String, DescriptorDictionary>();

    /// <summary>
    /// The active prefix after validation, which the Prefix getter returns.
    /// </summary>
    private MeasurePrefix _PrefixCurrent;
    /// <summary>
    /// The prefix slot for secondary mode.
    /// </summary>
    private MeasurePrefix _Prefix;
    /// <summary>
    /// The prefix slot for primary mode.
    /// </summary>
    private MeasurePrefix _PrefixPrimary;
    private Double _Factor = 1D;
    private Double _FactorAbsolute = 1D;
    /// <summary>
    /// Cached copies of the property values, which the factor computations read.
    /// </summary>
    private AnalogTransformer DataAnalogTransformer;
    private Double DataTransformationRatio;
    private Boolean _DataIsPrimaryValue;
    private Boolean _DisablePrimary;

    #endregion
  }
}

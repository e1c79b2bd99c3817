/*
 * A measurable double-valued unit that an editable NumericRange property can clamp. The range is
 * reduced to a working range, or to null when it restricts nothing, and every value passes through
 * GetCoercedValue. There the limited value and a range error, scaled by the measure factor, are
 * built before base coercion. Editing the range, or a change of Factor while the value is invalid,
 * triggers OnValueOutChanged(null) so the value is evaluated again.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
  using Ralvevel.Frameworks.Relay.Models.Measures;
  using Ralvevel.Frameworks.Relay.Numeric;
  using Ralvevel.Frameworks.Relay.Structure.Nodable;
  using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
  using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
  using System;
  using System.ComponentModel.Composition;
  using System.Linq;

  /// <summary>
  /// Представляет единичное числовое значение.
  /// </summary>
  [Export(typeof(Node))]
  public class NumericUnit : MeasurableUnit<Double>
  {
    #region Constructors

    public NumericUnit()
      : this(null, null)
    {

    }

    /// <summary>
    /// Passes empty LocalString objects to the main constructor, then assigns the plain strings to
    /// Description and DescriptionExtended.
    /// </summary>
    public NumericUnit(String id, String description, Measure measure, String descriptionExtended = null, Boolean isActive = true, Double data = 0, NumericRange range = null)
      : this(id, new LocalString(), new LocalString(), measure, isActive, data, range)
    {
      this.Description = description;
      this.DescriptionExtended = descriptionExtended;
    }

    public NumericUnit(String id, LocalString description = null, LocalString descriptionExtended = null, Measure measure = Measure.None, Boolean isActive = true, Double data = 0, NumericRange range = null)
      : base(id, description ?? BaseLocalization.Unit.Numeric(), descriptionExtended, measure, isActive, data)
    {
      // Holds null when the range limits nothing, and GetCoercedValue then skips range checking.
      this._Range = this.GetWorkingRange(range);

      // RangeLimiter is dereferenced here, so InitProperties must already have created it. A null
      // range becomes an empty NumericRange for editing, while _Range stays null.
      this.RangeLimiter.Data = range ?? new NumericRange();

      this.Init(data);
      // From here on, an edit to the range recomputes _Range, and a Factor change can re-raise the
      // value while it is invalid.
      this.RangeLimiter.ValueOutChanged += this.RangeLimiter_ValueOutChanged;
      this.MeasureData.PropertyChanged += MeasureData_PropertyChanged;
    }

    #endregion

    #region Fields

    private static readonly NodeIdentifer Identifer_RangeLimiter = new NodeIdentifer("RangeLimiter");
    private static readonly LocalString Localization_RangeLimiter = BaseLocalization.Common.Range();
    /// <summary>
    /// The working range used for coercion. It is null when there is no effective limit or when the
    /// RangeLimiter value is invalid.
    /// </summary>
    private NumericRange _Range;
    #endregion

    #region Events

    /// <summary>
    /// Occurs when the unit switches between its data and its formula.
    /// </summary>
    public event EventHandler SourceChanged;

    protected override void OnPropertyChanged(string propertyName)
    {
      base.OnPropertyChanged(propertyName);
      // Of all property changes, only "Source" is forwarded as SourceChanged.
      if (propertyName == "Source" && this.SourceChanged != null)
        this.SourceChanged(this, EventArgs.Empty);
    }

    #endregion

    #region Properties

    public NumericRangeProperty RangeLimiter { get; protected set; }

    #endregion

    #region Work Members

    protected override void InitProperties()
    {
      base.InitProperties();

      this.RangeLimiter = new NumericRangeProperty(Identifer_RangeLimiter, Localization_RangeLimiter, null, null, true, true);

      // Registering RangeLimiter makes it one of the unit's properties next to those created by
      // the base class.
      this.AddProperty(this.RangeLimiter);
    }

    protected override Boolean IsLazyInit()
    {
      return true;
    }

    /// <summary>
    /// IsLimited returns null, true or false. On null, the adjusted value keeps only the existing
    /// error. On false, a NumericRangeError in displayed units is attached. On true, valueOut
    /// passes through unchanged.
    /// </summary>
    protected override IOut<Double> GetCoercedValue(IOut<Double> valueOut)
    {
      if (this._Range != null)
      {
        // Объединяем ошибку преобразования должного значения с ошибкой диапазона
        Double actualData;
        var isLimmited = this._Range.IsLimited(valueOut.Data, out actualData);

        if (!isLimmited.HasValue)
        {
          valueOut = new Out<Double>(actualData, valueOut.Error);
        }
        else if(!isLimmited.Value)
        {
          var factor = this.MeasureData.Factor;
          // The bounds are multiplied by Factor so that the error shows displayed units. For
          // example, Min 0, Max 10, Step 0.5 with Factor 1000 report 0, 10000 and 500. An existing
          // conversion error takes precedence.
          valueOut = new Out<Double>(actualData, valueOut.Error ?? new NumericRangeError(this._Range.Min * factor, this._Range.Max * factor, this._Range.Step * factor));
        }
      }

      return base.GetCoercedValue(valueOut);
    }
    #endregion

    #region Event Handlers

    private void MeasureData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Если есть ошибка, то мы в любом случае получим ошибку с диапазоном. 
      // После локализации и округления, пользователь получит то значение, которое имел.
      if (e.PropertyName == "Factor" && _previousValueOut.IsValid == false)
      {
        this.OnValueOutChanged(null);
      }
    }

    private void RangeLimiter_ValueOutChanged(object sender, ValueOutArgs e)
    {
      IOut p = e.ValueOut;
      // An invalid range value clears _Range, so values are no longer limited until a valid range
      // arrives.
      this._Range = p.IsValid ? this.GetWorkingRange(p.Data as NumericRange) : null;
      this.OnValueOutChanged(null);
    }

    private NumericRange GetWorkingRange(NumericRange range)
    {
      // A range is kept only if it limits something: a finite Min, a finite Max or a non-zero
      // Step. For example, (-∞, +∞, 0) gives null, while (0, +∞, 0) is kept.
      if (range != null && (!Double.IsNegativeInfinity(range.Min) || !Double.IsPositiveInfinity(range.Max) || range.Step != 0D))
        return range;

      return null;
    }

    #endregion
  }
}

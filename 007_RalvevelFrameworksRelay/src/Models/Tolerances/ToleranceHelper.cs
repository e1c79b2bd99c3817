/*
 * Tolerances are lists of items, and each item pairs a diapason (the range of settings it applies
 * to, or a full range when unrestricted) with a value range that is flagged as relative (percent)
 * or absolute. Reduce gathers the items whose diapason contains one setting into a pair of ranges,
 * relative and absolute. GetDeviation and the GetAbsoluteRange and GetAbsoluteDeviationRange
 * methods then work only from that pair. A collection-level RelativeMode is pushed onto every item
 * and overrides each item's own flag, and the collection keeps HasDiapason in step with its items'
 * PropertyChanged events. The text form joins items with '|', each written as "diapason=value"
 * with a trailing '%' when relative; the two type converters read and write it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Ranges;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;

namespace Ralvevel.Frameworks.Relay.Models.Tolerances
{
    public static class ToleranceHelper
    {
        /// <summary>
        /// Compares each item's effective IsRelativeValue, which RelativeMode can override. A null
        /// tolerance gives false, but an empty one gives true because the loop never runs.
        /// </summary>
        public static bool AllOfType(this Tolerance tolerance, bool isRelative)
        {
            if (tolerance == null)
                return false;

            int len = tolerance.Count;
            for (int i = 0; i < len; i++)
                if (tolerance[i].IsRelativeValue != isRelative)
                    return false;

            return true;
        }

        /// <summary>
        /// Returns a new tolerance holding clones of the matching items, so later edits to the
        /// result don't reach the source items. A null source yields an empty tolerance rather than
        /// null.
        /// </summary>
        public static Tolerance ApplyFilterClone(this Tolerance tolerance, bool isRelative)
        {
            var result = new Tolerance();
            if (tolerance != null)
            {
                int len = tolerance.Count;
                for (int i = 0; i < len; i++)
                {
                    var current = tolerance[i];
                    if (current.IsRelativeValue == isRelative)
                        result.Add(current.Clone() as ToleranceItem);
                }
            }

            return result;
        }

        /// <summary>
        /// The first range is built from relative items and the second from absolute ones, each
        /// taken from the items whose diapason contains value.
        /// </summary>
        public static ToleranceReduced Reduce(this Tolerance tolerance, double value)
        {
            return new ToleranceReduced(value.GetRange(tolerance, true), value.GetRange(tolerance, false));
        }

        /// <summary>
        /// Only each item's diapason bounds are scaled, through DecimalMultiply, on the clone; the
        /// value ranges keep their numbers.
        /// </summary>
        public static Tolerance TransformDiapason(this Tolerance tolerance, double multiplier)
        {
            var clone = tolerance.Clone() as Tolerance;
            int len = clone.Count;
            for (int i = 0; i < len; i++)
            {
                var diaps = clone[i].Diapason;
                diaps.Min = diaps.Min.DecimalMultiply(multiplier);
                diaps.Max = diaps.Max.DecimalMultiply(multiplier);
            }

            return clone;
        }

        /// <summary>
        /// Relative deviation is computed only when a relative range exists. Absolute deviation is
        /// computed when an absolute range exists, or when relative is still NaN, so with no ranges
        /// at all it is still reported. Passing either check makes isValid true, and an absent
        /// absolute range counts as a pass. A deviation that was not computed stays NaN.
        /// </summary>
        public static Deviation GetDeviation(this ToleranceReduced toleranceReduced, double setting, double result, out bool isValid)
        {
            double relative = double.NaN;
            double absolute = double.NaN;
            bool valid = false;

            var rel = toleranceReduced.Relative;
            if (!rel.IsEmpty())
            {
                relative = Deviation.GetRelativeDeviation(setting, result);
                valid = rel.Contains(relative);
            }

            var abs = toleranceReduced.Absolute;
            // With both reduced ranges empty, this branch still runs and sets isValid to true.
            if (!abs.IsEmpty() || double.IsNaN(relative))
            {
                absolute = Deviation.GetAbsoluteDeviation(setting, result);
                valid = valid || (!abs.IsEmpty() ? abs.Contains(absolute) : true);
            }

            isValid = valid;
            return new Deviation(relative, absolute);
        }

        /// <summary>
        /// X picks the items through their diapasons, while Y is the setting around which the
        /// offsets are laid.
        /// </summary>
        public static Range GetAbsoluteRange(this Tolerance tolerance, Point point)
        {
            return tolerance.Reduce(point.X).GetAbsoluteRange(point.Y);
        }

        /// <summary>
        /// The result is the envelope of the relative and absolute bounds turned into offsets
        /// around setting. An empty side contributes +inf to Math.Min and -inf to Math.Max, so it
        /// never wins. When both sides are empty, the unrestricted full range is returned.
        /// </summary>
        public static Range GetAbsoluteRange(this ToleranceReduced toleranceReduced, double setting)
        {
            var rel = toleranceReduced.Relative;
            bool relEmpty = rel.IsEmpty();

            var abs = toleranceReduced.Absolute;
            bool absEmpty = abs.IsEmpty();

            if (relEmpty && absEmpty)
                return Range.Full();

            return Range.Normal(Math.Min((relEmpty ? double.PositiveInfinity : Deviation.GetRelativeOffset(setting, rel.Min)) , (absEmpty ? double.PositiveInfinity : Deviation.GetAbsoluteOffset(setting, abs.Min))), 
                                Math.Max((relEmpty ? double.NegativeInfinity : Deviation.GetRelativeOffset(setting, rel.Max)) , (absEmpty ? double.NegativeInfinity : Deviation.GetAbsoluteOffset(setting, abs.Max))));
        }

        public static Range GetAbsoluteDeviationRange(this Tolerance tolerance, double setting)
        {
            return tolerance.Reduce(setting).GetAbsoluteDeviationRange(setting);
        }

        /// <summary>
        /// Works like GetAbsoluteRange, but absolute bounds are used directly as deviations and
        /// only relative bounds are converted, through GetRelativeDeviationOffset.
        /// </summary>
        public static Range GetAbsoluteDeviationRange(this ToleranceReduced toleranceReduced, double setting)
        {
            var rel = toleranceReduced.Relative;
            bool relEmpty = rel.IsEmpty();

            var abs = toleranceReduced.Absolute;
            bool absEmpty = abs.IsEmpty();

            if (relEmpty && absEmpty)
                return Range.Full();

            return Range.Normal(Math.Min((relEmpty ? double.PositiveInfinity : Deviation.GetRelativeDeviationOffset(setting, rel.Min)), (absEmpty ? double.PositiveInfinity : abs.Min)), 
                                Math.Max((relEmpty ? double.NegativeInfinity : Deviation.GetRelativeDeviationOffset(setting, rel.Max)), (absEmpty ? double.NegativeInfinity : abs.Max)));
        }

        /// <summary>
        /// Unions the value ranges of the matching items by taking the lowest Min and the highest
        /// Max. For example, relative items with diapasons 0..10 and 5..20 and values -1..1 and
        /// -2..0.5, at value 7, give -2..1.
        /// </summary>
        private static Range GetRange(this double value, Tolerance tolerance, bool isRelative)
        {
            double min = double.PositiveInfinity, max = double.NegativeInfinity;
            bool contains = false;

            int len = tolerance.Count;
            for (int i = 0; i < len; i++)
            {
                var current = tolerance[i];
                if (current.IsRelativeValue == isRelative && current.Diapason.Contains(value))
                {
                    contains = true;
                    var range = current.Value;
                    if (range.Min < min)
                        min = range.Min;

                    if (range.Max > max)
                        max = range.Max;
                }
            }

            // With no matching item, the infinities are replaced by a 0..0 range.
            return Range.Normal(contains ? min : 0 , contains ? max : 0);
        }
    }

    public class ToleranceTypeConverter : TextGenericTypeConverter<Tolerance>
    {
        protected override Tolerance ConvertGenericFromText(string stringValue)
        {
            return FromString(stringValue);
        }

        /// <summary>
        /// Each '|'-separated segment must parse as an item. A single bad segment makes the whole
        /// result null, while null or empty text gives an empty tolerance.
        /// </summary>
        public static Tolerance FromString(string value)
        {
            var tolerance = new Tolerance();
            if (!string.IsNullOrEmpty(value))
            {
                var split = value.Split('|');
                int len = split.Length;
                for (int i = 0; i < len; i++)
                {
                    var item = ToleranceItemTypeConverter.FromString(split[i]);
                    if (item == null)
                        return null;

                    tolerance.Add(item);
                }
            }
            return tolerance;
        }

        protected override string ConvertGenericToText(Tolerance value)
        {
            return ToString(value);
        }

        /// <summary>
        /// An empty tolerance becomes an empty string, which FromString reads back as an empty
        /// tolerance.
        /// </summary>
        public static string ToString(Tolerance value)
        {
            int len = value.Count;
            if (len > 0)
            {
                var sb = new System.Text.StringBuilder();
                sb.Append(ToleranceItemTypeConverter.ToString(value[0]));

                for (int i = 1; i < len; i++)
                {
                    sb.Append("|");
                    sb.Append(ToleranceItemTypeConverter.ToString(value[i]));
                }

                return sb.ToString();
            }
            return string.Empty;
        }
    }

    [TypeConverter(typeof(ToleranceTypeConverter))]
    public class Tolerance : NotifyCollectionStructure<ToleranceItem>, ICloneable
    {
        /// <summary>
        /// Holds the last value published for HasDiapason, so SetProperty raises a notification
        /// only when the value changes.
        /// </summary>
        private bool _HasDiapason;
        /// <summary>
        /// When this is set, it overrides the relative flag of every item; null lets each item use
        /// its own flag.
        /// </summary>
        private bool? _RelativeMode = null;

        public Tolerance() : base(0)
        {
        }

        public Tolerance(int capacity = 0) : base(capacity)
        {
        }

        public bool? RelativeMode
        {
            get
            {
                return _RelativeMode;
            }
            set
            {
                // On a real change, the new mode is copied to every item inside InvokeMuteAction.
                // A single structure change follows, but only when InvokeMuteAction returns true.
                if (this.SetPropertyValue("RelativeMode", value, ref _RelativeMode))
                {
                    Action action = () =>
                    {
                        int len = this.Count;
                        for (int i = 0; i < len; i++)
                            this[i].RelativeMode = value;
                    };

                    if (InvokeMuteAction(action))
                        this.OnStructureChanged();
                }
            }
        }

        public bool HasDiapason
        {
            get
            {
                return _HasDiapason;
            }
        }

        /// <summary>
        /// Detaches old items and attaches new ones so HasDiapason tracks their changes. New items
        /// take the collection's RelativeMode so they follow the current override. HasDiapason is
        /// then recomputed, and one structure change is raised after the muted block.
        /// </summary>
        protected override void OnItemsChanged(ToleranceItem[] oldItems, ToleranceItem[] newItems)
        {
            InvokeMuteAction(() =>
            {
                base.OnItemsChanged(oldItems, newItems);
                Array.ForEach(oldItems, x =>
                {
                    x.PropertyChanged -= ToleranceItem_PropertyChanged;
                });

                Array.ForEach(newItems, x =>
                {
                    x.PropertyChanged += ToleranceItem_PropertyChanged;
                    x.RelativeMode = _RelativeMode;
                });

                this.OnHasDiapasonChanged();
            });
            this.OnStructureChanged();
        }

        private void OnHasDiapasonChanged()
        {
            // HasDiapason is recomputed from all items through Exist on every add, remove or item
            // diapason change.
            this.SetProperty("HasDiapason", Exist(x => x.HasDiapason), ref _HasDiapason);
        }

        void ToleranceItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasDiapason")
                this.OnHasDiapasonChanged();
        }

        protected override void AddNewCommandEval(object param)
        {
            // A new item has full diapason and value ranges and is relative.
            this.Add(new ToleranceItem(null, null, true));
        }

        protected override bool AddNewCommandEvalEnabled()
        {
            return true;
        }

        /// <summary>
        /// Items are cloned one by one; the collection's RelativeMode is not carried over, so the
        /// clone starts with no override.
        /// </summary>
        public object Clone()
        {
            int len = this.Count;
            var clone = new Tolerance(len);
            for (int i = 0; i < len; i++)
                clone.Add(this[i].Clone() as ToleranceItem);

            return clone;
        }
    }

    [TypeConverter(typeof(ToleranceItemTypeConverter))]
    public class ToleranceItem : NotificationBaseStructure, ICloneable
    {
        /// <summary>
        /// The ranges are readonly references that are edited in place, so changes reach this item
        /// only through the StructureChanged listeners attached in SetListeners.
        /// </summary>
        private readonly Range _Diapason;
        private readonly Range _Value;

        /// <summary>
        /// The item's own flag. IsRelativeValue reports it only while _RelativeMode is null.
        /// </summary>
        private bool _IsRelativeValue = true;
        private bool _HasDiapason;

        private bool? _RelativeMode = null;

        public ToleranceItem(Range diapason = null, Range value = null, bool isRelativeValue = true)
        {
            _Diapason = diapason ?? Range.Full();
            _Value = value ?? Range.Full();
            _IsRelativeValue = isRelativeValue;
            // Caches the initial HasDiapason so later changes can be detected.
            _HasDiapason = this.HasDiapason;

            this.SetListeners();
        }

        public Range Diapason
        {
            get
            {
                return _Diapason;
            }
        }

        public Range Value
        {
            get
            {
                return _Value;
            }
        }

        public bool? RelativeMode
        {
            get
            {
                return _RelativeMode;
            }
            set
            {
                // The effective flag is captured before the mode changes, so IsRelativeValue and
                // structure notifications fire only if the effective value flips. With an own flag
                // of true, null→false flips it, while null→true raises only RelativeMode.
                if (_RelativeMode != value)
                {
                    bool isRelative = this.IsRelativeValue;
                    _RelativeMode = value;

                    this.OnPropertyChanged("RelativeMode");
                    if (this.IsRelativeValue != isRelative)
                    {
                        this.OnPropertyChanged("IsRelativeValue");
                        this.OnStructureChanged();
                    }
                }
            }
        }

        public bool IsRelativeValue
        {
            get
            {
                return _RelativeMode.HasValue ? _RelativeMode.Value : _IsRelativeValue;
            }
            set
            {
                // Under an override the effective value can't change, so the own flag is stored
                // without notifications; it takes effect once the override is cleared.
                if (!_RelativeMode.HasValue)
                    this.SetStructureProperty("IsRelativeValue", value, ref _IsRelativeValue);
                else
                    _IsRelativeValue = value;
            }
        }

        public bool HasDiapason
        {
            get
            {
                return this.Diapason.Type != RangeType.Full;
            }
        }

        public void SetListeners()
        {
            _Diapason.StructureChanged += Diapason_StructureChanged;
            _Value.StructureChanged += Value_StructureChanged;
        }

        private void OnHasDiapasonChanged()
        {
            this.SetProperty("HasDiapason", this.HasDiapason, ref _HasDiapason);
        }

        /// <summary>
        /// HasDiapason is refreshed before the structure change, so HasDiapason listeners see the
        /// new value first.
        /// </summary>
        void Diapason_StructureChanged(object sender, EventArgs e)
        {
            this.OnHasDiapasonChanged();
            this.OnStructureChanged();
        }

        void Value_StructureChanged(object sender, EventArgs e)
        {
            this.OnStructureChanged();
        }

        public object Clone()
        {
            // Uses the item's own flag rather than the overridden one. Diapason goes through Copy
            // and Value through Clone.
            return new ToleranceItem(_Diapason.Copy(), _Value.Clone() as Range, _IsRelativeValue);
        }
    }

    public class ToleranceItemTypeConverter : TextGenericTypeConverter<ToleranceItem>
    {
        protected override ToleranceItem ConvertGenericFromText(string stringValue)
        {
            return FromString(stringValue);
        }

        /// <summary>
        /// Accepts "value", "value%", "diapason=value" and "diapason=value%". A trailing '%' makes
        /// the item relative, and its absence makes it absolute. It returns null for empty text, a
        /// lone "%", an '=' at the start, a second '=', or nothing after '='.
        /// </summary>
        public static ToleranceItem FromString(string stringValue)
        {
            if (!string.IsNullOrEmpty(stringValue))
            {
                int stlen = stringValue.Length;
                bool p = stringValue[stlen - 1] == '%';
                if (p)
                    stlen--;

                int i = stringValue.IndexOf('=');
                if (i == -1)
                {
                    // stlen is 0 only for the input "%", which has nothing left to parse.
                    if (stlen > 0)
                    {
                        var sub = p ? stringValue.Substring(0, stlen) : stringValue;
                        return new ToleranceItem(Range.Full(), RangeTypeConverter.FromString(sub), p);
                    }
                }
                else if (i > 0 && stringValue.IndexOf('=', i + 1) == -1)
                {
                    // This is the length of the value text between '=' and the optional '%'. For
                    // "A=B%", length 4 with i=1 gives 4-1-1-1=1, so the value text is "B".
                    var sublen = stringValue.Length - 1 - i - (p ? 1 : 0);
                    if (sublen > 0)
                        return new ToleranceItem(RangeTypeConverter.FromString(stringValue.Substring(0, i)), RangeTypeConverter.FromString(stringValue.Substring(i + 1, sublen)), p);
                }
            }

            return null;
        }

        protected override string ConvertGenericToText(ToleranceItem value)
        {
            return ToString(value);
        }

        /// <summary>
        /// A full diapason is omitted along with its '=', which FromString reads back as a full
        /// diapason. The '%' follows the effective IsRelativeValue.
        /// </summary>
        public static string ToString(ToleranceItem value)
        {
            return (value.Diapason.Type == RangeType.Full ? "" : RangeTypeConverter.ToString(value.Diapason) + "=") + 
                        RangeTypeConverter.ToString(value.Value) + (value.IsRelativeValue ? "%" : "");
        }
    }
}

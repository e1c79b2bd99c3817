/*
 * A multi-result whose items are numeric results that share one setting and one reduced tolerance.
 * The constructors store these shared values and then call SetItems. ConvertItem makes sure every
 * item carries the container's setting and tolerance, rebuilding an item when either one differs.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    [TypeConverter(typeof(ResultMultiNumericTypeConverter))]
    public class ResultMultiNumeric : ResultMulti<ResultNumeric>
    {
        private readonly double _Setting;
        private readonly ToleranceReduced _Tolerance;

        #region Constructors

        /// <summary>
        /// Leaves the setting at 0 and the tolerance null, and Items holds only the base
        /// placeholder.
        /// </summary>
        public ResultMultiNumeric() : base()
        {
        }
        public ResultMultiNumeric(double setting, IDictionary<string, object> measurments, ToleranceReduced tolerance = null, Func<string, LocalString> keyDescriptionConverter = null, Func<string, LocalString> keyDescriptionExtendedConverter = null) : base(keyDescriptionConverter, keyDescriptionExtendedConverter)
        {
            _Setting = setting;
            // A null tolerance becomes an empty ToleranceReduced, so Tolerance is not null after
            // this constructor.
            _Tolerance = tolerance ?? new ToleranceReduced();
            SetItems(measurments);
        }
        /// <summary>
        /// A full tolerance is first reduced against the setting with ToleranceHelper.Reduce; a
        /// null one stays null and later becomes empty.
        /// </summary>
        public ResultMultiNumeric(double setting, IDictionary<string, object> measurments, Tolerance toleranceFull = null, Func<string, LocalString> keyDescriptionConverter = null, Func<string, LocalString> keyDescriptionExtendedConverter = null) : this(setting, measurments, (toleranceFull == null ? null : ToleranceHelper.Reduce(toleranceFull, setting)), keyDescriptionConverter, keyDescriptionExtendedConverter)
        {}

        #endregion Constructors

        #region Properties

        public double Setting { get { return _Setting; } }
        public ToleranceReduced Tolerance { get { return _Tolerance; } }

        #endregion Properties

        protected override ResultNumeric ConvertItem(object item)
        {
            var resultNumeric = item as ResultNumeric;
            if (resultNumeric != null)
            {
                // An item is kept only when both its setting and its tolerance match the
                // container's. Otherwise it is rebuilt with its own values and descriptions and
                // the container's setting and tolerance.
                if (resultNumeric.Setting != _Setting || !EqualsHelper.IsEqualsObjects(resultNumeric.Tolerance, _Tolerance))
                {
                    return new ResultNumeric(_Setting, resultNumeric.Values, _Tolerance, resultNumeric.Description.LocalValue, resultNumeric.DescriptionExtended.LocalValue);
                }
                return resultNumeric;
            }
            // A raw object[] is used as the values; any other object, null included, is wrapped as
            // a single value.
            return new ResultNumeric(_Setting, item is object[] ? (object[])item : new object[] { item }, _Tolerance);
        }
    }
}

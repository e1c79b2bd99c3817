/*
 * A multi-result whose items are string results that share one setting text. SetItems converts
 * each entry through ConvertItem, which rebuilds any item whose setting differs from the
 * container's. UpdateLocalization refreshes the items and the shared setting.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    [TypeConverter(typeof(ResultMultiStringTypeConverter))]
    public class ResultMultiString : ResultMulti<ResultString>
    {
        private readonly LocalStringData _Setting;

        #region Constructors

        /// <summary>
        /// The parameterless form leaves Setting null; UpdateLocalization then skips Setting.
        /// </summary>
        public ResultMultiString() : base()
        { }
        /// <summary>
        /// Creates the shared setting before SetItems runs, because ConvertItem reads
        /// _Setting.LocalValue.
        /// </summary>
        public ResultMultiString(LocalString setting, IDictionary<string, object> states, Func<string, LocalString> keyDescriptionConverter = null, Func<string, LocalString> keyDescriptionExtendedConverter = null) : base(keyDescriptionConverter, keyDescriptionExtendedConverter)
        {
            _Setting = new LocalStringData(setting);
            SetItems(states);
        }

        #endregion Constructors

        #region Properties

        public LocalStringData Setting { get { return _Setting; } }

        #endregion Properties

        protected override ResultString ConvertItem(object item)
        {
            var resultString = item as ResultString;
            if (resultString != null)
            {
                // A ResultString whose setting text differs is rebuilt with the container's
                // setting, keeping its values and descriptions; one that matches is reused as is.
                if (!Equals(resultString.Setting.LocalValue, _Setting.LocalValue))
                {
                    return new ResultString(_Setting.LocalValue, resultString.Values, resultString.Description.LocalValue, resultString.DescriptionExtended.LocalValue);
                }
                return resultString;
            }
            // A raw object[] is used as the values; any other object is wrapped, so a plain string
            // gives an item in ExtendError.
            return new ResultString(_Setting.LocalValue, item is object[] ? (object[])item : new object[] { item });
        }

        public override void UpdateLocalization()
        {
            base.UpdateLocalization();
            if (Setting != null)
            {
                Setting.UpdateLocalization();
            }
        }
    }
}

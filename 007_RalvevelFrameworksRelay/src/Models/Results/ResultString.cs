/*
 * A result that compares a setting text against a list of values and takes its state from the
 * first value that is not OK. The constructor walks the values once: null gives Error, a
 * ResultState other than OK is used directly (Empty counts as Error), and any other value gives
 * ExtendError with its text. UpdateLocalization refreshes the descriptions and the setting.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using System;
using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    [TypeConverter(typeof(ResultStringTypeConverter))]
    public class ResultString : Result
    {
        private readonly LocalStringData _Setting;
        private readonly object[] _Values;

        #region Constructors

        /// <summary>
        /// With an empty values array the constructor sets no state, so the base class's initial
        /// state remains.
        /// </summary>
        public ResultString() : this(null, new object[] { }, null, null)
        { }
        public ResultString(LocalString setting, LocalString errorState, LocalString description = null, LocalString descriptionExtended = null) : this(setting, new object[] { errorState }, description, descriptionExtended)
        { }
        public ResultString(LocalString setting, ResultState state, LocalString description = null, LocalString descriptionExtended = null) : this(setting, new object[] { state }, description, descriptionExtended)
        { }
        /// <summary>
        /// results must not be null, because its Length is read without a check.
        /// </summary>
        public ResultString(LocalString setting, object[] results, LocalString description = null, LocalString descriptionExtended = null) : base(description, descriptionExtended)
        {
            _Setting = new LocalStringData(setting);
            _Values = results;

            var count = results.Length;
            if (count > 0)
            {
                // Example: [OK, NotOK] gives NotOK; [OK, Empty] gives Error; ["text"] gives
                // ExtendError with "text"; [OK, OK] gives OK.
                for (var index = 0; index < count; index++)
                {
                    var result = results[index];
                    if (result == null)
                    {
                        SetState(ResultState.Error);
                        return;
                    }
                    else if (result is ResultState)
                    {
                        var resultState = (ResultState)result;
                        if (resultState != ResultState.OK)
                        {
                            SetState(resultState.Equals(ResultState.Empty) ? ResultState.Error : resultState);
                            return;
                        }
                    }
                    else
                    {
                        // Only LocalString or string values supply text; any other type gives
                        // ExtendError with null text.
                        SetState(ResultState.ExtendError, (result as LocalString) ?? (result as string));
                        return;
                    }
                }
                SetState(ResultState.OK);
            }
        }

        #endregion Constructors


        #region Methods

        public override void UpdateLocalization()
        {
            base.UpdateLocalization();
            // Setting is never null here, because every constructor path creates a
            // LocalStringData.
            Setting.UpdateLocalization();
        }

        #endregion Methods

        #region Properties

        public LocalStringData Setting { get { return _Setting; } }
        public object[] Values { get { return _Values; } }

        #endregion Properties
    }
}

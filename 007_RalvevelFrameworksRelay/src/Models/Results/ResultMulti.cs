/*
 * Base class for results made of named sub-results of type T. A derived class supplies ConvertItem
 * to turn each raw entry into a T. SetItems rebuilds the Items dictionary from a key-to-value map,
 * optionally overwrites each item's descriptions from its key, and sets one combined state for the
 * whole collection.
 */
using Ralvevel.Frameworks.Relay.Globalization;
using System;
using System.Collections.Generic;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    public abstract class ResultMulti<T> : Result where T : Result
    {
        private readonly Dictionary<string, T> _Items;
        private readonly Func<string, LocalString> _KeyDescriptionConverter;
        private readonly Func<string, LocalString> _KeyDescriptionExtendedConverter;

        protected ResultMulti(Func<string, LocalString> keyDescriptionConverter = null, Func<string, LocalString> keyDescriptionExtendedConverter = null)
        {
            // Before SetItems runs, Items holds one empty-key placeholder made through Activator,
            // so T needs a public parameterless constructor.
            _Items = new Dictionary<string, T> {
                { string.Empty, Activator.CreateInstance<T>() }
            };
            _KeyDescriptionConverter = keyDescriptionConverter;
            _KeyDescriptionExtendedConverter = keyDescriptionExtendedConverter;
        }


        public Dictionary<string, T> Items
        {
            get { return _Items; }
        }

        public override void UpdateLocalization()
        {
            base.UpdateLocalization();
            Items.ForEach(x =>
            {
                var value = x.Value;
                value.UpdateLocalization();
            });
        }

        protected abstract T ConvertItem(object item);

        protected void SetItems(IDictionary<string, object> items)
        {
            // A null or empty input is replaced by a single empty-key error entry, so Items is
            // never left empty.
            var count = items == null ? 0 : items.Count;
            if (count == 0)
            {
                items = new Dictionary<string, object>
                {
                    { string.Empty, ResultLocalization.Error() }
                };
            }
            T result;
            LocalString problemState = null;
            {
                var resultState = ResultState.OK;
                Items.Clear();
                foreach (var item in items)
                {
                    result = ConvertItem(item.Value);
                    // The key converters overwrite the descriptions on the converted item; when
                    // ConvertItem returns the instance it was given, the caller's object is
                    // changed.
                    if (_KeyDescriptionConverter != null) { result.Description.LocalValue = _KeyDescriptionConverter(item.Key); }
                    if (_KeyDescriptionExtendedConverter != null) { result.DescriptionExtended.LocalValue = _KeyDescriptionExtendedConverter(item.Key); }
                    Items.Add(item.Key, result);
                    var isValid = result.IsValid;
                    // Error and ExtendError win over NotOK, and the first of those two stops
                    // further changes. Example: items [OK, NotOK, IsValid null] give NotOK and
                    // then Error; [ExtendError "a", Error] keep ExtendError with "a".
                    if (isValid != true && problemState == null && (resultState == ResultState.OK || resultState == ResultState.NotOK))
                    {
                        if (isValid == null) { resultState = ResultState.Error; }
                        else if (result.ResultState == ResultState.NotOK) { resultState = ResultState.NotOK;  }
                        else
                        {
                            resultState = ResultState.ExtendError;
                            problemState = result.State.LocalValue;
                        }
                    }
                }
                if (problemState == null)
                {
                    SetState(resultState);
                }
                else
                {
                    SetState(ResultState.ExtendError, problemState);
                }
            }
        }
    }
}

/*
 * Holds a collection of input contacts. Once MaxNumber is set below int.MaxValue, each coercion of
 * the value out strips contacts numbered above it and attaches a range error. Null data, whether
 * given to the constructor or set later, is replaced by an empty collection. Changing MaxNumber
 * calls OnValueOutChanged when the stored value actually changes.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Contacts;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    /// <summary>
    ///     Class that implements a unit that stores a InContactCollection.
    /// </summary>
    [Export(typeof(Node))]
    public class InContactCollectionUnit : Unit<InContactCollection>
    {
        #region Ctors

        public InContactCollectionUnit() : this(null) { }

        public InContactCollectionUnit(string id, LocalString description = null, LocalString descriptionExtended = null, bool isActive = true, InContactCollection data = null, bool? isEditable = true) :
            base(id, description ?? BaseLocalization.Retom.Outputs(), descriptionExtended ?? BaseLocalization.Retom.OutputsExt(), isActive, data)
        {
            // The base receives the null data first, and the empty collection is assigned
            // afterwards through Data.
            if (data == null)
                Data = new InContactCollection();
            // User access of the unit (see UnitableHelper.SetIsEditable).
            IsEditable.Data = isEditable;
        }

        #endregion

        #region MaxRange

        /// <summary>
        /// int.MaxValue means no limit, and GetCoercedValue skips the range check for it.
        /// </summary>
        private int _MaxNumber = int.MaxValue;

        /// <summary>
        ///     Maximum Contact number value supported
        /// </summary>
        public int MaxNumber
        {
            get { return _MaxNumber; }
            set
            {
                // OnValueOutChanged runs only when SetPropertyValue reports that the stored value
                // changed.
                if (SetPropertyValue(nameof(MaxNumber), value, ref _MaxNumber))
                    OnValueOutChanged(null);
            }
        }

        #endregion

        #region Protected Method

        protected override bool HasDefaultValueData()
        {
            return true;
        }

        protected override InContactCollection CoerceSetData(InContactCollection value)
        {
            return value ?? new InContactCollection();
        }

        /// <summary>
        /// As in OutContactUnit, a contact equal to MaxNumber is kept. With MaxNumber 4, contacts
        /// 2, 5 and 4 become 2 and 4, and a range error of 1 to 4 is reported.
        /// </summary>
        protected override IOut<InContactCollection> GetCoercedValue(IOut<InContactCollection> valueOut)
        {
            var data = valueOut.Data;
            // The scan runs first, so a collection within range passes through untouched with its
            // own error. Only a collection with an offending contact is copied and has its error
            // replaced.
            if (_MaxNumber != int.MaxValue && HasOutOfRangeContact(data))
            {
                var dataAllowed = new InContactCollection();
                var count = data.Count;
                for (int i = 0; i < count; i++)
                {
                    var inContact = data[i];
                    if (inContact.Number <= _MaxNumber)
                        dataAllowed.Add(inContact);
                }
                valueOut = new Out<InContactCollection>(dataAllowed, new NumericRangeError(1, _MaxNumber, 1));
            }

            return base.GetCoercedValue(valueOut);
        }

        private bool HasOutOfRangeContact(InContactCollection collection)
        {
            var count = collection.Count;
            for (int i = 0; i < count; i++)
            {
                // A single contact above the limit is enough; a contact equal to the limit is
                // allowed.
                if (collection[i].Number > _MaxNumber)
                    return true;
            }

            return false;
        }
        #endregion
    }
}

using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Contacts;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    /// <summary>
    ///     Class that implements a unit that stores a OutContact.
    /// </summary>
    [Export(typeof(Node))]
    public class OutContactUnit : Unit<OutContact>
    {
        #region Ctors

        /// <summary>
        /// The parameterless constructor is what the composition export uses; it passes a null id.
        /// </summary>
        public OutContactUnit() : this(null) { }

        /// <summary>
        /// This overload sets the descriptions as plain strings after construction, replacing the
        /// localized defaults chosen by the main constructor.
        /// </summary>
        public OutContactUnit(string id, string description, string descriptionExtended, bool isActive = true) : this(id)
        {
            Description = description;
            DescriptionExtended = descriptionExtended;
            IsActive = isActive;
        }

        public OutContactUnit(string id, LocalString description = null, LocalString descriptionExtended = null, bool isActive = true, OutContact data = null, bool? isEditable = true) :
            base(id, description ?? BaseLocalization.Retom.Input(), descriptionExtended ?? BaseLocalization.Retom.InputExt(), isActive, data)
        {
            // User access of the unit (see UnitableHelper.SetIsEditable).
            IsEditable.Data = isEditable;
        }

        #endregion

        #region MaxRange

        /// <summary>
        /// int.MaxValue means no limit; GetCoercedValue skips the range check while it holds this
        /// value.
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
                // The current value is re-coerced only when the limit really changes, so a lowered
                // limit can reject the contact already stored.
                if (SetPropertyValue(nameof(MaxNumber), value, ref _MaxNumber))
                    OnValueOutChanged(null);
            }
        }

        #endregion

        #region Protected Method

        protected override bool HasDefaultValueData()
        {
            // A contact is always available, because CoerceSetData turns null into a new
            // OutContact.
            return true;
        }

        protected override OutContact CoerceSetData(OutContact value)
        {
            return value ?? new OutContact();
        }

        protected override IOut<OutContact> GetCoercedValue(IOut<OutContact> valueOut)
        {
            // The contact must not exceed MaxNumber: with MaxNumber 8, contact 9 is rejected. It is
            // replaced by an empty contact and a range error of 1 to MaxNumber.
            if (_MaxNumber != int.MaxValue && (valueOut.Data.Number > _MaxNumber))
                valueOut = new Out<OutContact>(new OutContact(), new NumericRangeError(1, _MaxNumber, 1));

            return base.GetCoercedValue(valueOut);
        }

        #endregion
    }
}

/*
 * Exports through MEF a measurable unit holding AnalogTransformer data whose IsActive flag can be
 * edited only while Mode.IsExtendedValueLogic is on. With the mode off, the real flag is forced
 * false, IsActiveDisabled is set, and writes to IsActive are kept in _IsActivePrevious. When the
 * mode turns on, that kept value is restored. The constructor applies this once and then follows
 * the mode's change event.
 */
using System;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Transformers;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class AnalogTransformerUnit
        : MeasurableUnit<AnalogTransformer>
    {
        #region Construction

        public AnalogTransformerUnit()
            : this(null)
        {
        }

        public AnalogTransformerUnit(string id,
                                     LocalString description = null,
                                     LocalString descriptionExtended = null,
                                     Measure measure = Measure.None,
                                     bool isActive = true,
                                     AnalogTransformer data = null)
            : base(id, description ?? BaseLocalization.Unit.Transformer(), descriptionExtended, measure, isActive, data)
        {
            // Captures the flag produced by the base constructor so SetEditableLogic has a value
            // to keep or restore.
            _IsActivePrevious = IsActive;
            SetEditableLogic();
            Mode.IsExtendedValueLogicChanged += Mode_IsExtendedValueLogicChanged;
        }

        #endregion

        #region Overrides

        protected override bool DisablePrimaryValues
        {
            get { return true; }
        }

        protected override bool HasDefaultValueData()
        {
            return true;
        }

        public override bool IsActive
        {
            get { return base.IsActive; }
            set
            {
                // Outside extended mode a write updates only the kept value. For example, with the
                // mode off, IsActive = true still reads false, and switching the mode on then
                // makes it true.
                if (Mode.IsExtendedValueLogic)
                {
                    base.IsActive = value;
                    return;
                }
                _IsActivePrevious = value;
            }
        }

        protected override AnalogTransformer CoerceSetData(AnalogTransformer value)
        {
            // Null data is replaced, so the unit always holds a transformer instance.
            return value ?? new AnalogTransformer();
        }

        #endregion

        #region Specials

        private bool _IsActivePrevious;

        private void SetEditableLogic()
        {
            if (Mode.IsExtendedValueLogic)
            {
                IsActive = _IsActivePrevious;
                IsActiveDisabled.Data = false;
                return;
            }
            // The current flag is saved before being forced false, so it can be restored later.
            _IsActivePrevious = IsActive;
            base.IsActive = false;
            IsActiveDisabled.Data = true;
        }

        private void Mode_IsExtendedValueLogicChanged(object sender, EventArgs e)
        {
            SetEditableLogic();
        }

        #endregion
    }
}

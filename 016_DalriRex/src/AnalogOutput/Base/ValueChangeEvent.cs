/*
 * Carries a channel value change as old and new doubles, plus a handled flag and which quantity
 * changed.
 */
namespace DalriRex.AnalogOutput.Base
{
    using System;

    public class ValueChangeEvent : EventArgs
    {
        public ValueChangeEvent()
        {
            // NaN in both values marks them as not yet set.
            OldValue = double.NaN;
            NewValue = double.NaN;
            Handled = false;
            // Zero maps to Amp, the first enum member.
            this.ValueType = 0;
        }

        public double OldValue { get; set; }
        public double NewValue { get; set; }

        public bool Handled { get; set; }
        public Type ValueType { get; set; }

        /// <summary>
        /// Какое значение канала изменилось
        /// </summary>
        public enum Type
        {
            Amp,
            Phase,
            Freq,
        }
    }
}

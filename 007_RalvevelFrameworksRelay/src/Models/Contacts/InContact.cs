/*
 * Describes one input contact: a number, whether it is normally open, a type, and two timing
 * values. Setting any of these raises change notification through SetStructureProperty. The number
 * is kept at 1 or more, both in the constructor and in its setter. The TypeConverter attribute
 * routes text conversion to InContactTypeConverter, and Clone copies all five values into a new
 * instance.
 */
using System;
using System.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Contacts
{
    [TypeConverter(typeof(InContactTypeConverter))]
    public class InContact : NotificationBaseStructure, ICloneable
    {
        #region Properties

        /// <summary>
        /// Defaults to 1, the smallest number CoerceData allows.
        /// </summary>
        private int _Number = 1;

        public InContact()
        {
        }

        public InContact(int number, bool normalopen, InContactType type = InContactType.OFF, double tRun = 0, double tLength = 0)
        {
            // Fields are assigned directly here, so construction raises no property notifications.
            _Number = CoerceData(number);
            _NormalOpen = normalopen;
            _Type = type;
            _TRun = tRun;
            _TLength = tLength;
        }

        public int Number
        {
            get { return _Number; }
            // The value is coerced before it is stored, so 0 or -5 becomes 1.
            set { this.SetStructureProperty("Number", CoerceData(value), ref _Number); }
        }

        /// <summary>
        /// A new contact defaults to normally open.
        /// </summary>
        private bool _NormalOpen = true;

        public bool NormalOpen
        {
            get { return _NormalOpen; }
            set { this.SetStructureProperty("NormalOpen", value, ref _NormalOpen); }
        }

        private InContactType _Type;

        public InContactType Type
        {
            get { return _Type; }
            set { this.SetStructureProperty("Type", value, ref _Type); }
        }

        private double _TRun;

        public double TRun
        {
            get { return _TRun; }
            set { this.SetStructureProperty("TRun", value, ref _TRun); }
        }

        private double _TLength;

        public double TLength
        {
            get { return _TLength; }
            set { this.SetStructureProperty("TLength", value, ref _TLength); }
        }

        #endregion

        #region CoerceData()

        /// <summary>
        /// Clamps to a minimum of 1 and applies no upper limit.
        /// </summary>
        private static int CoerceData(int value)
        {
            return Math.Max(value, 1);
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new InContact(_Number, _NormalOpen, _Type, _TRun, _TLength);
        }

        #endregion
    }
}

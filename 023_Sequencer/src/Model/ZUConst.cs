/*
 * Holds a test setting defined by a complex impedance and a fixed test voltage, from which the
 * current is derived. CalcAndSetZRange sets a lower bound, the impedance reached when the fixed
 * voltage drives the maximum current IMax, and raises the amplitude to it if needed; the upper
 * bound is fixed at 1E+06. CalcChannelValues computes the current from the impedance and the
 * voltage, then rotates both phasors so the current is real. The setting is stored as element
 * "ZUConst" with a UTest attribute.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using QuaneDor.Info;
using System.Numerics;
using Sequencer.Core;
using RetBase.Log;
using System.Globalization;

namespace Sequencer.Model
{
    /// <summary>
    /// Класс значения параметров схемы для аналогового сигнала сопротивления и напряжения перемещения в реактивной составляющей
    /// </summary>
    public class ZUConst : BaseZConst
    {
        #region Конструкторы        
        /// <summary>
        /// Defaults are ABC, amplitude 1.0, angle 0 and test voltage 1.0.
        /// </summary>
        public ZUConst()
            : this((int)emFaultType.ABC, 1.0, 0.0, 1.0) { }

        public ZUConst(int flType, double zAmp, double zAngle, double uTest)
        {
            _faultType = flType;
            _zTestAmp = zAmp;
            _zTestAngle = zAngle;
            _uTest = uTest;
            CalcAndSetZRange();
        }

        public ZUConst(ZUConst val)
            : base(val)
        {
            // Only the voltage is copied here; the range is then recomputed with it.
            _uTest = val._uTest;
            CalcAndSetZRange();
        }

        /// <summary>
        /// Neither the range nor the channel values are calculated in this constructor.
        /// </summary>
        public ZUConst(Info retom, VirtualAnalogOutputInfo gr) : base(retom, gr)
        {
            _zTestAmp = 1.0;
            _zTestAngle = 0.0;
            _uTest = 1.0;
        }

        public ZUConst(XElement el, Info retom, VirtualAnalogOutputInfo gr) : base(retom, gr)
        {
            // Load, clamp, then calculate channels, in that order, so the channel values use the
            // raised amplitude.
            LoadFromXElement(el);
            CalcAndSetZRange();
            CalcChannelValues();
        } 
        #endregion

        #region Реализация интерфейса получения XElement
        public override System.Xml.Linq.XElement GetXElement
        {
            get
            {
                var xElement = GetBaseXElement("ZUConst");
                if (xElement == null) return null;
                xElement.Add(new XAttribute("UTest", _uTest.ToString(CultureInfo.InvariantCulture)));

                return xElement;
            }
        } 
        #endregion

        #region Реализация BaseZConst
        public override void CalcAndSetZRange()
        {
            SetUIMax();
            // A smaller impedance would need more than IMax at this voltage. For example, if the
            // bound comes out as 0.5 and the amplitude is 0.2, the amplitude becomes 0.5.
            _zMin = AccountZ.CalcZFromUI(_faultType, new Complex(_uTest, 0), new Complex(IMax, 0), DstParams).Magnitude;
            if (_zTestAmp < _zMin) _zTestAmp = _zMin;
            // The upper bound is a constant and does not depend on the device.
            _zMax = 1E+06;
        }

        public override void CalcChannelValues()
        {
            if (Channels == null || Channels.Count < 1) return;
            var i = AccountZ.CalcIFromZ(_faultType, Complex.FromPolarCoordinates(_zTestAmp, _zTestAngle), _uTest, DstParams);
            // If the current comes out at phase φ, the voltage is given angle -φ and the current
            // becomes its magnitude at angle 0. Both are rotated together, so the angle between
            // them is kept.
            CalcChannelValues(Complex.FromPolarCoordinates(_uTest, -i.Phase), new Complex(i.Magnitude, 0), _zTestAngle);
        }
        #endregion

        #region Переопределение функций BaseZConst
        public override bool LoadFromXElement(XElement el)
        {
            if (el == null || el.Name != "ZUConst") return false;
            if (!LoadBaseFromXElement(el)) return false;

            attr = el.Attribute("UTest");
            // A missing or unparsable UTest becomes 1.0.
            _uTest = attr == null || !double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal) ? 1.0 : dVal;
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is ZUConst)) return false;
            if (!base.Equals(obj as ZUConst)) return false;
            // Voltages that differ by more than 1E-08 make the objects unequal.
            if (Math.Abs(((ZUConst)obj)._uTest - _uTest) > 1E-08) return false;

            return true;
        }

        public static bool operator ==(ZUConst val1, ZUConst val2)
        {
            // Returns true when both sides are null or both are the same instance.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2)) return true;

            return !ReferenceEquals(val1, null) && val1.Equals(val2);
        }

        public static bool operator !=(ZUConst val1, ZUConst val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) return false;

            // A null left side alone gives true; otherwise the result negates Equals.
            return ReferenceEquals(val1, null) || !val1.Equals(val2);
        }

        #endregion
    }
}

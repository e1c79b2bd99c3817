/*
 * Holds one output group's test setting, which is defined by a complex impedance and a fixed test
 * current, and turns it into channel values. Constructors store or load the fault type, impedance
 * amplitude, impedance angle and current. CalcAndSetZRange then caps the amplitude at the largest
 * impedance reachable at the group's voltage limit, and CalcChannelValues derives the voltage from
 * the impedance and the current. The XML element "ZIConst" carries the base attributes plus ITest,
 * which LoadFromXElement reads back. Equality compares the base values and then the current within
 * 1E-08.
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
    /// Класс значения параметров схемы для аналогового сигнала сопротивления и тока перемещения в реактивной составляющей
    /// </summary>
    public class ZIConst : BaseZConst
    {
        #region Конструкторы        
        /// <summary>
        /// Defaults are fault type ABC, amplitude 1.0, angle 0 and test current 1.0.
        /// </summary>
        public ZIConst()
            : this((int)emFaultType.ABC, 1.0, 0.0, 1.0) { }

        public ZIConst(int flType, double zAmp, double zAngle, double iTest)
        {
            _faultType = flType;
            _zTestAmp = zAmp;
            _zTestAngle = zAngle;
            _iTest = iTest;
            // The range is calculated last, so the clamp sees the amplitude and current just
            // assigned.
            CalcAndSetZRange();
        }

        public ZIConst(ZIConst val)
            : base(val)
        {
            // The base copy constructor runs first; only the current is copied here, and the range
            // is then recomputed with it.
            _iTest = val._iTest;
            CalcAndSetZRange();
        }

        /// <summary>
        /// Binds the setting to the device and group with the same defaults as the parameterless
        /// constructor; neither the range nor the channel values are calculated here.
        /// </summary>
        public ZIConst(Info retom, VirtualAnalogOutputInfo gr) : base(retom, gr)
        {
            _zTestAmp = 1.0;
            _zTestAngle = 0.0;
            _iTest = 1.0;
        }

        public ZIConst(XElement el, Info retom, VirtualAnalogOutputInfo gr) : base(retom, gr)
        {
            // Loading must come before CalcAndSetZRange, which may lower the loaded amplitude, and
            // before CalcChannelValues, which uses the clamped value. The result of
            // LoadFromXElement is not checked.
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
                // Returns null when the base element cannot be built; otherwise ITest is written
                // in invariant culture, so the decimal separator does not depend on locale.
                var xElement = GetBaseXElement("ZIConst");
                if (xElement == null) return null;
                xElement.Add(new XAttribute("ITest", _iTest.ToString(CultureInfo.InvariantCulture)));

                return xElement;
            }
        } 
        #endregion

        #region Реализация BaseZConst
        public override void CalcAndSetZRange()
        {
            SetUIMax();
            // The range is [0, zMax]. zMax is the magnitude of the impedance that would take the
            // fault's maximum voltage at the test current, so a larger current gives a smaller
            // bound. For example, if the bound comes out as 20 and the amplitude is 25, the
            // amplitude becomes 20.
            _zMin = 0;
            _zMax = AccountZ.CalcZFromUI(_faultType, new Complex(AccountFault.CalcFaultUmax(_faultType, UMax), 0), new Complex(_iTest, 0), DstParams).Magnitude;
            if (_zTestAmp > _zMax) _zTestAmp = _zMax;
        }

        public override void CalcChannelValues()
        {
            if (Channels == null || Channels.Count < 1) return;
            // The voltage follows from the impedance phasor and the test current. The current
            // passed on is real, so its phase serves as the reference.
            var u = AccountZ.CalcUFromZ(_faultType, Complex.FromPolarCoordinates(_zTestAmp, _zTestAngle), _iTest, DstParams);
            CalcChannelValues(u, new Complex(_iTest, 0), _zTestAngle);
        }
        #endregion

        #region Переопределение функций BaseZConst
        public override bool LoadFromXElement(XElement el)
        {
            try
            {
                if (el == null || el.Name != "ZIConst") return false;
                if (!LoadBaseFromXElement(el)) return false;

                attr = el.Attribute("ITest");
                // A missing or unparsable ITest falls back to 1.0 instead of failing the load.
                _iTest = attr == null || !double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal) ? 1.0 : dVal;
                return true;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is ZIConst)) return false;
            if (!base.Equals(obj as ZIConst)) return false;
            // Currents that differ by more than 1E-08 make the objects unequal, even when the base
            // values match.
            if (Math.Abs(((ZIConst)obj)._iTest - _iTest) > 1E-08) return false;

            return true;
        }

        public static bool operator ==(ZIConst val1, ZIConst val2)
        {
            // Returns true when both sides are null or both are the same instance.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2)) return true;

            // A null left side with a non-null right side compares unequal.
            return !ReferenceEquals(val1, null) && val1.Equals(val2);
        }

        public static bool operator !=(ZIConst val1, ZIConst val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) return false;

            // A null left side alone gives true; otherwise the result negates Equals.
            return ReferenceEquals(val1, null) || !val1.Equals(val2);
        }

        #endregion
    }
}

/*
 * Works like the impedance-and-current setting, except that the impedance amplitude is held as a
 * percentage of the line impedance magnitude from ProcParams.DistanceParameters.Line.
 * CalcAndSetZRange converts the ohmic upper bound into percent and caps the amplitude.
 * CalcChannelValues turns the percentage back into ohms before deriving the voltage at the fixed
 * test current. The setting is serialized as element "ZPerIConst" with an ITest attribute, and
 * equality checks the base values plus the current within 1E-08.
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
    /// Класс значения параметров схемы Аналоговые сигналы при сопротивлении КЗ представленном в % от дистанции и током перемещения и не зависящим от времени
    /// </summary>
    public class ZPerIConst : BaseZConst
    {
        #region Конструкторы        
        /// <summary>
        /// Defaults are ABC, amplitude 1.0 (read as percent of the line), angle 0 and test current
        /// 1.0.
        /// </summary>
        public ZPerIConst()
            : this((int)emFaultType.ABC, 1.0, 0.0, 1.0) { }

        public ZPerIConst(int flType, double zAmp, double zAngle, double iTest)
        {
            _faultType = flType;
            _zTestAmp = zAmp;
            _zTestAngle = zAngle;
            _iTest = iTest;
            CalcAndSetZRange();
        }

        public ZPerIConst(ZPerIConst val)
            : base(val)
        {
            // Only the current is copied here, and the range is recomputed with it.
            _iTest = val._iTest;
            CalcAndSetZRange();
        }

        public ZPerIConst(Info retom, VirtualAnalogOutputInfo gr) : base(retom, gr)
        {
            // A default amplitude of 100.0 stands for the full line impedance.
            _zTestAmp = 100.0;
            _zTestAngle = 0.0;
            _iTest = 1.0;
        }

        public ZPerIConst(XElement el, Info retom, VirtualAnalogOutputInfo gr) : base(retom, gr)
        {
            // Load, clamp, then calculate channels; the channel values depend on the clamped
            // percentage.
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
                var xElement = GetBaseXElement("ZPerIConst");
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
            // lineAngle holds the line impedance magnitude. Without distance parameters it is 1.0,
            // so the percentage equals the ohmic value times 100.
            var lineAngle = (ProcParams == null || ProcParams.DistanceParameters == null) ? 1.0 : ProcParams.DistanceParameters.Line.Magnitude;
            _zMin = 0;
            // For example, an ohmic bound of 5 with a line magnitude of 10 gives zMax = 5 * 100 /
            // 10 = 50 percent, and an amplitude of 80 is lowered to 50.
            _zMax = AccountZ.CalcZFromUI(_faultType, new Complex(AccountFault.CalcFaultUmax(_faultType, UMax), 0), new Complex(_iTest, 0), DstParams).Magnitude * 100.0 / lineAngle;
            if (_zTestAmp > _zMax) _zTestAmp = _zMax;
        }

        public override void CalcChannelValues()
        {
            if (Channels == null || Channels.Count < 1) return;
            var lineAngle = (ProcParams == null || ProcParams.DistanceParameters == null) ? 1.0 : ProcParams.DistanceParameters.Line.Magnitude;
            // Converts back to ohms: 50 percent of a line magnitude of 10 gives 5.
            var zTestAmp = lineAngle * _zTestAmp / 100.0;
            // The angle is used unchanged; only the amplitude was scaled.
            var u = AccountZ.CalcUFromZ(_faultType, Complex.FromPolarCoordinates(zTestAmp, _zTestAngle), _iTest, DstParams);
            CalcChannelValues(u, new Complex(_iTest, 0), _zTestAngle);
        }
        #endregion

        #region Переопределение функций BaseZConst
        public override bool LoadFromXElement(XElement el)
        {
            if (el == null || el.Name != "ZPerIConst") return false;
            if (!LoadBaseFromXElement(el)) return false;

            attr = el.Attribute("ITest");
            // A missing or unparsable ITest becomes 1.0.
            _iTest = attr == null || !double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal) ? 1.0 : dVal;
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is ZPerIConst)) return false;
            if (!base.Equals(obj as ZPerIConst)) return false;
            // Currents that differ by more than 1E-08 make the objects unequal.
            if (Math.Abs(((ZPerIConst)obj)._iTest - _iTest) > 1E-08) return false;

            return true;
        }

        public static bool operator ==(ZPerIConst val1, ZPerIConst val2)
        {
            // Returns true when both sides are null or both are the same instance.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2)) return true;

            return !ReferenceEquals(val1, null) && val1.Equals(val2);
        }

        public static bool operator !=(ZPerIConst val1, ZPerIConst val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) return false;

            // A null left side alone gives true; otherwise the result negates Equals.
            return ReferenceEquals(val1, null) || !val1.Equals(val2);
        }
        #endregion
    }
}

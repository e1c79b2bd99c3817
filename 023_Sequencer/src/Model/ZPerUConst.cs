/*
 * Represents one impedance test point held at a constant test voltage. The impedance is stored as
 * an amplitude, in percent of the line impedance, plus an angle, and the current needed to reach
 * it is derived. CalcAndSetZRange finds the smallest reachable impedance from the test voltage and
 * the maximum current and raises the setpoint to it. CalcChannelValues then turns the setpoint
 * into voltage and current phasors for the channels. The XML constructor loads first, then clamps
 * the range, then computes the channels.
 */
using System.Xml.Linq;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using System;
using System.Globalization;
using RetBase;
using System.Numerics;
using Sequencer.Core;

namespace Sequencer.Model
{
    public class ZPerUConst : BaseZConst
    {
        #region Constructors
        /// <summary>
        /// Default point: ABC fault, 100 percent impedance at angle 0, and a test voltage of 1.0.
        /// </summary>
        public ZPerUConst() : 
            this((int)emFaultType.ABC, 100.0, 0.0, 1.0) { }

        public ZPerUConst (int flType, double zAmp, double zAngle, double uTest) {
            _faultType = flType;
            _zTestAmp = zAmp;
            _zTestAngle = zAngle;
            _uTest = uTest;
            CalcAndSetZRange();
        }

        public ZPerUConst(ZPerUConst val) :
            base(val) {
            _uTest = val._uTest;
            CalcAndSetZRange();
        }

        /// <summary>
        /// Sets the setpoint values without calling CalcAndSetZRange or CalcChannelValues; those
        /// run only when called later.
        /// </summary>
        public ZPerUConst(Info retom, VirtualAnalogOutputInfo gr)
            : base(retom, gr) {
            _zTestAmp = 100;
            _zTestAngle = 0;
            _uTest = 1.0;
        }

        /// <summary>
        /// XElement => ZPerUConst
        /// </summary>
        /// <param name="el"></param>
        public ZPerUConst(XElement el, Info retom, VirtualAnalogOutputInfo gr) 
            : base(retom, gr) {
            // Loading must come before the range check, and the range check before the channel
            // calculation, because clamping can change the amplitude the channels use.
            LoadFromXElement(el);
            CalcAndSetZRange();
            CalcChannelValues();
        }

        #endregion Constructors

        #region XElement

        /// <summary>
        /// Получение элемента для XmlFile
        /// </summary>
        public override XElement GetXElement {
            get {                
                XElement xel = GetBaseXElement("ZPerUConst");
                if (xel == null) { return null; }
                // Adds the test voltage to the base element, using invariant culture so the
                // decimal point is a dot.
                xel.Add(new XAttribute("UTest", _uTest.ToString(CultureInfo.InvariantCulture)));
                return xel;
            }
        }
        #endregion XElement
        
        public override void CalcAndSetZRange() {
            SetUIMax();
            // Without process or distance parameters the line magnitude is taken as 1.0, so the
            // percentages become plain ohm values.
            double lineMagnitude = ReferenceEquals(ProcParams, null) || ReferenceEquals(ProcParams.DistanceParameters, null) ? 1.0 : ProcParams.DistanceParameters.Line.Magnitude;
            // The smallest impedance is the one produced by the test voltage at maximum current,
            // as a percentage of the line. With a computed 2 ohm and a 4 ohm line, _zMin is 50,
            // and a setpoint of 30 is raised to 50.
            _zMin = AccountZ.CalcZFromUI(_faultType, new Complex(_uTest, 0), new Complex(IMax, 0), DstParams).Magnitude * 100 / lineMagnitude;
            if (_zTestAmp < _zMin) {
                _zTestAmp = _zMin;
            }
            _zMax = 1e6;
        }

        /// <summary>
        /// Метод расчета действительных и комплексных значений отправляемых в модуль / блок.
        /// </summary>
        public override void CalcChannelValues() {
            // With no channels there is nothing to fill, so nothing is calculated.
            if (Channels == null || Channels.Count < 1) { return; }
            double lineMagnitude = ReferenceEquals(ProcParams, null) || ReferenceEquals(ProcParams.DistanceParameters, null) ? 1.0 : ProcParams.DistanceParameters.Line.Magnitude;
            // The percent setpoint is converted back to ohms and to a complex value;
            // Complex.FromPolarCoordinates takes the angle in radians.
            Complex iComplex = AccountZ.CalcIFromZ(_faultType, Complex.FromPolarCoordinates(_zTestAmp * lineMagnitude / 100, _zTestAngle), (Complex)_uTest, DstParams);
            // The current is placed at angle 0 and the voltage is rotated by minus the current
            // phase, which keeps their phase difference. A current phase of -1.2 rad gives a
            // voltage at +1.2 rad.
            CalcChannelValues(Complex.FromPolarCoordinates(_uTest, -iComplex.Phase), new Complex(iComplex.Magnitude, 0), _zTestAngle);
        }

        /// <summary>
        /// Получение параметров из элемента xml.
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        public override bool LoadFromXElement(XElement el) {
            if (el == null || el.Name != "ZPerUConst") { return false; }
            if (!LoadBaseFromXElement(el)) { return false; }
            attr = el.Attribute("UTest");
            // A missing or unparsable UTest falls back to 1.0.
            _uTest = attr != null && double.TryParse(attr.Value, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dVal) ? dVal : 1.0;
            return true;
        }

        #region IEquatable
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public override bool Equals(object obj) {
            if (obj == null) { return false; }
            if (!(obj is ZPerUConst)) { return false; }
            if (!base.Equals(obj)) { return false; }
            // Besides the base fields, the test voltage must match within 1e-8.
            if (Math.Abs(((ZPerUConst)obj)._uTest - _uTest) > 1e-8) { return false; }
            return true;            
        }

        public static bool operator ==(ZPerUConst val1, ZPerUConst val2) {
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || (ReferenceEquals(val1, val2))) { return true; }
            if (ReferenceEquals(val1, null)) { return false; }
            return val1.Equals(val2);
        }

        public static bool operator !=(ZPerUConst val1, ZPerUConst val2) {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) { return false; }
            if (ReferenceEquals(val1, null)) { return true; }
            return !(val1.Equals(val2));
        }
        #endregion IEquatable
    }
}

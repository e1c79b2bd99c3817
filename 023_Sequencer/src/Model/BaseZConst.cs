/*
 * Abstract base for a constant-impedance test mode of one analog output group. It stores the fault
 * type, test impedance, test current and voltage, the allowed impedance range, and the group's
 * channels. Setting the fault type, test current or test voltage recalculates the range and then
 * the channel values through the abstract methods; setting impedance amplitude or angle
 * recalculates only the channel values. Subclasses work out the loop voltage and current and pass
 * them to the protected CalcChannelValues overload, which spreads them over the phases through
 * AccountFault.CalcFault.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Xml.Linq;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using RetBase.Log;
using Sequencer.Core;

namespace Sequencer.Model
{
    /// <summary>
    /// Общая часть режимов постоянного сопротивления одной группы выходов: тип аварии
    /// (emFaultType), испытательное сопротивление (амплитуда и угол в радианах), испытательные ток
    /// и напряжение, допустимый диапазон сопротивления и каналы группы.
    /// </summary>
    public abstract class BaseZConst
    {
        /// <summary>
        /// These public fields back the properties below; writing them directly skips the
        /// recalculation the setters trigger, as the copy constructor and LoadBaseFromXElement do.
        /// </summary>
        public int _faultType;
        public double _zTestAmp;
        public double _zTestAngle;
        public double _iTest;
        public double _uTest;
        public double _zMin;
        public double _zMax;

        /// <summary>
        /// Scratch storage for attribute lookup and TryParse output in LoadBaseFromXElement.
        /// </summary>
        protected XAttribute attr;
        protected double dVal;
        protected int nVal;

        protected BaseZConst()
        {
            // Defaults are fault type ABC and test current and voltage of 1.0; impedance and range
            // stay at 0.
            _faultType = (int)emFaultType.ABC;
            _iTest = 1.0;
            _uTest = 1.0;
        }

        protected BaseZConst(BaseZConst val)
        {
            // Retom and ProcParams are shared with val, while each channel is rebuilt as a new
            // object, so the copy's channels change independently.
            Retom = val.Retom;
            ProcParams = val.ProcParams;
            _faultType = val._faultType;
            _zTestAmp = val._zTestAmp;
            _zTestAngle = val._zTestAngle;
            _iTest = val._iTest;
            _uTest = val._uTest;
            _zMin = val._zMin;
            _zMax = val._zMax;
            // A null channel list stays null in the copy.
            Channels = val.Channels == null ? null : new List<AnalogChannel>(val.Channels.Select(ch => new AnalogChannel(ch)));
        }

        /// <summary>
        /// Каналы берутся из каналов группы gr.
        /// </summary>
        protected BaseZConst(Info retom, VirtualAnalogOutputInfo gr) : this()
        {
            // The chained default constructor sets the fault type and test values first;
            // ProcParams stays null until SetProcessParams is called.
            Retom = retom;
            Channels = new List<AnalogChannel>();
            foreach (AnalogOutputInfo ch in gr)
            {
                // Each channel gets its position in the device's full virtual output list, so
                // indexes are global across groups, not counted within the group.
                Channels.Add(new AnalogChannel(ch, BaseAnalogChannel.ChanelIndex(retom, ch)));
            }
            // SetUIMax reads Channels, so it must run after the list is filled.
            SetUIMax();
        }

        public Info Retom { get; set; }
        public ProcessParameters ProcParams { get; set; }
        public List<AnalogChannel> Channels { get; set; }

        /// <summary>
        /// Параметры линии для расчёта петли КЗ
        /// </summary>
        public DistanceParameters DstParams
        {
            // Null until process parameters have been set.
            get { return ProcParams == null ? null : ProcParams.DistanceParameters; }
        }

        /// <summary>
        /// Наибольшие фазное напряжение и ток, доступные каналам группы
        /// </summary>
        public double UMax { get; protected set; }
        public double IMax { get; protected set; }

        public int FaultType
        {
            get { return _faultType; }
            // The range is recalculated before the channel values.
            set { _faultType = value; CalcAndSetZRange(); CalcChannelValues(); }
        }
        public double ITest
        {
            get { return _iTest; }
            set { _iTest = value; CalcAndSetZRange(); CalcChannelValues(); }
        }
        public double UTest
        {
            get { return _uTest; }
            set { _uTest = value; CalcAndSetZRange(); CalcChannelValues(); }
        }
        public double ZTestAmp
        {
            get { return _zTestAmp; }
            // Changing the impedance does not recalculate the range.
            set { _zTestAmp = value; CalcChannelValues(); }
        }
        public double ZTestAngle
        {
            get { return _zTestAngle; }
            set { _zTestAngle = value; CalcChannelValues(); }
        }

        public abstract XElement GetXElement { get; }
        public abstract void CalcAndSetZRange();
        public abstract void CalcChannelValues();
        public abstract bool LoadFromXElement(XElement el);

        public void SetProcessParams(ProcessParameters procParams)
        {
            ProcParams = procParams;
            // Both recalculations run because DstParams is read through ProcParams.
            CalcAndSetZRange();
            CalcChannelValues();
        }

        protected void SetUIMax()
        {
            // Any Type other than 0 counts as voltage, the same split CalcChannelValues uses.
            var voltages = Channels == null ? new List<AnalogChannel>() : Channels.Where(ch => ch.Type != 0).ToList();
            var currents = Channels == null ? new List<AnalogChannel>() : Channels.Where(ch => ch.Type == 0).ToList();
            // The limit is the smallest AmpMax of that kind, so the weakest channel bounds the
            // group; for example, voltage channels with 120 and 100 give UMax 100. With no channel
            // of a kind, the limits fall back to 100 V and 20 A.
            UMax = voltages.Count > 0 ? voltages.Min(ch => ch.AmpMax) : Constants.cstUlnMax;
            IMax = currents.Count > 0 ? currents.Min(ch => ch.AmpMax) : Constants.cstIMax;
        }

        /// <summary>
        /// Раскладывает напряжение u и ток i петли КЗ на фазные каналы группы по типу аварии;
        /// неповреждённые фазы - номинальное напряжение и нулевой ток.
        /// </summary>
        protected void CalcChannelValues(Complex u, Complex i, double zAngle)
        {
            if (Channels == null) return;
            // Healthy phases get the nominal phase voltage cstUxx (about 57.74 V) for voltage and
            // 0 for current.
            var uSys = AccountFault.CalcFault(1, _faultType, u.Magnitude, u.Phase, Constants.cstUxx);
            var iSys = AccountFault.CalcFault(0, _faultType, i.Magnitude, i.Phase, 0d);
            foreach (var ch in Channels)
            {
                // Only phases 0 to 3 are used to index the calculated phase arrays; other phases
                // are skipped and keep their old values.
                if (ch.Phase < 0 || ch.Phase > 3) continue;
                ch.SetAmplitudeAngle(ch.Type == 0 ? iSys.channels[ch.Phase] : uSys.channels[ch.Phase]);
            }
        }

        protected XElement GetBaseXElement(string name)
        {
            try
            {
                // Only the fault type and impedance are written here. The invariant culture makes
                // the numbers read back the same on any locale.
                return new XElement(name,
                    new XAttribute("FaultType", _faultType.ToString()),
                    new XAttribute("ZAmp", _zTestAmp.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("ZAngle", _zTestAngle.ToString(CultureInfo.InvariantCulture)));
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        protected bool LoadBaseFromXElement(XElement el)
        {
            try
            {
                attr = el.Attribute("FaultType");
                // Defaults are ABC, amplitude 1.0 and angle 0.0. Writing the fields directly means
                // loading triggers no recalculation.
                _faultType = attr != null && int.TryParse(attr.Value, out nVal) ? nVal : (int)emFaultType.ABC;
                attr = el.Attribute("ZAmp");
                _zTestAmp = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal) ? dVal : 1.0;
                attr = el.Attribute("ZAngle");
                _zTestAngle = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal) ? dVal : 0.0;
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is BaseZConst)) return false;
            var val = (BaseZConst)obj;
            if (val._faultType != _faultType) return false;
            // Only the fault type and impedance are compared, within 1e-8; for example, 1.0 and
            // 1.000000005 are equal. Channels, test current and voltage, and the range are
            // ignored.
            if (Math.Abs(val._zTestAmp - _zTestAmp) > 1e-8) return false;
            if (Math.Abs(val._zTestAngle - _zTestAngle) > 1e-8) return false;
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}

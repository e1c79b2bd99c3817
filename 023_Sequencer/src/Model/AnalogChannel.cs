/*
 * Models a sine output channel by amplitude, phase angle and frequency, plus a Harmonic subclass
 * that adds a linear amplitude ramp, a linear frequency ramp, exponential decay and a time window.
 * Channels are built from defaults, from another channel, from a complex value, from an
 * AnalogOutputInfo descriptor or from XML. GetXElement and LoadFromXElement write and read project
 * XML with invariant-culture numbers. GetRetomXElement writes device elements with Amp scaled by
 * Constants.cstSqrt2. GetSamples and Harmonic.GetY compute waveform values from the same fields,
 * treating Angle as radians. Harmonic.IsActive and IsNeedLoadSamples classify a harmonic over a
 * time span.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Numerics;
using System.Globalization;
using RetBase;
using RetBase.Log;
using RetBase.Sequencer;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using Sequencer.Core;

namespace Sequencer.Model
{
    /// <summary>
    /// Аналоговый канал задачи Многоканального источника
    /// </summary>
    public class AnalogChannel : BaseAnalogChannel, RetBase.Sequencer.IAnalogChanel
    {
        #region //---PROPERTIES---
        #region Info

        /// <summary>
        /// Информация канала вывода
        /// </summary>
        public AnalogOutputInfo ChInfo { get; set; }

        #endregion
        #region Data

        /// <summary>
        /// Амплитуда
        /// </summary>
        public double Amp
        {
            get { return _amp; }
            set { if (_amp != value) _amp = value; }
        }
        /// <summary>
        /// SetAmplitudeAngle writes this field directly and skips the Amp setter. Amp multiplied by
        /// Constants.cstSqrt2 is the peak used by GetSamples and the device output.
        /// </summary>
        private double _amp;

        /// <summary>
        /// Максимальное значение амлититуды
        /// </summary>
        public double AmpMax
        {
            get { return _ampMax; }
            set { _ampMax = value; }
        }
        /// <summary>
        /// Comes from chInfo.Magnitude.Max or from a stored value. Without either, it is chosen by
        /// Type: Constants.cstIMax for 0, Constants.cstUlnMax otherwise.
        /// </summary>
        private double _ampMax;

        /// <summary>
        /// Угол фазы
        /// </summary>
        public double Angle
        {
            get { return _angle; }
            set { if (_angle != value) _angle = value; }
        }
        /// <summary>
        /// Angle is in radians: it goes unchanged into Math.Sin and Complex.FromPolarCoordinates,
        /// and only ToString converts it with Account.RtoG.
        /// </summary>
        private double _angle;

        /// <summary>
        /// Частота
        /// </summary>
        public double Freq
        {
            get { return _freq; }
            set { if (_freq != value) _freq = value; }
        }
        /// <summary>
        /// GetSamples uses it with time in seconds inside sin(2π·Freq·t), so it is cycles per
        /// second.
        /// </summary>
        private double _freq;
        /// <summary>
        /// Максимальное значение амлитуды
        /// </summary>
        public float MaxPeakValue { get; set; }
        /// <summary>
        /// Действующее значения амлитуды
        /// </summary>
        public float RMS { get; set; }

        /// <summary>
        /// Идентификатор 
        /// </summary>
        public string Identifier { get; set; }

        #endregion
        #region Calculate

        /// <summary>
        /// Комплексное число действительного канала
        /// </summary>
        public Complex ComplexVal
        {
            // Builds the phasor with Amp as magnitude and Angle as phase, e.g. Amp 5, Angle 0
            // gives 5+0i. It is computed on every read, so it follows later changes to either
            // field.
            get { return Complex.FromPolarCoordinates(Amp, Angle); }
        }
        

        /// <summary>
        /// Преобразует объект в XElement
        /// </summary>
        public override XElement GetXElement
        {
            get
            {
                try
                {
                    // The base element carries the identity fields; a null from the base makes the
                    // whole result null instead of a partial element.
                    XElement el = base.GetXElement;
                    if (el == null) return null;

                    // Values go into a nested Data element in invariant culture, so 0.5 is always
                    // written with a dot and LoadFromXElement parses it on any locale.
                    el.Add(new XElement("Data",
                        new XAttribute("Amp", Amp.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute("AmpMax", AmpMax.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute("Angle", Angle.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute("Freq", Freq.ToString(CultureInfo.InvariantCulture))));

                    return el;
                }
                catch (Exception ex)
                {
                    // Failures are logged and surface only as null, so callers must check the
                    // result.
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Pushes this channel's Amp, Angle and Freq into the descriptor ch. It then returns device
        /// elements for those children of ch that belong to retom, each built from the child's own
        /// values.
        /// </summary>
        public object GetRetomXElementForChannelInfo(Retom retom, AnalogOutputInfo ch)
        {
            try
            {
                if (ch == null) return null;
                var el = new List<XElement>();

                // This mutates the passed descriptor: its Magnitude, Phase and Freq values take
                // this channel's settings before the children are read.
                ch.Magnitude.Value = Amp;
                ch.Phase.Value = Angle;
                ch.Freq.Value = Freq;

                var childs = ch.Childs;
                // Only children whose ParentRetom is the given device are emitted; the parent
                // descriptor itself gets no element in the list.
                foreach (var ch2 in childs.Where(ch2 => ch2.ParentRetom == retom))
                {
                    // A temporary channel per child starts from the descriptor defaults, which are
                    // then replaced by the child's own Magnitude, Phase and Freq values.
                    var analChan = new AnalogChannel((AnalogOutputInfo)ch2, false) { Amp = ch2.Magnitude.Value, Angle = ch2.Phase.Value, Freq = ch2.Freq.Value };
                    el.Add(analChan.GetRetomXElement);
                }
                // The result is a List<XElement> typed as object. It is empty when no child
                // matches, and null when ch is null or an exception occurred.
                return el;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }
        /// <summary>
        /// Преобразует объект в XElement для вывода на РЕТОМ
        /// </summary>
        public override XElement GetRetomXElement
        {
            get
            {
                try
                {
                    // Starts from the base device element; AmpMax is not written here, and values
                    // are formatted with plain ToString().
                    XElement el = base.GetRetomXElement;
                    if (el == null) return null;

                    // Amp is multiplied by Constants.cstSqrt2, so the device gets the same peak
                    // value that GetSamples draws, e.g. Amp 10 is sent as 10 × cstSqrt2.
                    el.Add(new XElement("Data",
                        new XAttribute("Amp", (Amp * Constants.cstSqrt2).ToString()),
                        new XAttribute("Angle", Angle.ToString()),
                        new XAttribute("Freq", Freq.ToString())));

                    return el;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        #endregion
        #region Object override

        /// <summary>
        /// Проверка на равенство двух объектов
        /// </summary>
        public override bool Equals(object obj)
        {
            // 1 every reference type can be null, value types can't
            if (obj == null)
                return false;

            // 2 if they are the same type, or intherited type
            if (!(obj is AnalogChannel))
                return false;

            // The is test above also admits a Harmonic. Base fields are compared first, then each
            // double within 0.000001, so 1.0 and 1.0000005 count as equal. MaxPeakValue, RMS,
            // Identifier and ChInfo take no part.
            if (!base.Equals(obj))
                return false;
            // 3 equality on properties
            if (Math.Abs(((AnalogChannel)obj).Amp - this.Amp) > 0.000001)
                return false;

            if (Math.Abs(((AnalogChannel)obj).AmpMax - this.AmpMax) > 0.000001)
                return false;
            if (Math.Abs(((AnalogChannel)obj).Angle - this.Angle) > 0.000001)
                return false;
            if (Math.Abs(((AnalogChannel)obj).Freq - this.Freq) > 0.000001)
                return false;

            return true;
        }

        /// <summary>
        /// Получить хэширование вызванное объектом
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from the base alone, so the tolerance-compared fields cannot give two
            // equal channels different hashes.
            return base.GetHashCode();
        }

        /// <summary>
        /// Оператор равенства
        /// </summary>
        public static bool operator ==(AnalogChannel val1, AnalogChannel val2)
        {
            // Both null count as equal, and a null left operand is unequal to anything else.
            // Otherwise Equals decides, which returns false for a null right operand.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                return true;
            if (ReferenceEquals(val1, val2))
                return true;

            if (ReferenceEquals(val1, null))
                return false;

            return val1.Equals(val2);
        }
        /// <summary>
        /// Оператор неравенства
        /// </summary>
        public static bool operator !=(AnalogChannel val1, AnalogChannel val2)
        {
            // Mirrors ==: both null are equal, a null left side is unequal, and otherwise the
            // result is the negated Equals.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                return false;
            if (ReferenceEquals(val1, null))
                return true;
            return !val1.Equals(val2);
        }
        #endregion
        #endregion
        #region //---CONSTRUCTORS---
        /// <summary>
        /// Инициализирует объект по умолчанию
        /// </summary>
        public AnalogChannel() { SetDefaultValues(); }

        /// <summary>
        /// Создает новый аналоговый канал идентичный переданному в val
        /// <param name="val">Канал, который нужно скопировать</param>
        /// </summary>
        public AnalogChannel(AnalogChannel val)
        {
            // Copy constructor without this(): it takes identity, ChInfo and signal fields from
            // val. MaxPeakValue and RMS restart at 0 instead of being copied.
            Index = val.Index;
            Type = val.Type;
            Phase = val.Phase;
            Name = val.Name;
            Title = val.Title;
            ChInfo = val.ChInfo;

            Amp = val.Amp;
            AmpMax = val.AmpMax;
            Angle = val.Angle;
            Freq = val.Freq;
            MaxPeakValue = 0;
            RMS = 0;
        }

        /// <summary>
        /// Создает экземпляр объекта с переданными аргументами
        /// </summary>
        /// <param name="index">Индекс</param>
        /// <param name="type">Тип канала</param>
        /// <param name="phase">Фаза</param>
        public AnalogChannel(int index, int type, int phase)
            : this()
        {
            // this() has already run SetDefaultValues, so only argument-dependent values are
            // overridden; Name and Title both come from ChanelName(Type, Phase).
            Index = index;
            Type = type;
            Phase = phase;
            Name = ChanelName(Type, Phase);
            Title = ChanelName(Type, Phase);
            Amp = DefaultChanelAmp(Type);
            // Type 0 gets Constants.cstIMax and any other type Constants.cstUlnMax, the same split
            // DefaultChanelAmp uses.
            AmpMax = Type == 0 ? Constants.cstIMax : Constants.cstUlnMax;
            Angle = DefaultChanelAngle(Phase);
            Freq = DefaultFeq();
        }
        /// <summary>
        /// Создает новый аналоговый канал 
        /// <param name="index">Индекс канала</param>
        /// <param name="type">Тип канала</param>
        /// <param name="phase">Фаза канала</param>
        /// <param name="val">Значение</param>
        /// </summary>
        public AnalogChannel(int index, int type, int phase, Complex val)
            : this()
        {
            Index = index;
            Type = type;
            Phase = phase;
            Name = ChanelName(Type, Phase);
            Title = ChanelName(Type, Phase);
            // Magnitude and phase of val become Amp and Angle, e.g. 3+4i gives Amp 5 and Angle
            // about 0.927 rad. AmpMax keeps the value from SetDefaultValues.
            Amp = val.Magnitude;
            Angle = val.Phase;
            Freq = DefaultFeq();
        }
        /// <summary>
        /// Создает новый аналоговый канал HardwareAnalogChannelData 
        /// <param name="chInfo">Канал вывода</param>
        /// <param name="isSetNullValues">Обнулить значения</param>
        /// </summary>
        public AnalogChannel(AnalogOutputInfo chInfo, bool isSetNullValues = false)
        {
            // Builds the channel from the descriptor without running SetDefaultValues.
            ChInfo = chInfo;
            IsEnabled = true;
            Index = chInfo.Index;
            // Type is changed only for SourceType Current (0) or Voltage (1); any other source
            // type leaves it as it was.
            if (chInfo.SourceType == SourceTypeEnum.Current)
                Type = 0;
            if (chInfo.SourceType == SourceTypeEnum.Voltage)
                Type = 1;
            // Phase is the integer value of the ChanelType enum, and it also selects the default
            // angle below.
            Phase = (int)chInfo.ChanelType;
            Name = chInfo.Name;
            Title = Name;

            DataType = 0;
            // With isSetNullValues, Amp and Angle start at 0 while Freq still takes the nominal
            // default; otherwise all three take the type and phase defaults.
            Amp = isSetNullValues
                        ? 0 : DefaultChanelAmp(Type);
            // The limit comes from the descriptor's Magnitude.Max, not from constants.
            AmpMax = chInfo.Magnitude.Max;
            Angle = isSetNullValues
                    ? 0 : DefaultChanelAngle(Phase);
            Freq = DefaultFeq();

            MaxPeakValue = 0;
            RMS = 0;
        }
        /// <summary>
        /// Создает новый аналоговый канал HardwareAnalogChannelData 
        /// <param name="chInfo">Канал вывода</param>
        /// <param name="index">Индекс канала</param>
        /// </summary>
        public AnalogChannel(AnalogOutputInfo chInfo, int index)
        {
            ChInfo = chInfo;
            IsEnabled = true;
            // Same as the other descriptor constructor, except that the index comes from the
            // argument instead of chInfo.Index, and values always start at their defaults.
            Index = index;
            if (chInfo.SourceType == SourceTypeEnum.Current)
                Type = 0;
            if (chInfo.SourceType == SourceTypeEnum.Voltage)
                Type = 1;
            Phase = (int)chInfo.ChanelType;
            Name = chInfo.Name;
            Title = Name;

            DataType = 0;
            Amp = DefaultChanelAmp(Type);
            AmpMax = chInfo.Magnitude.Max;
            Angle = DefaultChanelAngle(Phase);
            Freq = DefaultFeq();

            MaxPeakValue = 0;
            RMS = 0;
        }
        /// <summary>
        /// Создает экземпляр объекта с переданными данными
        /// </summary>
        /// <param name="el">Поток данных создания</param>
        /// <param name="chInfo">Канал вывода</param>
        public AnalogChannel(XElement el, AnalogOutputInfo chInfo)
            : this()
        {
            // ChInfo is set before loading. If el is null or not an Output element, the defaults
            // from this() remain; an exception part-way keeps the fields read so far.
            ChInfo = chInfo;
            LoadFromXElement(el);
            MaxPeakValue = 0;
            RMS = 0;
        }

        #endregion
        #region //---METHODS---

        /// <summary>
        /// Дефолтная амплитуда для канала 
        /// </summary>
        private double DefaultChanelAmp(int type)
        {
            // Type 0 gets Constants.cstIxx; every other value, including unknown types, gets
            // Constants.cstUxx.
            switch (type)
            {
                case 0:
                    return Constants.cstIxx;
                default:
                    return Constants.cstUxx;
            }
        }
        /// <summary>
        /// Дефолтный угол между каналами для канала 
        /// </summary>
        private double DefaultChanelAngle(int index)
        {
            // Callers pass Phase here: 0 gives 0, 1 gives Account.GtoR(240) and 2 gives
            // Account.GtoR(120), while 3 and any other value give 0.
            switch (index)
            {
                case 0:
                    return 000d;
                case 1:
                    return Account.GtoR(120 * 2);
                case 2:
                    return Account.GtoR(120);
                case 3:
                    return 0;

                default:
                    return 0;
            }
        }
        /// <summary>
        /// Дефолтная частоат каналов
        /// </summary>
        private double DefaultFeq()
        {
            // Used by the constructors and SetDefaultAmpAngleFreq, and also the fallback in
            // LoadFromXElement when Freq is missing or unparsable.
            return Constants.cstNominalFreq;
        }
        /// <summary>
        /// Устанавливает амплитуду, угол и частоту по умолчанию
        /// </summary>
        public void SetDefaultAmpAngleFreq()
        {
            // Resets only the signal; AmpMax, Type, Phase and the names are left as they are.
            Amp = DefaultChanelAmp(Type);
            Angle = DefaultChanelAngle(Phase);
            Freq = DefaultFeq();
        }
        /// <summary>
        /// Получить выборку точек
        /// </summary>
        /// <param name="pts"></param>
        /// <returns></returns>
        public XElement GetSamplesXElement(List<PointF> pts)
        {
            try
            {
                // DataType is set to 4 on the channel itself before the base element is built, and
                // it stays 4 afterwards. LoadFromXElement and the descriptor constructors set it
                // back to 0.
                DataType = 4;

                XElement el = base.GetRetomXElement;
                if (el == null) return null;

                // The Data element holds the points as text from PointsToString, in place of the
                // Amp, Angle and Freq attributes.
                el.Add(new XElement("Data", PointsToString(pts)));
                return el;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Устанавливает значения канала по умолчанию
        /// </summary>
        private void SetDefaultValues()
        {
            // Defaults for the parameterless constructor: index 0, Type 0, phase 0 and AmpMax
            // Constants.cstIMax, which is the maximum chosen for Type 0 elsewhere.
            IsEnabled = true;
            Index = 0;
            Type = 0;
            Phase = 0;
            Name = ChanelName(Type, Index);
            Title = ChanelName(Type, Index);

            DataType = 0;
            Amp = DefaultChanelAmp(Type);
            AmpMax = Constants.cstIMax;
            Angle = DefaultChanelAngle(Phase);
            Freq = DefaultFeq();

            MaxPeakValue = 0;
            RMS = 0;
        }

        /// <summary>
        /// Установить параметры канала (амплитуда, угол)
        /// </summary>
        public void SetAmplitudeAngle(double amp, double angle)
        {
            // Writes the amplitude straight to the field and normalizes the angle with
            // Account.NormAngle; Freq is not touched.
            _amp = amp;
            Angle = Account.NormAngle(angle);
        }

        /// <summary>
        /// Задать амлитуду и угол канала
        /// </summary>
        public void SetAmplitudeAngle(Complex val)
        {
            // Same as the overload above, with magnitude and phase taken from the complex value.
            _amp = val.Magnitude;
            Angle = Account.NormAngle(val.Phase);
        }

        /// <summary>
        /// Повернуть канала на указанный угол
        /// </summary>
        public void Rotate(double angle, bool acw = true)
        {
            // With acw true the angle is added to the current one; otherwise it is subtracted. The
            // sum is normalized with Account.NormAngle.
            Angle = Account.NormAngle(_angle + (acw ? angle : -angle));
        }

        /// <summary>
        /// Загружает данные из XElement
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                // Only an element named Output is accepted; null or any other name returns false
                // and changes nothing.
                if (el == null || el.Name != "Output") return false;
                base.LoadFromXElement(el);
                // Whatever DataType the base load set is replaced by 0.
                DataType = 0;

                attr = el.Attribute("Type");
                // Type and Phase are read before the values because the AmpMax fallback below
                // depends on Type. Missing or unparsable values give 0.
                Type = (attr == null || !int.TryParse(attr.Value, out nVal)) ? 0 : nVal;

                attr = el.Attribute("Phase");
                Phase = (attr == null || !int.TryParse(attr.Value, out nVal)) ? 0 : nVal;

                // Values are read from the nested Data element that GetXElement writes; without
                // one, the same attributes are looked up on the root element.
                XElement el2 = el.Element("Data");
                if (el2 != null)
                    el = el2;

                attr = el.Attribute("Amp");
                Amp = (attr == null || !double.TryParse(attr.Value, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out dVal)) ? 0 : dVal;

                // Falls back by the Type just read: Constants.cstIMax for 0, Constants.cstUlnMax
                // for anything else.
                attr = el.Attribute("AmpMax");
                if (attr == null || !double.TryParse(attr.Value, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out dVal))
                    AmpMax = Type == 0 ? Constants.cstIMax : Constants.cstUlnMax;
                else
                    AmpMax = dVal;

                attr = el.Attribute("Angle");
                // Angle is taken as stored, without Account.NormAngle, and is 0 when missing.
                Angle = (attr == null || !double.TryParse(attr.Value, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out dVal)) ? 0 : dVal;

                attr = el.Attribute("Freq");
                Freq = (attr == null || !double.TryParse(attr.Value, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out dVal)) ? Constants.cstNominalFreq : dVal;

                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }


        /// <summary>
        /// Получить список точек выборки (PointF) канала
        /// </summary>
        /// <param name="tMax">Максимальное значение времени</param>
        /// <param name="tOffset">Смещение времени</param>
        /// <param name="sampleRate">Частота дискретизации</param>
        /// <returns>Список точек (X, Y), где X - время в с, Y - амплитуда</returns>
        public List<PointF> GetSamples(double tMax, double tOffset = 0, double sampleRate = -1)
        {
            try
            {
                // A negative sampleRate, the default -1, asks for 20 samples per period, kept only
                // within 1000–10000. E.g. Freq 50 gives 1000, which is kept; Freq 40 gives 800 and
                // Freq 600 gives 12000, and both become 1111.
                if (sampleRate < 0)
                {
                    sampleRate = Freq * 20;
                    if (sampleRate < 1000 || sampleRate > 10000)
                        sampleRate = 1111;
                }

                var pts = new List<PointF>();
                // A disabled channel, or one with |Amp| below 1e-8, yields just two zero points
                // spanning the sampled range, e.g. tMax 0.0125 at 1000 gives (0,0) and (0.012,0).
                if (IsEnabled == false || Math.Abs(Amp) < 1e-08)
                {
                    pts.Add(new PointF(0, 0));
                    pts.Add(new PointF((float)((int)(tMax * sampleRate) / sampleRate), 0));
                    return pts;
                }

                // Produces ceil(tMax × sampleRate) points from time 0 in steps of 1/sampleRate,
                // e.g. tMax 0.02 at 1000 gives 20 points ending at 0.019 s. tOffset shifts only
                // the sine's phase, not the X values.
                for (int i = 0; i < tMax * sampleRate; i++)
                {
                    double time = i / sampleRate;
                    pts.Add(new PointF((float)time, (float)(Amp * Constants.cstSqrt2 * Math.Sin(2 * Math.PI * Freq * (time + tOffset) + Angle))));
                }
                return pts;

            }
            catch (Exception ex)
            {
                // Failures are logged and give an empty list, never null.
                Logging.LogWriteException(ex);
                return new List<PointF>();
            }

        }

        /// <summary>
        /// Сформировать сообщение об информации о канале (индекс, имя, угол)
        /// </summary>
        /// <returns>Строку с информацией о аналоговом канале</returns>
        public override string ToString()
        {
            // The angle is shown after Account.RtoG, and Amp, angle and Freq are rounded to two
            // decimals.
            return string.Format("Indx={0},Name={1},Type={2},Phase={3},DataType={4},Amp={5:0.00}, Angle={6:0.00}, Freq={7:0.00}",
                                    Index, Name, Type, Phase, DataType,
                                    Amp, Account.RtoG(Angle), Freq);
        }
        #endregion
    }
    /// <summary>
    /// A time-limited component: its envelope grows linearly by AmpDelta, its frequency rises
    /// linearly by FreqDelta, and it decays by KExp. GetY evaluates it, and IsActive and
    /// IsNeedLoadSamples classify it over a span.
    /// </summary>
    public class Harmonic : AnalogChannel, ISerializable
    {
        /// <summary>
        /// The base parameterless constructor runs first with AnalogChannel defaults. These
        /// assignments then replace them with zero amplitude, frequency 50 and a window from 0 to
        /// 1.
        /// </summary>
        public Harmonic() { Index = 0; IsEnabled = true; Amp = 0; AmpDelta = 0; Freq = 50; FreqDelta = 0; Angle = 0; KExp = 0; TimeStart = 0; TimeStop = 1; }

        public Harmonic(Harmonic val)
            :
            base(val)
        {
            // The base copy constructor handles the inherited fields; only the five
            // Harmonic-specific values are copied here.
            AmpDelta = val.AmpDelta;
            FreqDelta = val.FreqDelta;
            KExp = val.KExp;
            TimeStart = val.TimeStart;
            TimeStop = val.TimeStop;
        }

        public Harmonic(XElement el)
            : this()
        {
            // this() supplies the defaults, so if el is null or not a Data element, a
            // zero-amplitude harmonic over 0–1 remains.
            LoadFromXElement(el);
        }
        /// <summary>
        /// Скорость изменения амплитуды
        /// </summary>
        public double AmpDelta { get; set; } // D(AMP)/D(t)
        /// <summary>
        /// Скорость изменения частоты
        /// </summary>
        public double FreqDelta { get; set; } // D(F)/D(T)
        /// <summary>
        /// Коэффициент экспоненциального затухания
        /// </summary>
        public double KExp { get; set; }
        /// <summary>
        /// Время начала
        /// </summary>
        public double TimeStart { get; set; }
        /// <summary>
        /// Время конца
        /// </summary>
        public double TimeStop { get; set; }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    // A harmonic is written flat into one Data element that holds every field,
                    // including Index and Enabled. The doubles use invariant culture, which
                    // Harmonic.LoadFromXElement parses back.
                    var el = new XElement("Data",
                            new XAttribute("Index", Index),
                            new XAttribute("Enabled", IsEnabled),
                            new XAttribute("Amp", Amp.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("AmpDelta", AmpDelta.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Freq", Freq.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("FreqDelta", FreqDelta.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Angle", Angle.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("KExp", KExp.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("TimeStart", TimeStart.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("TimeStop", TimeStop.ToString(CultureInfo.InvariantCulture)));

                    return el;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        public XElement GetRetomXElement(double mult)
        {
            try
            {
                // Writes only amplitude, frequency, angle and window, with Amp scaled by
                // Constants.cstSqrt2 and by mult, e.g. Amp 2 with mult 0.5 sends 1 × cstSqrt2.
                // AmpDelta, FreqDelta and KExp are not part of this element.
                var el = new XElement("Data",
                            new XAttribute("Amp", (Amp * Constants.cstSqrt2 * mult).ToString()),
                            new XAttribute("Freq", Freq.ToString()),
                            new XAttribute("Angle", Angle.ToString()),
                             new XAttribute("TimeStart", TimeStart.ToString()),
                           new XAttribute("TimeStop", TimeStop.ToString()));

                return el;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }
        #region Object override

        ///<summary>
        /// Проверка на равенство двух объектов
        /// </summary>
        public override bool Equals(object obj)
        {
            // 1 every reference type can be null, value types can't
            if (obj == null)
                return false;

            // 2 if they are the same type, or intherited type
            if (!(obj is Harmonic))
                return false;

            // 3 equality on properties
            if (((Harmonic)obj).Index != this.Index)
                return false;

            // base.Equals is not called, so only Index, IsEnabled and the eight signal doubles are
            // compared. Each double must match within 1e-10, far tighter than the 1e-6 used by
            // AnalogChannel.Equals.
            if (((Harmonic)obj).IsEnabled != this.IsEnabled)
                return false;

            if (Math.Abs(((Harmonic)obj).Amp - this.Amp) > 0.0000000001)
                return false;
            if (Math.Abs(((Harmonic)obj).AmpDelta - this.AmpDelta) > 0.0000000001)
                return false;
            if (Math.Abs(((Harmonic)obj).Freq - this.Freq) > 0.0000000001)
                return false;
            if (Math.Abs(((Harmonic)obj).FreqDelta - this.FreqDelta) > 0.0000000001)
                return false;
            if (Math.Abs(((Harmonic)obj).Angle - this.Angle) > 0.0000000001)
                return false;
            if (Math.Abs(((Harmonic)obj).KExp - this.KExp) > 0.0000000001)
                return false;
            if (Math.Abs(((Harmonic)obj).TimeStart - this.TimeStart) > 0.0000000001)
                return false;
            if (Math.Abs(((Harmonic)obj).TimeStop - this.TimeStop) > 0.0000000001)
                return false;
            return true;
        }

        /// <summary>
        /// Получить хэширование вызванное объектом
        /// </summary>
        public override int GetHashCode()
        {
            // As in AnalogChannel, the hash comes from the base only, so none of the Harmonic
            // fields compared above affect it.
            return base.GetHashCode();
        }


        /// <summary>
        /// Оператор равенства
        /// </summary>
        public static bool operator ==(Harmonic val1, Harmonic val2)
        {
            // Same null rules as the AnalogChannel operator, with the final decision left to
            // Equals.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                return true;
            if (ReferenceEquals(val1, val2))
                return true;

            if (ReferenceEquals(val1, null))
                return false;

            return val1.Equals(val2);
        }
        /// <summary>
        /// Оператор неравенства
        /// </summary>
        public static bool operator !=(Harmonic val1, Harmonic val2)
        {
            // Negation of == with the same null handling.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                return false;
            if (ReferenceEquals(val1, null))
                return true;
            return !val1.Equals(val2);
        }
        #endregion
        public bool IsActive(double timeMax)
        {
            // A harmonic is inactive in four cases: it is disabled, it starts after timeMax, its
            // window is shorter than 0.001, or both Amp and AmpDelta are below 0.000001 in
            // magnitude. E.g. TimeStart 0.5 and TimeStop 0.5005 span 0.0005 and are rejected,
            // while Amp 0 with AmpDelta 2 is still active.
            if (IsEnabled == false) return false;
            if (TimeStart > timeMax) return false;
            if ((TimeStop - TimeStart) < 0.001) return false;
            if (Math.Abs(Amp) < 0.000001 && Math.Abs(AmpDelta) < 0.000001) return false;

            return true;
        }

        public bool IsNeedLoadSamples(double timeMax)
        {
            // True when the harmonic is active and one of these holds: it ramps its amplitude,
            // starts after 0, stops before timeMax, or has non-zero amplitude together with a
            // frequency ramp or decay. A steady sine covering the whole span from 0 gives false.
            if (IsActive(timeMax) == false) return false;
            if (Math.Abs(AmpDelta) > 0.000001) return true;
            if (TimeStart > 0.000001) return true;
            if (TimeStop < timeMax) return true;
            if (Math.Abs(Amp) > 0.000001 && (Math.Abs(FreqDelta) > 0.000001 || Math.Abs(KExp) > 0.000001)) return true;
            return false;
        }

        /// <summary>
        /// Same values as the parameterless constructor.
        /// </summary>
        private void SetDefaultValues()
        {
            Index = 0;
            IsEnabled = true;
            Amp = 0;
            AmpDelta = 0;
            Freq = 50;
            FreqDelta = 0;
            Angle = 0;
            KExp = 0;
            TimeStart = 0;
            TimeStop = 1;
        }

        public bool LoadFromXElement(XElement el)
        {
            try
            {
                // Only an element named Data is accepted, matching GetXElement. Missing or
                // unparsable attributes fall back to Enabled true, Freq 50 and 0 for the rest.
                // This includes TimeStop, which then gives a window IsActive rejects.
                if (el == null || el.Name != "Data")
                    return false;

                int nVal;
                bool bVal;
                double dVal;
                XAttribute attr = el.Attribute("Index");
                Index = (attr == null || !int.TryParse(attr.Value, out nVal)) ? 0 : nVal;

                attr = el.Attribute("Enabled");
                // bool.TryParse accepts the true/false text that XAttribute writes for a bool, in
                // any letter case.
                IsEnabled = (attr == null || !bool.TryParse(attr.Value, out bVal)) ? true : bVal;

                attr = el.Attribute("Amp");
                Amp = (attr == null || !double.TryParse(attr.Value, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out dVal)) ? 0 : dVal;

                attr = el.Attribute("AmpDelta");
                AmpDelta = (attr == null || !double.TryParse(attr.Value, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out dVal)) ? 0 : dVal;

                attr = el.Attribute("Freq");
                Freq = (attr == null || !double.TryParse(attr.Value, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out dVal)) ? 50 : dVal;

                attr = el.Attribute("FreqDelta");
                FreqDelta = (attr == null || !double.TryParse(attr.Value, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out dVal)) ? 0 : dVal;

                attr = el.Attribute("Angle");
                Angle = (attr == null || !double.TryParse(attr.Value, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out dVal)) ? 0 : dVal;

                attr = el.Attribute("KExp");
                KExp = (attr == null || !double.TryParse(attr.Value, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out dVal)) ? 0 : dVal;

                attr = el.Attribute("TimeStart");
                TimeStart = (attr == null || !double.TryParse(attr.Value, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out dVal)) ? 0 : dVal;

                attr = el.Attribute("TimeStop");
                TimeStop = (attr == null || !double.TryParse(attr.Value, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out dVal)) ? 0 : dVal;

                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Получить точку выборки
        /// </summary>
        public double GetY(double time)
        {
            try
            {
                // Outside the closed window TimeStart..TimeStop, or when disabled, the value is 0.
                // Time is absolute, so the sine and the decay are not restarted at TimeStart.
                if (IsEnabled == false || time < TimeStart || time > TimeStop) return 0;

                // The envelope is (Amp + AmpDelta·t)·cstSqrt2·e^(−KExp·t). The phase 2π(Freq·t +
                // FreqDelta·t²/2) + Angle makes the instantaneous frequency Freq + FreqDelta·t.
                // E.g. Amp 10, AmpDelta 2, KExp 2 at t 0.5 give 11·cstSqrt2·e^(−1), and Freq 50
                // with FreqDelta 10 runs at 60 at t 1.
                return (Amp * Constants.cstSqrt2 + AmpDelta * Constants.cstSqrt2 * time) * Math.Sin(2 * Math.PI * (Freq + FreqDelta / 2 * time) * time + Angle) * Math.Exp(-KExp * time);
            }
            catch (Exception ex)
            {
                // Errors are logged and treated as a zero sample.
                Logging.LogWriteException(ex);
                return 0;
            }

        }
    }
}

/*
 * Models one bank of a test sequence: a timed step holding analog signal settings, COMTRADE data,
 * conditions for leaving the bank, output contact conditions and a state assessment. The
 * constructors and SetDefaultValuesLocal build the sub-objects, and later calls expect them to be
 * present. LoadFromXElement refills them from a "Bank" element, and GetXElement writes the same
 * attributes and children back. GetRetomXElement builds a separate element for output to the
 * device. GetAnalogSamples and GetBinarySamples return plot points shifted to a start time. The
 * Type and Time setters push their values into AnalogValues, so the order in which AnalogValues
 * and these properties are set matters.
 */
using System;
using Sequencer.Core;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Drawing;
using System.Globalization;
using RetBase.Log;
using QuaneDor.Info;
using Sequencer.Model.RLModel;

namespace Sequencer.Model
{
    /// <summary>
    /// A bank keeps a duration, a type code and an angle-continuity flag, and owns one instance of
    /// each sub-object; the copy constructors build new sub-objects instead of sharing them.
    /// </summary>
    public class Bank : BaseItem, ISerializable
    {
        #region Поля

        /// <summary>
        /// Backing field for Type, kept separate because the setter also pushes changes into
        /// AnalogValues.DataType.
        /// </summary>
        int _type;
        /// <summary>
        /// Backing field for Time, kept separate because the setter also copies each new value into
        /// the RL model time settings.
        /// </summary>
        double _time;
        #endregion Поля

        #region Конструкторы
        /// <summary>
        /// Конструктор по умолчанию (создает объект и заполняет его начальными значениями по умолчанию)
        /// </summary>
        public Bank()
        {
            // Builds every sub-object with bank index 0, so constructors chained to this one must
            // rename the bank afterwards.
            SetDefaultValuesLocal(0);
        }
        /// <summary>
        /// Конструктор создает объект банка и инициализирует его начальными значениями (все сигналы 50Гц)
        ///      (Является наименее общим конструктором, поскольку использует непроинициализированные значения)
        /// </summary>
        /// <param name="index">Индекс (номер) банка</param>
        public Bank(int index)
            : this()
        {
            // Renames the default bank built by this(): for index 2 the name and title become
            // "Банк3" and the time switch condition points at next bank 3.
            Index = index;
            Name = BankName(Index);
            Title = BankTitle(Index);
            SwitchConditions.TimeSwitchCondition.NextBankIndex = index + 1;
        }
        /// <summary>
        /// Конструктор создает объект банка с параметрами по умолчанию
        /// </summary>
        /// <param name="index">Индекс (номер) банка</param>
        /// <param name="retom">Инфо блока РЕТОМ</param>
        /// <param name="isSetNullValues">Флаг (true - создать банк с нулевыми значениями; false - значениями по умолчанию)</param>
        public Bank(int index, Info retom, bool isSetNullValues = true)
        {
            // This constructor does not chain to this(), so it must create every sub-object itself
            // from the given Retom info.
            Retom = retom;
            Index = index;
            Name = BankName(Index);
            Title = BankTitle(Index);
            IsEnabled = true;

            // Type and Time are set while AnalogValues is still null, so their setters push
            // nothing into it; the explicit TSC copy below makes up for that for Time.
            Type = 0;
            Time = 1;

            ContinueAngle = true;

            ComtradeValues = new ComtradeValues(retom);
            // isSetNullValues, true by default, is passed through to AnalogValues and selects zero
            // values instead of default ones.
            AnalogValues = new AnalogValues(retom, isSetNullValues);
            // Each level of the RL model settings chain may be null, so every link is checked
            // before the duration is copied into TSC.
            if (AnalogValues.RLModValues != null 
               && AnalogValues.RLModValues.Settings != null
               && AnalogValues.RLModValues.Settings.TSets != null)
            {
                AnalogValues.RLModValues.Settings.TSets.TSC = Time;
            }
            // The switch conditions are created with index + 1, the position of the following
            // bank.
            SwitchConditions = new SwitchConditions(retom, index + 1, false);
            OutContactsConditions = new OutContactConditions();
            // Unlike SetDefaultValuesLocal, this constructor builds the state assessment with the
            // Retom info.
            StateAssessment = new StateAssessment(retom);
        }

        /// <summary>
        /// Конструктор вида Default банка
        /// </summary>
        /// <param name="index">Индекс (номер) банка</param>
        /// <param name="time">Длительность банка</param>
        public Bank(int index, double time = 1.0)
            : this()
        {
            // Uses the same renaming as Bank(int), but the switch conditions keep what the default
            // constructor gave them, and only the duration is taken from time.
            Index = index;
            Name = BankName(Index);
            Title = BankTitle(Index);
            Time = time; 
        }
        /// <summary>
        /// Конструктор копирования объекта Bank
        /// </summary>
        /// <param name="val">Объект, который копируется</param>
        public Bank(Bank val)
        {
            // Scalar settings are assigned directly and Retom is shared by reference, while each
            // sub-object is passed to its own copy constructor so that a new instance is created.
            Retom = val.Retom;
            IsEnabled = val.IsEnabled;
            Index = val.Index;
            Name = val.Name;
            Title = val.Title;
            Type = val.Type;
            Time = val.Time;
            ContinueAngle = val.ContinueAngle;

            ComtradeValues = new ComtradeValues(val.ComtradeValues);
            AnalogValues = new AnalogValues(val.AnalogValues);
            SwitchConditions = new SwitchConditions(val.SwitchConditions);
            OutContactsConditions = new OutContactConditions(val.OutContactsConditions);
            StateAssessment = new StateAssessment(val.StateAssessment);
        }

        /// <summary>
        /// Copies bank and moves the copy to position index. The name, title and both next-bank
        /// indices are recomputed, so a copy placed at index 4 becomes "Банк5" with next-bank index
        /// 5.
        /// </summary>
        public Bank(Bank bank, int index)
            : this(bank)
        {
            Index = index;
            Name = BankName(Index);
            Title = BankTitle(Index);
            SwitchConditions.TimeSwitchCondition.NextBankIndex = index + 1;
            SwitchConditions.UserSwitchCondition.NextBankIndex = index + 1;
        }
        #endregion Конструкторы

        #region Свойства
        /// <summary>
        /// Инфо Блока РЕТОМ
        /// </summary>
        public Info Retom { get; set; }

        /// <summary>
        /// Тип банка (0 - Independend; 1 - Fault; 2 - Ramping; 3 - Harmonics; 4 - COMTRADE)
        /// </summary>
        public int Type
        {
            get { return _type; }
            set
            {
                // A new type is pushed only when it changes and only once AnalogValues exists.
                // That is why LoadFromXElementLocal and GetAnalogSamples set DataType themselves.
                if(_type != value && AnalogValues != null)
                    AnalogValues.DataType = value;
                _type = value;
            }
        }
        /// <summary>
        /// Длительность банка (сек)
        /// </summary>
        public double Time
        {
            get { return _time; }
            set
            {
                // The value is always stored, but it is copied into the RL model TSC only when
                // every link of the settings chain exists.
                _time = value;
                if (AnalogValues != null 
                    && AnalogValues.RLModValues != null
                    && AnalogValues.RLModValues.Settings != null
                    && AnalogValues.RLModValues.Settings.TSets != null)
                {
                    AnalogValues.RLModValues.Settings.TSets.TSC = _time;
                }
            }
        }
        /// <summary>
        /// Длительность банка (сек)
        /// </summary>
        public double TimeForRetom
        {
            // When a user switch condition is enabled, the stored duration is not used. The result
            // is 60 if the common frequency differs from 50 by more than 1e-6, and
            // Constants.cstMaxBankTime otherwise. For example, a bank at 60 Hz returns 60 whatever
            // Time holds; without a user condition _time is returned.
            get
            {
                if (SwitchConditions != null 
                    && SwitchConditions.IsEnabledUserCondition)
                {
                    if (Math.Abs(this.FreqForAllSignals - 50.0f) > 1.0E-6)
                        return 60;
                    return Constants.cstMaxBankTime;
                }
                return _time;
            }
        }
        /// <summary>
        /// Частота всех сигналов в банке (для Тип банака = 0 - Independend)
        /// </summary>
        private double FreqForAllSignals
        {
            get
            {
                // Without analog values the frequency falls back to 1, and a negative result from
                // AnalogValues for the current Time is replaced by 0.015, so this property never
                // returns a negative value.
                if (AnalogValues == null)
                    return 1;
                double freq = AnalogValues.FreqForAllSignals(Time);
                return freq < 0 ? 0.015 : freq;
            }
        }

        /// <summary>
        /// Продолжить (непрерывный угол)
        /// </summary>
        public bool ContinueAngle { get; set; }

        /// <summary>
        /// Значения Comtrade
        /// </summary>
        public ComtradeValues ComtradeValues { get; set; }
        /// <summary>
        /// Аналоговые значения
        /// </summary>
        public AnalogValues AnalogValues { get; set; }
        /// <summary>
        /// Настройки условий выхода из банка
        /// </summary>
        public SwitchConditions SwitchConditions { get; set; }

        /// <summary>
        /// Настройки условий срабатывания выходных контактов
        /// </summary>
        public OutContactConditions OutContactsConditions { get; set; }
        /// <summary>
        /// Оценка состояния
        /// </summary>
        public StateAssessment StateAssessment { get; set; }

        #endregion Свойства

        #region Операторы и методы классов
        /// <summary>
        /// Compares the scalar settings field by field, with Time matched within 1e-10, then
        /// compares the sub-objects with !=, whose meaning is whatever those types define. Retom
        /// and StateAssessment take no part, so banks that differ only there compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is Bank))
                return false;

            if (((Bank)obj).IsEnabled != IsEnabled)
                return false;
            if (((Bank)obj).Index != Index)
                return false;
            if (((Bank)obj).Name != Name)
                return false;
            if (((Bank)obj).Title != Title)
                return false;
            if (((Bank)obj).Type != Type)
                return false;
            if (Math.Abs(((Bank)obj).Time - Time) > 1.0E-10)
                return false;
            if (((Bank)obj).ContinueAngle != ContinueAngle)
                return false;

            if (((Bank)obj).ComtradeValues != ComtradeValues)
                return false;
            if (((Bank)obj).AnalogValues != AnalogValues)
                return false;
            if (((Bank)obj).SwitchConditions != SwitchConditions)
                return false;
            if (((Bank)obj).OutContactsConditions != OutContactsConditions)
                return false;
            return true;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public static bool operator ==(Bank val1, Bank val2)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2))
                return true;

            // If one is null, but not both, return false.
            if (ReferenceEquals(val1, null))
                return false;

            // val1 is non-null here, and a null val2 makes Equals return false.
            return val1.Equals(val2);
        }
        public static bool operator !=(Bank val1, Bank val2)
        {
            // If both are null, return false.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                return false;

            // If one is null, but not both, return true.
            if (ReferenceEquals(val1, null))
                return true;
            // Mirrors ==: a null val2 against a non-null val1 makes Equals false, so this returns
            // true.
            return !val1.Equals(val2);
        }
        /// <summary>
        /// Index is zero-based while the displayed number is one-based, so index 0 gives "Банк1".
        /// </summary>
        protected string BankName(int index)
        {
            return "Банк" + (index + 1);
        }
        /// <summary>
        /// The title is derived the same way as the name, so index 3 gives "Банк4" for both.
        /// </summary>
        protected string BankTitle(int index)
        {
            return "Банк" + (index + 1);
        }
        /// <summary>
        /// Resets every setting to its default for position index and replaces all sub-objects
        /// instead of clearing them, passing Index + 1 to SwitchConditions.
        /// </summary>
        public void SetDefaultValuesLocal(int index)
        {
            IsEnabled = true;
            Index = index;
            Name = BankName(Index);
            Title = BankTitle(Index);

            Type = 0;
            Time = 1;

            ContinueAngle = true;

            // Must run before the sub-objects below, each of which except StateAssessment is built
            // from this Retom info.
            Retom = Info.GetInfo();

            ComtradeValues = new ComtradeValues(Retom);
            AnalogValues = new AnalogValues(Retom, true);
            SwitchConditions = new SwitchConditions(Retom, Index + 1, false);
            OutContactsConditions = new OutContactConditions();
            // Built without Retom info, unlike in the constructor that takes Retom.
            StateAssessment = new StateAssessment();
        }

        /// <summary>
        /// Virtual reset, used on the load error path, that always returns the bank to index 0.
        /// </summary>
        public virtual void SetDefaultValues()
        {
            SetDefaultValuesLocal(0);
        }
        /// <summary>
        /// Returns false and resets to defaults when the element is missing, is not named "Bank",
        /// or loading throws. Otherwise it loads the base fields, three attributes and five child
        /// elements into the existing sub-objects, which must already exist.
        /// </summary>
        public bool LoadFromXElementLocal(XElement el, Info retom)
        {
            try
            {
                if(el == null || el.Name != "Bank")
                {
                    SetDefaultValuesLocal(0);
                    return false;
                }
                // Базовый класс
                base.LoadFromXElement(el);

                Retom = retom;

                attr = el.Attribute("Type");
                // Missing or unparsable attributes fall back to Type 0, Time 1 and ContinueAngle
                // true. Time is parsed with the invariant culture so it matches what GetXElement
                // writes.
                Type = (attr != null && int.TryParse(attr.Value, out nVal)) ? nVal : 0;
                attr = el.Attribute("Time");
                Time = (attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal)) ? dVal : 1;
                attr = el.Attribute("ContinueAngle");
                ContinueAngle = (attr != null && bool.TryParse(attr.Value, out boVal)) ? boVal : true;


                // Each sub-object loads from its own child element and receives the same Retom
                // info; el.Element returns null for an absent child, and each loader receives that
                // null.
                ComtradeValues.LoadFromXElement(el.Element("Comtrade"), retom);
                // Аналоговые значения
                AnalogValues.LoadFromXElement(el.Element("Analog"), retom);
                // Set explicitly after the analog load because the Type setter only pushes a
                // changed value, and the loaded analog data must still match Type.
                AnalogValues.DataType = Type;

                // Условия выхода из банка
                SwitchConditions.LoadFromXElement(el.Element("BankSwitchConditions"), retom);

                // Условия срабатывания выходных контактов
                OutContactsConditions.LoadFromXElement(el.Element("OutContactsConditions"), retom);

                // Оценка состояния
                StateAssessment.LoadFromXElement(el.Element("StateAssessment"), retom);          

                return true;
            }
            catch (Exception ex)
            {
                // After logging, the bank is reset through the virtual SetDefaultValues, so a
                // subclass override decides the fallback state.
                Logging.LogWriteException(ex);
                SetDefaultValues();
                return false;
            }
        }


        // Загружает параметры объекта Bank из XML документа
        public bool LoadFromXElement(XElement el, Info retom)
        {
            // Public entry point that forwards to the local loader.
            return LoadFromXElementLocal(el, retom);
        }



       /// <summary>
       /// Возвращает значения объекта в виде XML документа
       /// </summary>
        public XElement GetXElement
        {
            // Writes Type, Time and ContinueAngle as attributes, then each non-null sub-object's
            // element in a fixed order. Time uses the invariant culture so LoadFromXElementLocal
            // reads it back the same way, and any exception is logged and yields null.
            get
            {
                try
                {
                    XElement element;
                    var document = GetBaseXElement("Bank");
                    // No element is produced when the base part cannot be built.
                    if (document == null) return null;

                    document.Add(new XAttribute("Type", Type));
                    document.Add(new XAttribute("Time", Time.ToString(CultureInfo.InvariantCulture)));
                    document.Add(new XAttribute("ContinueAngle", ContinueAngle));
                    // Comtrade значения
                    if (ComtradeValues != null)
                        if ((element = ComtradeValues.GetXElement) != null)
                            document.Add(element);
                    // Аналоговые значения
                    if (AnalogValues != null)
                        if ((element = AnalogValues.GetXElement) != null)
                            document.Add(element); 
                    // Настройки условий выхода из банка
                    if (SwitchConditions != null)
                        if ((element = SwitchConditions.GetXElement) != null)
                            document.Add(element);         
                    // Настройки условий срабатывания выходных контактов
                    if (OutContactsConditions != null)
                        if ((element = OutContactsConditions.GetXElement) != null)
                            document.Add(element);
                    // Оценка состояния
                    if (StateAssessment != null)
                        if ((element = StateAssessment.GetXElement) != null)
                            document.Add(element);

                    return document;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);  
                    return null;
                }
            }
        }

        // Возвращает XML документ для Ретома
        public XElement GetRetomXElement(Retom retom, int bkIndex, bool isAdvancedMode = false)
        {
            // Adjusts a copy of the output contacts for COMTRADE banks and decides the
            // angle-continuity flag. It then adds the Time, frequency and flag attributes,
            // followed by the analog, switch and contact elements. The caller's bkIndex, not this
            // bank's Index, goes to the switch conditions, and a null retom or base element, or
            // any exception, gives null.
            try
            {
                XElement element;
                var document = GetBaseXElementForRetom("Bank");

                if (document == null || retom == null) return null;


                // This changes the bank itself. The COMTRADE analog channels are handed to
                // AnalogValues, and the converted binary signals are appended to a copy of
                // OutContactsConditions sent to the device, passing the condition count and Time.
                var outContacts = OutContactsConditions != null ? new OutContactConditions(OutContactsConditions) : null;
                // Type 4 is the COMTRADE bank type, matching emBankType.Comtrade.
                if (Type == 4 && ComtradeValues != null) //comtrade
                {
                    if (ComtradeValues.AnalogValues.IsExistActiveChannel)
                        AnalogValues.ComtradeValues = ComtradeValues.AnalogValues;
                    if (ComtradeValues.BinaryValues.IsExistActiveChannel)
                    {
                        //добавляем получившиеся сигналы во временные контакты
                        var tempContact = ComtradeValues.BinaryValues.GetOutContactCondition(outContacts.Conditions.Count, Time);
                        if(tempContact != null)
                            outContacts.Conditions.Add(tempContact);
                    }
                }



                // Outside advanced mode ContinueAngle is ignored and continuity is on. COMTRADE,
                // harmonic (Type 3) and RL model (Type 10) banks switch it off, so in advanced
                // mode a harmonic bank with HarmonicValues sends false even with ContinueAngle
                // true.
                bool isAngleContinue = (isAdvancedMode ? ContinueAngle : true); //true - плавное изменение фаз; false - резкое
                if (Type == 4 && ComtradeValues != null
                    || (Type == 3 && AnalogValues.HarmonicValues != null)
                    || (Type == 10 && AnalogValues.RLModValues != null)
                    )
                    isAngleContinue = false;

                // This attribute uses TimeForRetom, which may replace the stored duration when a
                // user switch condition is enabled, while the analog element below still receives
                // Time.
                document.Add(new XAttribute("Time", TimeForRetom.ToString()));
                document.Add(new XAttribute("FreqForAllSignals", FreqForAllSignals.ToString()));
                // Lower-cased so the attribute reads "true" or "false" rather than "True" or
                // "False".
                document.Add(new XAttribute("ContinueAngle", isAngleContinue.ToString().ToLower()));

                // Аналоговые значения
                if (AnalogValues != null)
                    if ((element = AnalogValues.GetRetomXElement(retom, Time)) != null)
                        document.Add(element);

                // Настройки условий выхода из банка
                if (SwitchConditions != null)
                    if ((element = SwitchConditions.GetRetomXElement(retom, bkIndex, isAdvancedMode, true)) != null)    
                        document.Add(element);

                
                // Настройки условий срабатывания выходных контактов
                if (outContacts != null)
                    if ((element = outContacts.GetRetomXElement(retom)) != null)
                        document.Add(element);

                return document;                
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);  
                return null;
            }
        }
        /// <summary>
        ///  Устанавливает аналоговые значения в банке по умолчанию
        /// </summary>
        public void SetDefaultAnalogValues()
        {
            // Delegates to AnalogValues, which must not be null.
            AnalogValues.SetDefaultValues();
        }
        /// <summary>
        /// Removes the contact conditions held by SwitchConditions and every output contact
        /// condition; both sub-objects must exist.
        /// </summary>
        public void DeleteContacsConditions()
        {
            SwitchConditions.DeleteContactConditions();
            OutContactsConditions.Conditions.Clear();
        }
        #endregion

        /// <summary>
        /// Точки для графиков аналоговых сигналов
        /// </summary>
        /// <returns></returns>
        public List<List<PointF>> GetAnalogSamples(double tStart = 0, double sampleRate = -1)
        {
            // Chooses the sample source by Type, then shifts every curve right by tStart when
            // tStart exceeds 1e-7. Any exception is logged and gives null.
            try
            {
                // Refreshed before sampling because the Type setter may not have pushed the value,
                // for example when AnalogValues was replaced after Type was set.
                AnalogValues.DataType = this.Type;
                //получаем аналоговые значения
                var sampleValues = Type == 4 ? ComtradeValues.AnalogValues.GetSamples(Time, sampleRate) : AnalogValues.GetSamples(Time, ContinueAngle ? tStart : 0, sampleRate);

                if (sampleValues == null) return null;
                // COMTRADE samples ignore tStart, and other banks pass it to the generator only
                // when ContinueAngle is on; the X values are then moved here, so with tStart 2.0 a
                // point at X 0.5 ends at 2.5.
                if (tStart > 1.0E-7)
                {
                    // Converted to float because PointF stores float coordinates.
                    float fStartTime = (float)tStart;
                    for (int i = 0; i < sampleValues.Count; i++)
                        sampleValues[i] = sampleValues[i].ConvertAll<PointF>(pt => new PointF(pt.X + fStartTime, pt.Y));
                }
                return sampleValues;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
            return null;
        }

        /// <summary>
        /// Точки для графиков бинарных сигналов
        /// </summary>
        /// <returns></returns>
        public List<List<PointF>> GetBinarySamples(double tStart = 0)
        {
            // Uses the COMTRADE binary channels for Type 4 and the output contact conditions
            // otherwise. Exceptions are logged and give null.
            try
            {
                //получаем бинарные значения
                var sampleValues = Type == 4 ? ComtradeValues.BinaryValues.GetSamples(Time) : OutContactsConditions.GetSamples(Time, tStart);
                if (sampleValues == null) return null;
                // Here the shift applies to COMTRADE banks, otherwise only when ContinueAngle is off.
                // The contact path already receives tStart directly.
                if ((Type == 4 || !ContinueAngle) && tStart > 1.0E-7)
                {
                    // With tStart 1.5, a contact edge at X 0.2 is moved to 1.7.
                    float fStartTime = (float) tStart;
                    for (int i = 0; i < sampleValues.Count; i++)
                        sampleValues[i] = sampleValues[i].ConvertAll<PointF>(pt => new PointF(pt.X + fStartTime, pt.Y));
                }
                return sampleValues;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
            return null;
        }

        /// <summary>
        /// Reads the first two independent channels, so AnalogValues must hold at least two of
        /// them. Time is shown with three decimals and channel values with two, and a line break
        /// precedes the first channel.
        /// </summary>
        public override string ToString()
        {
            var channels = AnalogValues.IndependendValues.Channels;
            var str = String.Format(
                    "Indx={0},Enabled={1},Type={2},Time={3:0.000}\n,Amp={4:0.00}, Angle={5:0.00}, Freq={6:0.00};Amp={7:0.00}, Angle={8:0.00}, Freq={9:0.00}", 
                    Index, IsEnabled, Type, Time, channels[0].Amp, channels[0].Angle, channels[0].Freq, channels[1].Amp, channels[1].Angle, channels[1].Freq);
            return str;
        }
    }
}

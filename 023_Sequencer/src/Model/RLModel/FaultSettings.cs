/*
 * Holds the fault-scenario parameters (type and phase codes, the two distance percentages, closing
 * angle, arc resistance, transition impedance) together with nested SWSettings and AMovSettings
 * objects. Instances start from defaults, can be deep-copied, are compared field by field with a
 * 1e-10 tolerance on doubles, and round-trip through a "FaultSettings" XML element. Serialization
 * writes doubles in invariant culture so that LoadFromXElement, which parses with the same
 * culture, reads back the same values. Loading falls back to per-field defaults for missing or
 * unparsable attributes and to full defaults when the element is wrong or an exception occurs.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Xml.Linq;
using System.Globalization;

namespace Sequencer.Model.RLModel
{
    /// <summary>
    /// Хранилище настроек параметров КЗ PAKE 2.1
    /// </summary>
    public class FaultSettings
    {
        /// <summary>
        /// Конструктор без параметров
        /// </summary>
        public FaultSettings()
        {
            // Fills every field, including fresh SW and AMov instances, so the nested objects are
            // never null after construction.
            SetDefaultValues();
        }

        /// <summary>
        /// Конструктор-копия
        /// </summary>
        /// <param name="val">Объект для копирования</param>
        public FaultSettings(FaultSettings val)
        {
            // val must be non-null, as must val.SW and val.AMov. The nested settings are rebuilt
            // through their own copy constructors, so later edits to the copy do not reach the
            // source.
            Fault = val.Fault;
            FaultType = val.FaultType;
            FaultPhase = val.FaultPhase;
            L1 = val.L1;
            L2 = val.L2;
            Wclos = val.Wclos;
            IsEnabledRArc = val.IsEnabledRArc;
            RArc = val.RArc;
            SW = new SWSettings(val.SW);
            AMov = new AMovSettings(val.AMov);
            Zp = new Complex(val.Zp.Real, val.Zp.Imaginary);
        }

        /// <summary>
        /// Вид КЗ (0 - 9)
        /// </summary> 
        public byte Fault { get; set; }       

        /// <summary>
        /// Вид КЗ (0 - 9)
        /// </summary> 
        public byte FaultType { get; set; }       

        /// <summary>
        /// Фаза КЗ 
        /// </summary> 
        public byte FaultPhase { get; set; }

        /// <summary>
        /// Длина (от обладателя) до точки КЗ, %
        /// </summary> 
        public double L1 { get; set; }

        /// <summary>
        /// Длина (от источника) до точки КЗ, %
        /// </summary> 
        public double L2 { get; set; }

        /// <summary>
        /// Момент замыкания КЗ
        /// </summary>
        public double Wclos { get; set; }

        /// <summary>
        /// Признак учета сопротивления дуги
        /// </summary>
        public bool IsEnabledRArc { get; set; }

        /// <summary>
        /// Сопротивление дуги
        /// </summary>
        public double RArc { get; set; }

        /// <summary>
        /// Класс алгоритма противотока мощности
        /// </summary>
        public SWSettings SW { get; set; }

        /// <summary>
        /// Класс дополнительных настроек
        /// </summary>
        public AMovSettings AMov { get; set; }

        /// <summary>
        /// Полное сопротивление переходного сопротивления
        /// </summary>
        public Complex Zp { get; set; }


        /// <summary>
        /// Проверка идентичности параметров
        /// </summary>
        /// <param name="obj">Объект для проверки</param>
        /// <returns>Результат проверки (1 - параметры идентичны)</returns>
        public override bool Equals(object obj)
        {
            // Byte and bool fields must match exactly. Doubles may differ by at most 1e-10: for
            // example, L1 values of 50.0 and 50.00000000001 compare equal. FaultType takes no part
            // in the comparison.
            if (obj == null) return false;
            if (!(obj is FaultSettings)) return false;
            if (((FaultSettings)obj).Fault != Fault) return false;
            if (((FaultSettings)obj).FaultPhase != FaultPhase) return false;
            if (Math.Abs(((FaultSettings)obj).L1 - L1) > Math.Abs(1e-10)) return false;
            if (Math.Abs(((FaultSettings)obj).L2 - L2) > Math.Abs(1e-10)) return false;
            if (Math.Abs(((FaultSettings)obj).Wclos - Wclos) > Math.Abs(1e-10)) return false;
            if (((FaultSettings)obj).IsEnabledRArc != IsEnabledRArc) return false;
            if (Math.Abs(((FaultSettings)obj).RArc - RArc) > Math.Abs(1e-10)) return false;
            // Goes through SWSettings' overloaded !=, so the nested settings are compared by value
            // with their own tolerance rather than by reference.
            if (((FaultSettings)obj).SW != SW) return false;
            if (((FaultSettings)obj).AMov != AMov) return false;
            // Compares the modulus of the complex difference. Zp values of (3, 4) and (3,
            // 4.00000000005) differ by a magnitude of 5e-11, which is below 1e-10, so they count
            // as equal.
            if (((((FaultSettings)obj).Zp - Zp)).Magnitude >= Math.Abs(1e-10)) return false;          
            return true; //параметры идентичны
        }

        /// <summary>
        /// Переопределение, необходимое для записи в коллекцию
        /// </summary>
        /// <returns>Возвращаемый результат</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Переопределение оператора ==
        /// </summary>
        /// <param name="val1">Объект для сравнения 1</param>
        /// <param name="val2">Объект для сравнения 2</param>
        /// <returns>Результат проверки (1 - параметры идентичны)</returns>
        public static bool operator ==(FaultSettings val1, FaultSettings val2)
        {
            // Two nulls or the same reference are equal. A null left side against a non-null right
            // side is unequal. A null right side reaches Equals, which returns false for null.
            if ((object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null)) || object.ReferenceEquals(val1, val2)) return true; //ссылаются на один объект
            if (object.ReferenceEquals(val1, null)) return false; //первый объект пустой
            return val1.Equals(val2);
        }

        /// <summary>
        /// Переопределение оператора !=
        /// </summary>
        /// <param name="val1">Объект для сравнения 1</param>
        /// <param name="val2">Объект для сравнения 2</param>
        /// <returns>Результат проверки (1 - параметры НЕ идентичны)</returns>
        public static bool operator !=(FaultSettings val1, FaultSettings val2)
        {
            // Mirrors ==. The last branch negates Equals, so a non-null left side with a null
            // right side yields true.
            if (object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null)) return false; //объекты пустые
            if (object.ReferenceEquals(val1, null)) return true; //первый объект пустой
            return !val1.Equals(val2);
        }

        /// <summary>
        /// Установка значений по умолчанию
        /// </summary>
        private void SetDefaultValues()
        {
            Fault = 0;   
            FaultPhase = 0;                       
            L1 = 50.0;
            L2 = 50.0;
            // Stored in radians: 30/180·π ≈ 0.5236.
            Wclos = 30d / 180d * Math.PI; //30 градусов             
            IsEnabledRArc = false;
            RArc = 10.0;            
            SW = new SWSettings();
            AMov = new AMovSettings();
            // A modulus of 10 at 70° gives R = 10·cos70° ≈ 3.42 and X = 10·sin70° ≈ 9.40 Ω.
            Zp = Complex.FromPolarCoordinates(10.0, 70.0 / 180 * Math.PI); //[Ом]          
        }

        /// <summary>
        /// Получение XElement
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // SW and AMov contribute their own child elements. A null returned by either
                    // is skipped by the XElement constructor, so the remaining content is still
                    // written.
                    XElement xFS = new XElement("FaultSettings",
                            new XAttribute("Fault", Fault.ToString()),
                            new XAttribute("FaultType", FaultType.ToString()),
                            new XAttribute("FaultPhase", FaultPhase.ToString()),
                            new XAttribute("L1", L1.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("L2", L2.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Wclos", Wclos.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("EnabledRArc", IsEnabledRArc),
                            new XAttribute("RArc", RArc.ToString(CultureInfo.InvariantCulture)),
                            SW.GetXElement,
                            AMov.GetXElement,
                            new XElement("Zp",
                                new XAttribute("R", Zp.Real.ToString(CultureInfo.InvariantCulture)),
                                new XAttribute("X", Zp.Imaginary.ToString(CultureInfo.InvariantCulture))
                            )
                        );
                    return xFS;
                }
                catch (Exception ex)
                {
                    // The exception is logged rather than rethrown, so callers must handle a null
                    // result.
                    RetBase.Log.Logging.LogWriteException(ex);                   
                    return null;
                }
            }
        }

        /// <summary>
        /// Загрузка с XElement
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {            
            try
            {
                // Any other element name, or a null element, resets the whole object to its
                // defaults and reports failure.
                if (el == null || el.Name != "FaultSettings")
                {
                    SetDefaultValues();
                    return false;
                }
                XAttribute _attr;
                byte b_tmp;
                double d_tmp, d_R, d_X;

                _attr = el.Attribute("Fault");
                // An absent or non-byte value falls back to 0; for example, "300" fails
                // byte.TryParse and gives 0.
                Fault = ((_attr != null) && (byte.TryParse(_attr.Value, out b_tmp))) ? b_tmp : (byte)0;

                _attr = el.Attribute("FaultType");
                FaultType = ((_attr != null) && (byte.TryParse(_attr.Value, out b_tmp))) ? b_tmp : (byte)0;

                _attr = el.Attribute("FaultPhase");
                FaultPhase = ((_attr != null) && (byte.TryParse(_attr.Value, out b_tmp))) ? b_tmp : (byte)0;

                _attr = el.Attribute("L1");
                // NumberStyles.Any with the invariant culture accepts the "." decimal form written
                // by GetXElement. A missing or bad value falls back to 50.
                L1 = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 50.0;

                _attr = el.Attribute("L2");
                L2 = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 50.0;

                _attr = el.Attribute("Wclos");
                Wclos = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 30d /180d * Math.PI; //30 градусов

                _attr = el.Attribute("EnabledRArc");
                bool b_tmp_;
                // bool.TryParse ignores case, so the "true"/"false" written by XAttribute reads
                // back correctly. Anything else gives false.
                IsEnabledRArc = ((_attr != null) && (bool.TryParse(_attr.Value.ToString(), out b_tmp_))) ? b_tmp_ : false;

                _attr = el.Attribute("RArc");
                RArc = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 10.0;

                // A missing child element makes the nested object reset to its own defaults. Their
                // return values are ignored, so this method can still return true.
                SW.LoadFromXElement(el.Element("SWSettings"));
                AMov.LoadFromXElement(el.Element("AMovSettings"));              
                // The parameter is reused to point at the Zp child, so every read from the parent
                // element must come before this line.
                el = el.Element("Zp");
                if (el == null) 
                {
                    // Without a Zp element the default polar value is used, the same as in
                    // SetDefaultValues.
                    Zp = Complex.FromPolarCoordinates(10.0, 70.0 / 180 * Math.PI); //[Ом]
                }
                else
                {
                    _attr = el.Attribute("R");
                    // When the Zp element exists, each missing or unparsable component becomes 0
                    // rather than the default. An empty <Zp/> therefore gives Zp = 0.
                    d_R = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 0.0;
                    _attr = el.Attribute("X");
                    d_X = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 0.0;
                    Zp = new Complex(d_R, d_X);                    
                }
                // Reached once the root element matched. Field-level fallbacks and failed nested
                // loads do not change this result.
                return true;
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
                // Any field already read is overwritten, so an exception leaves the whole object
                // in its default state rather than half-loaded.
                SetDefaultValues();                
                return false;
            }            
        }      
    }
}

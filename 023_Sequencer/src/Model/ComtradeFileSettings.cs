using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using ComtradeLib;

namespace Sequencer.Model
{
    /// <summary>
    /// Настроечные параметры файла - используется в разделе данных
    /// </summary>
    public class ComtradeFileSettings
    {
        /// <summary>
        /// Конструктор по умолчанию - проверка
        /// </summary>
        public ComtradeFileSettings()
        {
            FileName = string.Empty;
            // An empty settings object has no library, zero times and is not loaded.
            TimeStart = TimeStop = TimeProcess = 0;
            CmtLib = null;
            IsFileLoad = false;
        }

        /// <summary>
        /// Конструктор - копирования
        /// </summary>
        /// <param name="val"></param>
        public ComtradeFileSettings(ComtradeFileSettings val)
        {
            FileName = val.FileName;
            // The copy loads its own library from FileName rather than sharing the source's
            // CmtLib. The load resets the times, so they are copied after it, while TimeProcess
            // and IsFileLoad keep what this load produced.
            LoadComtradeFile(FileName);
            TimeStart = val.TimeStart;
            TimeStop = val.TimeStop;
        }

        /// <summary>
        /// Имя и путь файла
        /// </summary>
        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// Стартовая дата записи в файле
        /// </summary>
        public double TimeStart
        {
            get;
            set;
        }

        /// <summary>
        /// Конечная дата записи в файле
        /// </summary>
        public double TimeStop
        {
            get;
            set;
        }

        /// <summary>
        /// Продолжительность записи
        /// </summary>
        public double TimeProcess
        {
            get;
            set;
        }

        /// <summary>
        /// состояние файла (не пустой)
        /// </summary>
        public bool IsFileLoad
        {
            get;
            set;
        }

        /// <summary>
        /// объект данных формата COMTRADE: 
        /// + каналы с аналоговыми значениями
        /// + каналы с битовыми значениями
        /// </summary>
        public Comtrade CmtLib
        {
            get;
            set;
        }

        /// <summary>
        /// Конструктор - запись в Xml-поток
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    return new XElement("File",
                                        new XAttribute("FileName", FileName),
                                        new XAttribute("TimeStart", TimeStart.ToString(CultureInfo.InvariantCulture)),
                                        new XAttribute("TimeStop", TimeStop.ToString(CultureInfo.InvariantCulture)));
                }

                catch (Exception ex)
                {
                    RetBase.Log.Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// проверка записи
        /// </summary>
        /// <param name="recordIndex">индекс записи</param>
        /// <param name="isAnalog">состояние - аналоговая запись</param>
        /// <returns>результат проверки</returns>
        public bool IsExistRecord(int recordIndex, bool isAnalog = true)
        {
            // False when no data is loaded or the index is negative. With isAnalog false the
            // binary channels are checked instead of the analog ones.
            if (CmtLib == null || !CmtLib.IsDataLoaded || recordIndex < 0)
            {
                return false;
            }

            return !isAnalog ? recordIndex < CmtLib.binChannels.Count : recordIndex < CmtLib.analogChannels.Count;
        }

        /// <summary>
        /// открытие файла Comtrade - с данными
        /// + проверка данных
        /// + установка параметров начальная дата и продолжительность процесса
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool LoadComtradeFile(string fileName)
        {
            // An existing library is reused for the next load. A failed load drops it, so the
            // following call starts with a new one.
            if (CmtLib == null)
            {
                CmtLib = new Comtrade();
            }

            FileName = fileName;
            if (CmtLib == null || !CmtLib.Load(fileName))
            {
                // если загрузка прошла неудачно

                CmtLib = null;
                // On failure FileName keeps the name that failed, while the times and the load
                // flag are cleared.
                TimeStart = TimeStop = TimeProcess = 0;
                IsFileLoad = false;
                return false;
            }

            // A successful load sets the window to the whole record: ProcessTime 1.5 gives
            // TimeStart 0 and TimeStop 1.5.
            TimeStart = 0d;
            TimeStop = TimeProcess = CmtLib.ProcessTime;
            IsFileLoad = true;
            return true;
        }

        /// <summary>
        /// Установка дефолтного состояния - без входных параметров
        /// + внутренний конструктор
        /// </summary>
        private void SetDefaultValues()
        {
            FileName = string.Empty;
            CmtLib = null;
            TimeStart = TimeStop = TimeProcess = 0;
            IsFileLoad = false;
        }

        /// <summary>
        /// Базовый метод чтения Xml-потока
        /// </summary>
        /// <param name="el">Xml-элемент</param>
        /// <returns>результат чтения</returns>
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                // A wrong element resets all settings, unlike ComtradeAnalogRecord, which leaves
                // its fields unchanged.
                if (el == null || el.Name != "File")
                {
                    SetDefaultValues();
                    return false;
                }

                double val;
                XAttribute attr = el.Attribute("FileName");
                // An empty or missing FileName skips loading. CmtLib then keeps its previous value
                // and the times are still read.
                FileName = attr != null ? attr.Value : string.Empty;
                // имя с файлом - для проверки создание

                // для пустого имени - не случиться
                if (!string.IsNullOrEmpty(FileName))
                {
                    // A failed load returns before the times are read, so they stay zero.
                    if (!LoadComtradeFile(FileName))
                    {
                        CmtLib = null;
                        return false;
                    }
                }

                // The stored times replace the full-length window set by the load, so they must be
                // read after it. A missing attribute gives 0.
                attr = el.Attribute("TimeStart");
                TimeStart = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out val) ? val : 0d;

                attr = el.Attribute("TimeStop");
                TimeStop = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out val) ? val : 0d;

                return true;
            }

            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
                SetDefaultValues();
                return false;
            }
        }

        /// <summary>
        /// проверка двух объектов - стандартная проверка - fileName, timeStart, timeStop
        /// </summary>
        /// <param name="obj">второй объект</param>
        /// <returns>результат проверки</returns>
        public override bool Equals(object obj)
        {
            // CmtLib and TimeProcess are not compared. Times must match exactly with no tolerance,
            // unlike ComtradeAnalogRecord.
            if (obj == null)
            {
                return false;
            }

            if (!(obj is ComtradeFileSettings))
            {
                return false;
            }

            if (((ComtradeFileSettings)obj).FileName != FileName)
            {
                return false;
            }

            if (((ComtradeFileSettings)obj).TimeStart != TimeStart)
            {
                return false;
            }

            if (((ComtradeFileSettings)obj).TimeStop != TimeStop)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Перегрузка метода - требуемый для корректной операции сравнения 
        /// в теории: прерывает бесконечный цикл реализации интерфейса
        /// </summary>
        /// <returns>хеш код - нестабилен не использовать</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// перегрузка операции сравнения
        /// </summary>
        /// <param name="val1">первый объект</param>
        /// <param name="val2">второй объект</param>
        /// <returns>результат сравнения</returns>
        public static bool operator ==(ComtradeFileSettings val1, ComtradeFileSettings val2)
        {
            // Same null rules as ComtradeAnalogRecord: two nulls are equal, and a null left side
            // against a non-null right is not.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2))
            {
                return true;
            }
            if (ReferenceEquals(val1, null))
            {
                return false;
            }

            return val1.Equals(val2);

        }

        /// <summary>
        /// перегрузка операции сравнения
        /// </summary>
        /// <param name="val1">первый объект</param>
        /// <param name="val2">второй объект</param>
        /// <returns>результат сравнения</returns>
        public static bool operator !=(ComtradeFileSettings val1, ComtradeFileSettings val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
            {
                return false;
            }
            if (ReferenceEquals(val1, null))
            {
                return true;
            }

            return !val1.Equals(val2);
        }
    }
}

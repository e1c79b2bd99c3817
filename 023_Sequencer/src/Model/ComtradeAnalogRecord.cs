using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml.Linq;

namespace Sequencer.Model
{
    /// <summary>
    /// Описание потока данных - из файла COMTRADE
    /// используется в симетрич. составляющей - и Смарт - алгоритмах
    /// </summary>
    public class ComtradeAnalogRecord
    {
        /// <summary>
        /// Конструктор - проверка
        /// </summary>
        public ComtradeAnalogRecord()
        {
            // Files is set before FileIndex because the FileIndex setter looks up ActiveFile in
            // Files. With -1, ActiveFile stays null.
            Files = new List<ComtradeFileSettings>();
            FileIndex = -1;
            RecordIndex = -1;
            KTrans = 1;
            TOffset = 0;
        }

        /// <summary>
        /// Конструктор - копирования
        /// </summary>
        /// <param name="val"></param>
        public ComtradeAnalogRecord(ComtradeAnalogRecord val)
        {
            IsEnabled = val.IsEnabled;
            // The copy shares the same Files list with the source. Files is assigned before
            // FileIndex so ActiveFile resolves to the same file object.
            Files = val.Files;
            FileIndex = val.FileIndex;
            RecordIndex = val.RecordIndex;
            KTrans = val.KTrans;
            TOffset = val.TOffset;
        }

        /// <summary>
        /// вся совокупность массивов данных
        /// + наименование файла + стартовая и конечная дата
        /// </summary>
        public List<ComtradeFileSettings> Files
        {
            get
            {
                return _files;
            }
            set
            {
                _files = value;
                // ActiveFile is resolved again against the new list.
                FileIndex = _fileIndex;
            }
        }

        /// <summary>
        /// активный файл - формирователь данных
        /// </summary>
        public ComtradeFileSettings ActiveFile
        {
            get;
            set;
        }

        /// <summary>
        /// Состояние записи
        /// </summary>
        public bool IsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// индикация активного файла
        /// + запись в файле
        /// + наличие масштабирования транса
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Active only when a file is bound and its loaded data holds this analog channel,
                // the record is enabled, both indices are non-negative and |KTrans| is at least
                // 1e-8. A zero scale counts as switched off.
                if (ActiveFile == null ||
                    !ActiveFile.IsExistRecord(RecordIndex, true))
                {
                    return false;
                }

                if (!IsEnabled ||
                    FileIndex < 0 ||
                    RecordIndex < 0 ||
                    Math.Abs(KTrans) < 1e-8)
                {
                    return false;
                }

                if (RecordIndex >= ActiveFile.CmtLib.analogChannels.Count)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Индекс - файла с которым работаем
        /// </summary>
        public int FileIndex
        {
            get
            {
                return _fileIndex;
            }
            set
            {
                _fileIndex = value;
                // ActiveFile is resolved here, also when Files is replaced; filling the same list
                // later does not rebind it until FileIndex is set again. An out-of-range index is
                // kept but gives a null ActiveFile: FileIndex 3 with two files leaves IsActive false.
                ActiveFile = Files != null && _fileIndex > -1 && _fileIndex < Files.Count ? Files[_fileIndex] : null;
            }
        }
        // установка индекса - устанавливает активный файл

        /// <summary>
        /// Позиция записи в файле
        /// </summary>
        public int RecordIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Коэффициент трансформации - масштабирование данных
        /// </summary>
        public double KTrans
        {
            get;
            set;
        }

        /// <summary>
        /// Смещение по времени
        /// </summary>
        public double TOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Конcтруктор - запись в Xml-поток
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // KTrans and TOffset use the invariant culture so LoadFromXElement parses them
                    // back the same way on any system locale, e.g. 0.5 and not 0,5.
                    return new XElement("Record",
                                        new XAttribute("Enabled", IsEnabled),
                                        new XAttribute("FileIndex", FileIndex.ToString()),
                                        new XAttribute("RecordIndex", RecordIndex.ToString()),
                                        new XAttribute("KTrans", KTrans.ToString(CultureInfo.InvariantCulture)),
                                        new XAttribute("TOffset", TOffset.ToString(CultureInfo.InvariantCulture)));
                }

                catch (Exception ex)
                {
                    RetBase.Log.Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// установка дефолтных значений
        /// </summary>
        public void SetDefaultValues()
        {
            IsEnabled = true;
            FileIndex = -1;
            RecordIndex = -1;
            KTrans = 1;
            TOffset = 0;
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
                // A wrong element leaves every field unchanged.
                if (el == null || el.Name != "Record")
                {
                    return false;
                }

                bool res;
                double val;
                int ind;

                XAttribute attr = el.Attribute("Enabled");
                // A missing Enabled reads as false, while SetDefaultValues enables the record.
                IsEnabled = attr != null && bool.TryParse(attr.Value, out res) ? res : false;

                attr = el.Attribute("FileIndex");
                // This assignment binds ActiveFile against Files at once; assigning Files
                // afterwards binds it again, but filling the same list does not.
                FileIndex = attr == null || !int.TryParse(attr.Value, out ind) ? -1 : ind;
                // установка индекса выбирает ActiveFile

                attr = el.Attribute("RecordIndex");
                RecordIndex = attr == null || !int.TryParse(attr.Value, out ind) ? -1 : ind; ;

                attr = el.Attribute("KTrans");
                // A missing or unparsable KTrans falls back to 1. An explicit 0 is accepted and
                // makes the record inactive.
                KTrans = attr == null || !double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out val) ? 1 : val;

                attr = el.Attribute("TOffset");
                TOffset = attr == null || !double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out val) ? 0 : val;

                return true;
            }

            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Чтение данных из потока - векторы точек - для отрисовывая на осцилограмме
        /// </summary>
        /// <param name="tMax">длительность выборки</param>
        /// <param name="sampleRate">частота выборки</param>
        /// <returns>2мерный массив точек - значения - время</returns>
        public List<PointF> GetSamples(double tMax, double sampleRate = 10000)
        {
            try
            {
                // Returns null when inactive or on an exception, and callers must handle null.
                if (!IsActive)
                {
                    return null;
                }

                // The window is shifted into file time by TimeStart, but only its start gets
                // TOffset. With TimeStart 0.1, TOffset 0.02 and tMax 0.5 the channel is read from
                // 0.12 to 0.6. KTrans is passed as the scale.
                double tOff = ActiveFile.TimeStart;
                return ActiveFile.CmtLib.analogChannels[RecordIndex].LoadChannel(TOffset + tOff, tMax + tOff, sampleRate, KTrans);
            }

            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Строковое представление записи
        /// </summary>
        /// <returns>параметры записи</returns>
        public override string ToString()
        {
            // Numbers are formatted in the current culture with three decimals, unlike
            // GetXElement.
            return string.Format("Enabled={0},FileIndex={1},RecordIndex={2},KTrans={3:0.000},TOffset={4:0.000}",
                                 IsEnabled,
                                 FileIndex,
                                 RecordIndex,
                                 KTrans,
                                 TOffset);
        }

        /// <summary>
        /// проверка двух объектов - стандартная проверка - fileIndex, recordIndex, KTrans, TOffset
        /// </summary>
        /// <param name="obj">второй объект</param>
        /// <returns>результат проверки</returns>
        public override bool Equals(object obj)
        {
            // IsEnabled and Files are not compared, so an enabled and a disabled record with the
            // same settings are equal. KTrans and TOffset match within 1e-10.
            if (obj == null)
            {
                return false;
            }

            if (!(obj is ComtradeAnalogRecord))
            {
                return false;
            }

            if (((ComtradeAnalogRecord)obj).FileIndex != FileIndex)
            {
                return false;
            }

            if (((ComtradeAnalogRecord)obj).RecordIndex != RecordIndex)
            {
                return false;
            }

            if (Math.Abs(((ComtradeAnalogRecord)obj).KTrans - KTrans) > 1e-10)
            {
                return false;
            }

            if (Math.Abs(((ComtradeAnalogRecord)obj).TOffset - TOffset) > 1e-10)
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
        public static bool operator ==(ComtradeAnalogRecord val1, ComtradeAnalogRecord val2)
        {
            // Both null or the same reference are equal, and a null left side against a non-null
            // right is unequal. Otherwise Equals decides, and it rejects a null right side.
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
        public static bool operator !=(ComtradeAnalogRecord val1, ComtradeAnalogRecord val2)
        {
            // Mirrors ==: two nulls are not unequal, and a lone null left side is unequal.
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

        private int _fileIndex;
        private List<ComtradeFileSettings> _files;
    }
}

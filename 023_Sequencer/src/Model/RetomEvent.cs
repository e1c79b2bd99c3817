using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using RetBase.Log;
using QuaneDor.Info;
using System.Globalization;

namespace Sequencer.Model
{ 
    /// <summary>
    /// One event recorded by the device during a process: its type, time, bank index and contact
    /// status string.
    /// </summary>
    public class RetomEvent
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public RetomEvent()
        {
            // The default status is "0". The parameter constructor's default and a load without a
            // Status attribute give an empty string instead.
            Type = (int)emRetomEvents.InContacts;
            Time = 0;
            BankIndex = 0;
            StrContactsStatus = "0";
            BankIndex = 0;
        }

        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="bankIndex"></param>
        /// <param name="time"></param>
        /// <param name="type"></param>
        /// <param name="status"></param>
        public RetomEvent(int bankIndex, double time, int type, string status = "")
        {
            Type = type;
            Time = time;
            BankIndex = bankIndex;
            StrContactsStatus = status;
        }
        /// <summary>
        /// конструктор копирования
        /// </summary>
        /// <param name="val"></param>
        public RetomEvent(RetomEvent val)
        {
            // RetomIndex and the two bit arrays are not copied.
            Type = val.Type;
            Time = val.Time;
            BankIndex = val.BankIndex;
            StrContactsStatus = val.StrContactsStatus;
        }

        /// <summary>
        /// конструктор на основе XElement
        /// </summary>
        /// <param name="el"></param>
        public RetomEvent(XElement el)
        {
            // An element that is null or not named Event gives the defaults and no exception.
            LoadFromXElement(el);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Индекс микроомметра
        /// </summary>
        public int RetomIndex { get; set; }
        /// <summary>
        /// Тип события
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Время события
        /// </summary>
        public double Time { get; set; }
        /// <summary>
        /// Индекс банка участка воздушной линии
        /// </summary>
        public int BankIndex { get; set; }
        /// <summary>
        /// Текущее состояние оптических входных и дискретных выходных контактов микроомметра в виде строки
        /// </summary>
        public string StrContactsStatus { get; set; }

        /// <summary>
        /// Текущее состояние оптических входных контактов микроомметра в виде битового массива
        /// </summary>
        public BitArray InContactsBitArray { get; set; }

        /// <summary>
        /// Текущее состояние дискретных выходных контактов микроомметра в виде битового массива
        /// </summary>
        public BitArray OutContactsBitArray { get; set; }

        /// <summary>
        /// Свойство - является ли событие срабатыванием входного оптического контакта?
        /// </summary>
        public bool IsInContacts
        {
            get
            {
                return Type == (int)emRetomEvents.InContacts;
            }
        }

        /// <summary>
        /// Свойство - является ли событие срабатыванием выходного контакта?
        /// </summary>
        public bool IsOutContacts
        {
            get
            {
                return Type == (int)emRetomEvents.OutContacts;
            }
        }
        public bool IsBankSwitching
        {
            get
            {
                return Type == (int)emRetomEvents.BankSwitch;
            }
        }

        /// <summary>
        /// Свойство - является ли событие окончанием данного процесса испытаний?
        /// </summary>
        public bool IsStopProcess
        {
            get
            {
                return Type == (int)emRetomEvents.StopProcess;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Equality uses Type, Time within 1e-10, BankIndex and the exact status string. RetomIndex
        /// and the bit arrays are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (!(obj is RetomEvent))
            {
                return false;
            }
            if (((RetomEvent)obj).Type != Type)
            {
                return false;
            }

            if (Math.Abs(((RetomEvent)obj).Time - Time) > 1e-10)
            {
                return false;
            }

            if (((RetomEvent)obj).BankIndex != BankIndex)
            {
                return false;
            }

            if (((RetomEvent)obj).StrContactsStatus != StrContactsStatus)
            {
                return false;
            }

            return true;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Устанавливает параметры по умолчанию
        /// </summary>
        private void SetDefaultValues()
        {
            Type = (int)emRetomEvents.InContacts;
            Time = 0;
            BankIndex = 0;
            StrContactsStatus = "0";
        }

        /// <summary>
        /// секция параметров процесса испытания для сохранения в файл отчета
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // Time is written with the invariant culture so it reads back the same under
                    // any regional settings.
                    return new XElement("Event",
                                            new XAttribute("Type", Type.ToString()),
                                            new XAttribute("Time", Time.ToString(CultureInfo.InvariantCulture)),
                                            new XAttribute("wNumBank", BankIndex.ToString()),
                                            new XAttribute("Status", StrContactsStatus));
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// загрузка параметров процесса испытания из xml - секции
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                if (el == null || el.Name != "Event")
                {
                    SetDefaultValues();
                    return false;
                }
                XAttribute curN;
                int i;
                double d;

                curN = el.Attribute("Type");
                // Each attribute falls back on its own when missing or unparsable: Type to
                // InContactsIsOn, Time to 0, bank index to 0 and status to empty. The result is
                // still true.
                Type = (curN != null && int.TryParse(curN.Value, out i)) ? i : (int)emRetomEvents.InContacts;
                curN = el.Attribute("Time");
                Time = (curN != null && Double.TryParse(curN.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) ? d : 0;
                curN = el.Attribute("wNumBank") ?? el.Attribute("NumBank");
                BankIndex = (curN != null && int.TryParse(curN.Value, out i)) ? i : 0;

                curN = el.Attribute("Status");
                StrContactsStatus = curN != null ? curN.Value : "";
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        public override string ToString()
        {
            // RetomIndex appears only here; it is not saved, loaded or compared.
            return string.Format("RetomIndex={0},Type={1},Time={2},ConStatus={3}", RetomIndex, Type, Time, StrContactsStatus);
        }

        #endregion
    }
}

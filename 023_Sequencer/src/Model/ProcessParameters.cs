/*
 * Groups the settings of a test process: an optional duration limit TMax, and the bank switch,
 * output contact and distance sections, each delegated to its own class. The report form always
 * writes all parts, while the device process form writes TimeMax only when it is enabled and the
 * switch and contact sections only in advanced mode. Before the device form is built, switch
 * conditions have their next-bank indexes remapped through a dictionary from the caller. Loading
 * reads the report form back section by section, and equality compares TMax within a tolerance and
 * the three sections through their own inequality operators.
 */
using QuaneDor.Info;
using QuaneDor.Info.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using RetBase.Log;

namespace Sequencer.Model
{
    /// <summary>
    /// Модель параметров процесса испытания
    /// </summary>
    public class ProcessParameters
    {
        #region Properties/Fields

        /// <summary>
        /// Тип микроомметра
        /// </summary>
        public Info Retom { get; set; }
        /// <summary>
        /// признак "Использовать ограничение по длительности процесса испытания"
        /// </summary>
        public bool IsEnabledTMax { get; set; }
        /// <summary>
        /// Максимальная длительность процесса испытания
        /// </summary>
        public double TMax { get; set; }
        /// <summary>
        /// Список переключателей банков
        /// </summary>
        public SwitchConditions SwitchConditions { get; set; }

        /// <summary>
        /// Условия срабатывания выходных контактов
        /// </summary>
        public OutContactConditions OutContactsConditions { get; set; }

        /// <summary>
        /// Параметры разносов аналоговых каналов тока и принажения 
        /// </summary>
        public DistanceParameters DistanceParameters { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ProcessParameters()
        {
            // Defaults are: info from Info.GetInfo, the duration limit switched off with TMax
            // 1000, and new instances of each section.
            Retom = Info.GetInfo();
            IsEnabledTMax = false;
            TMax = 1000;
            SwitchConditions = new SwitchConditions(Retom, 1);
            OutContactsConditions = new OutContactConditions();
            DistanceParameters = new DistanceParameters();
        }

        /// <summary>
        /// конструктор копирования
        /// </summary>
        /// <param name="val"></param>
        public ProcessParameters(ProcessParameters val)
        {
            // Retom is assigned the same reference, while each section goes through its own copy
            // constructor.
            Retom = val.Retom;
            IsEnabledTMax = val.IsEnabledTMax;
            TMax = val.TMax;
            SwitchConditions = new SwitchConditions(val.SwitchConditions);
            OutContactsConditions = new OutContactConditions(val.OutContactsConditions);
            DistanceParameters = new DistanceParameters(val.DistanceParameters);
        }

        #endregion

        #region Methods

        /// <summary>
        /// секция параметров процесса испытания для сохранения в файл отчета
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // The report form always contains TimeMax, even when it is disabled. TMax is
                    // written with the invariant culture, so 1000.5 becomes "1000.5" in any
                    // locale, and Enabled is written as the bool text that bool.TryParse reads
                    // back.
                    return new XElement("Parameters",
                                                new XElement("TimeMax",
                                                    new XAttribute("Enabled", IsEnabledTMax),
                                                    new XAttribute("Value", TMax.ToString(CultureInfo.InvariantCulture))),
                                                SwitchConditions.GetXElement,
                                                OutContactsConditions.GetXElement,
                                                DistanceParameters.GetXElement);
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// секция параметров процесса испытания для сохранения в файл процесса испытания
        /// </summary>
        public XElement GetRetomXElement(Retom retom, bool isAdvancedMode,Dictionary<int, int> bankIndexes)
        {
            try
            {
                // Remapping changes the condition objects held by SwitchConditions, not a copy. A
                // condition is remapped when switching from contacts is enabled, or when its Type
                // is 0. A NextBankIndex missing from bankIndexes leaves NextBankIndexForRetom as
                // it was.
                foreach (BaseSwitchCondition cond in SwitchConditions.EnabledConditions(true))
                {
                    if (SwitchConditions.IsEnabledSwitchFromContacts || cond.Type == 0) // time
                    {
                        // The bankIndexes dictionary must be non-null whenever a remapped
                        // condition is reached.
                        if (bankIndexes.ContainsKey(cond.NextBankIndex))
                        {
                            cond.NextBankIndexForRetom = bankIndexes[cond.NextBankIndex];
                        }
                    }
                }

                XElement el = new XElement("Parameters");
                if (el == null)
                {
                    return null;
                }
                // In the device form TimeMax appears only when the limit is enabled.
                if (IsEnabledTMax)
                {
                    el.Add(new XElement("TimeMax",
                                                    new XAttribute("Enabled", IsEnabledTMax),
                                                    new XAttribute("Value", TMax.ToString(CultureInfo.InvariantCulture))));
                }

                // The switch and output contact sections are written only in advanced mode, with
                // the arguments 0 and false passed as shown.
                if (isAdvancedMode)
                {
                    el.Add(SwitchConditions.GetRetomXElement(retom, 0,isAdvancedMode,false));
                    el.Add(OutContactsConditions.GetRetomXElement(retom));
                }

                // Null is returned instead of an empty element; for example, with the limit
                // disabled and advanced mode off, nothing is added and the result is null.
                return el.HasElements ? el : null;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// загрузка параметров процесса испытания из xml - секции
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                // A null element gives false and leaves every property unchanged.
                if (el == null)
                {
                    return false;
                }
                bool isOk = true;
                XElement curN = el.Element("TimeMax");
                bool outr;
                double v;
                // A missing TimeMax element leaves IsEnabledTMax and TMax as they were. If the
                // element is present but its attributes are missing or unparsable, the values
                // become false and 0, not the constructor defaults.
                if (curN != null)
                {
                    XAttribute xmlAttr = curN.Attribute("Enabled");
                    IsEnabledTMax = (xmlAttr != null && bool.TryParse(xmlAttr.Value, out outr)) ? outr : false;
                    xmlAttr = curN.Attribute("Value");
                    TMax = (xmlAttr != null && Double.TryParse(xmlAttr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out v)) ? v : 0;
                }
                if ((curN = el.Element("BankSwitchConditions")) != null)
                {
                    // The && short-circuits, so once a section fails to load the sections after it
                    // are not loaded at all; for example, a failing BankSwitchConditions leaves
                    // OutContactsConditions and Distance with their previous values. A missing
                    // section is skipped and does not change isOk.
                    isOk = isOk && SwitchConditions.LoadFromXElement(curN, retom);
                }

                if ((curN = el.Element("OutContactsConditions")) != null)
                {
                    isOk = isOk && OutContactsConditions.LoadFromXElement(curN, retom);
                }

                if ((curN = el.Element("Distance")) != null)
                {
                    isOk = isOk && DistanceParameters.LoadFromXElement(curN);
                }

                return isOk;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }
        #endregion

        #region Operators

        /// <summary>
        /// IsEnabledTMax and Retom take no part in equality, and TMax values within 1e-6 of each
        /// other count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(obj, null))
            {
                return false;
            }
            if (!(obj is ProcessParameters))
            {
                return false;
            }
            if (Math.Abs(((ProcessParameters)obj).TMax - this.TMax) > 1e-6)
            {
                return false;
            }
            // Each section is compared with the != operator of its own type.
            if (((ProcessParameters)obj).SwitchConditions != this.SwitchConditions)
            {
                return false;
            }
            if (((ProcessParameters)obj).OutContactsConditions != this.OutContactsConditions)
            {
                return false;
            }
            if (((ProcessParameters)obj).DistanceParameters != this.DistanceParameters)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // The hash code comes from object.GetHashCode and does not depend on the compared
            // values.
            return base.GetHashCode();
        }

        /// <summary>
        /// Equal references, including both null, give true; a null left side with a non-null right
        /// side gives false; otherwise Equals decides.
        /// </summary>
        public static bool operator ==(ProcessParameters val1, ProcessParameters val2)
        {
            if ((object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null))
                || (object.ReferenceEquals(val1, val2)))
            {
                return true;
            }
            if (object.ReferenceEquals(val1, null))
            {
                return false;
            }
            return val1.Equals(val2);
        }

        /// <summary>
        /// This mirrors == case by case, so != always returns the opposite of ==.
        /// </summary>
        public static bool operator !=(ProcessParameters val1, ProcessParameters val2)
        {
            if (object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null))
            {
                return false;
            }
            if (object.ReferenceEquals(val1, null))
            {
                return true;
            }
            return !val1.Equals(val2);
        }

        #endregion

    }
}

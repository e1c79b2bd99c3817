/*
 * Holds the faults built from the enabled virtual analog output groups of an output configuration,
 * plus a flat list of the analog channels of those faults sorted by channel index. Construction,
 * reset and loading fill FaultsList first and then rebuild Channels from it, so Channels matches
 * FaultsList only after InitializeAnalogChannels has run. Saving writes one element per fault for
 * the report, or, for a given device, one element per enabled virtual analog output channel that
 * has a matching channel. GetSamples hands Retom and Channels to IndependetValues to compute point
 * curves. Failures are logged rather than thrown, and failed loads fall back to default values.
 */
using System;
using Sequencer.Core;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Drawing;
using QuaneDor.Info.Base;
using QuaneDor.Info;
using RetBase.Log;

namespace Sequencer.Model
{
    /// <summary>
    /// Параметры аналоговых выходов автоматики
    /// </summary>
    public class FaultValues
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public FaultValues()
            : this(Info.GetInfo())
        {
        }

        /// <summary>
        /// конструктор - задает список аварий на основе списка виртуальных групп выходов выбранного терминала
        /// </summary>
        /// <param name="retom"></param>
        public FaultValues(Info retom)
        {
            // Any exception here is logged and swallowed, so the object can be left with
            // FaultsList and Channels still null.
            try
            {
                // With a null info object, Retom, FaultsList and Channels all stay null.
                if (retom == null)
                {
                    return;
                }
                // CreateFaults must run before InitializeAnalogChannels, because the channel list
                // is gathered from the faults it creates.
                Retom = retom;
                // создание списка аварий
                CreateFaults(retom);

                // создание списка аналоговых каналов на основе списка аварий
                InitializeAnalogChannels();
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// конструктор копирования
        /// </summary>
        /// <param name="val"></param>
        public FaultValues(FaultValues val)
        {
            // Retom is assigned the same reference as the source, while each fault is rebuilt with
            // the Fault copy constructor.
            Retom = val.Retom;

            FaultsList = new List<Fault>();
            List<AnalogChannel> allChannels = new List<AnalogChannel>();
            Fault fault;
            // This expects val.FaultsList to be non-null.
            foreach (Fault f in val.FaultsList)
            {
                fault = new Fault(f);
                FaultsList.Add(fault);
                allChannels.AddRange(fault.Channels);
            }

            // Channels is collected from the newly built faults rather than taken from
            // val.Channels; OrderBy is stable, so channels with equal Index keep their fault
            // order.
            Channels = allChannels.OrderBy(ch => ch.Index).ToList();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Тип микроомметра
        /// </summary>
        public Info Retom { get; set; }

        /// <summary>
        /// Список аварий
        /// </summary>
        public List<Fault> FaultsList { get; set; }

        /// <summary>
        /// Список аналоговых каналов, включенных в аварии
        /// </summary>
        public List<AnalogChannel> Channels { get; set; }

        /// <summary>
        /// секция параметров автоматики для сохранения в файл отчета
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // Callers get null, not an empty element, when there are no faults.
                    if (FaultsList == null || FaultsList.Count < 1)
                    {
                        return null;
                    }
                    XElement el = new XElement("Outputs", new XAttribute("DataType", 1.ToString()));
                    if (el != null)
                    {
                        foreach (Fault f in FaultsList)
                        {
                            // Faults are written in list order, which matters because LoadFaults
                            // pairs Fault elements with enabled groups by position.
                            el.Add(f.GetXElement);
                        }
                    }
                    return el;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// секция параметров автоматики для сохранения в файл процесса испытания
        /// </summary>
        public virtual XElement GetRetomXElement(Retom retom)
        {
            try
            {
                XElement el = new XElement("Outputs");
                // Null is returned when the device argument is null or there are no channels; the
                // Retom property must also be set for the loop below.
                if (el == null || retom == null || Channels == null || Channels.Count < 1)
                {
                    return null;
                }
                // The loop walks the virtual channels of the stored Retom info, keeping those for
                // which IsContainsRetomAndEnabled holds for the given device.
                foreach (AnalogOutputInfo vCh in Retom.VirtualAnalogOutputChanels.Where(ch => ch.IsContainsRetomAndEnabled(retom)))
                {
                    // A channel matches when its Index equals the virtual channel's position in
                    // the full, unfiltered list; for example, if the list holds three channels and
                    // only the third passes the filter, channels with Index 2 are matched to it.
                    List<AnalogChannel> chs = Channels.Where(c => c.Index == Retom.VirtualAnalogOutputChanels.IndexOf(vCh)).ToList();
                    if (chs.Count > 0)
                    {
                        // Only the first matching channel is written for each virtual channel.
                        el.Add(chs.First().GetRetomXElementForChannelInfo(retom, vCh));                       
                    }
                }
                return el;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// создание списка аналоговых каналов на основе списка аварий
        /// </summary>
        protected virtual void InitializeAnalogChannels()
        {
            // The list is rebuilt from scratch from every fault's channels, so this must be called
            // again after FaultsList changes.
            Channels = new List<AnalogChannel>();
            foreach (Fault f in FaultsList)
            {
                Channels.AddRange(f.Channels);
            }
            Channels = Channels.OrderBy(ch => ch.Index).ToList();
        }

        /// <summary>
        /// Создание пустого списка аварий
        /// </summary>
        public void CreateFaults(Info retom)
        {
            // One Fault is created per enabled group, in the order of VirtualAnalogOutputGroups;
            // Channels and the Retom property are not touched here.
            FaultsList = new List<Fault>();
            foreach (VirtualAnalogOutputInfo vGr in retom.VirtualAnalogOutputGroups.Where(vGr => vGr.IsEnabled == true))
            {
                FaultsList.Add(new Fault(retom, vGr));
            }
        }

        /// <summary>
        /// Перерасчет значения всех аналоговых выходов
        /// </summary>
        public void CalcAnalogChannels()
        {
            // Each fault recalculates its own channel values; the Channels list itself is not
            // rebuilt.
            foreach (Fault f in FaultsList)
            {
                f.CalcChannelValues();
            }
        }

        /// <summary>
        /// Установка значений по умолчанию
        /// </summary>
        public void SetDefaultValues()
        {
            // The existing faults are reset to type AN, with amplitudes cstIxx and cstUxx and zero
            // angles, and then recalculated.
            foreach (Fault f in FaultsList)
            {
                f.FaultI.Type = (int)emFaultType.AN;
                f.FaultI.Amp = Constants.cstIxx;
                f.FaultI.Angle = 0;

                f.FaultU.Type = (int)emFaultType.AN;
                f.FaultU.Amp = Constants.cstUxx;
                f.FaultU.Angle = 0;

                // calc channel values
                f.CalcChannelValues();
            }
            // Rebuilding the flat list afterwards keeps Channels in step with the reset faults.
            InitializeAnalogChannels();
        }
        /// <summary>
        /// Установка значений по умолчанию для заданной структуры выходов
        /// </summary>
        public void SetDefaultValues(Info retom)
        {
            // Unlike the parameterless overload, this first replaces the faults with a fresh list
            // for the given configuration; the Retom property is not changed.
            CreateFaults(retom);
            foreach (Fault f in FaultsList)
            {
                f.FaultI.Type = (int)emFaultType.AN;
                f.FaultI.Amp = Constants.cstIxx;
                f.FaultI.Angle = 0;

                f.FaultU.Type = (int)emFaultType.AN;
                f.FaultU.Amp = Constants.cstUxx;
                f.FaultU.Angle = 0;

                // calc channel values
                f.CalcChannelValues();
            }
            InitializeAnalogChannels();
        }

        /// <summary>
        /// загрузка списка аварий из XElement для заданной конфигурации выходов
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        private bool LoadFaults(XElement el, Info retom)
        {
            try
            {
                // The list is always emptied first; on the two early false returns below,
                // FaultsList stays empty and Channels keeps its previous contents.
                if (FaultsList == null)
                {
                    FaultsList = new List<Fault>();
                }
                if (FaultsList.Count > 0)
                {
                    FaultsList.Clear();
                }

                if (el == null || retom == null || retom.VirtualAnalogOutputGroups == null)
                {
                    return false;
                }
                // Only enabled groups count, taken in their list order, matching how CreateFaults
                // builds faults.
                List<VirtualAnalogOutputInfo> vGroups = retom.VirtualAnalogOutputGroups.Where(vGr => vGr.IsEnabled == true).ToList();
                if (vGroups.Count < 1)
                {
                    return false;
                }
                List<XElement> xmlFaults = el.Elements("Fault").ToList();
                // Saved faults are paired with groups by position, so the counts must match
                // exactly; for example, three enabled groups and two Fault elements lead to
                // defaults for the three groups and a false result.
                if (xmlFaults == null || xmlFaults.Count != vGroups.Count)
                {
                    SetDefaultValues(retom);
                    return false;
                }
                for (int i = 0; i < xmlFaults.Count(); i++)
                {
                    // The i-th Fault element is loaded against the i-th enabled group.
                    FaultsList.Add(new Fault(xmlFaults[i], retom, vGroups[i]));
                }
                InitializeAnalogChannels();
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                // On an exception the faults are rebuilt with default values for the given
                // configuration.
                SetDefaultValues(retom);
                return false;
            }
        }
        /// <summary>
        /// Retom is assigned before any check, so it holds the given info even when loading fails;
        /// the root must be named Outputs, as GetXElement writes it, and the result is true only
        /// when LoadFaults succeeds.
        /// </summary>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                Retom = retom;
                if (el == null || el.Name != "Outputs")
                {
                    SetDefaultValues(retom);
                    return false;
                }

                return LoadFaults(el, retom);
            }
            catch (Exception ex)
            {
                // Defaults are set before logging, so the object is left usable even after an
                // exception.
                SetDefaultValues(retom);
                Logging.LogWriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// расчет значений всех аналоговых выходов на заданную временную базу
        /// </summary>
        /// <param name="tMax"></param>
        /// <param name="tOffset"></param>
        /// <param name="sampleRate"></param>
        /// <returns></returns>
        public List<List<PointF>> GetSamples(double tMax, double tOffset = 0, double sampleRate = -1)
        {
            try
            {
                // A new IndependetValues is built on each call from the current Retom and
                // Channels, so Channels must already be rebuilt; the three time arguments are
                // passed through unchanged.
                IndependetValues channelValues = new IndependetValues(Retom, Channels);

                return channelValues.GetSamples(tMax, tOffset, sampleRate);
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        #endregion

        #region Operators

        /// <summary>
        /// Lists are compared position by position with Fault.Equals, so the same faults in a
        /// different order compare unequal; two null lists are equal, and one null list is unequal
        /// to any list.
        /// </summary>
        private bool IsEqualsLists(List<Fault> list1, List<Fault> list2)
        {
            try
            {
                if (object.ReferenceEquals(list1, null) && object.ReferenceEquals(list2, null))
                {
                    return true;
                }
                if (object.ReferenceEquals(list1, null) || object.ReferenceEquals(list2, null))
                {
                    return false;
                }
                if (list1.Count != list2.Count)
                {
                    return false;
                }
                for (int i = 0; i < list1.Count; i++)
                {
                    if (!list1[i].Equals(list2[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Only FaultsList takes part in equality; Retom and Channels are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(obj, null))
            {
                return false;
            }
            if (!(obj is FaultValues))
            {
                return false;
            }
            return IsEqualsLists(((FaultValues)obj).FaultsList, this.FaultsList);
        }

        /// <summary>
        /// The hash code comes from object.GetHashCode and does not depend on FaultsList.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Equal references, including both null, give true; a null left side with a non-null right
        /// side gives false; otherwise Equals decides, and it returns false for a null argument.
        /// </summary>
        public static bool operator ==(FaultValues val1, FaultValues val2)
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
        public static bool operator !=(FaultValues val1, FaultValues val2)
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

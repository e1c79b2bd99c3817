/*
 * Gathers events recorded by one or more test devices from a "Result" XML element into one flat
 * list. Loading runs LoadFromXElement, then LoadRetomEvents for each Retom child, then LoadItems.
 * LoadItems keeps only contact and switching events and tags each with its device index and
 * current bank. It also attaches the latest input and output contact states decoded by Bits. The
 * Info stored in Retom drives the device lookup and the contact counts, so it must be set before
 * LoadRetomEvents runs. Equality compares the event lists element by element, in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using RetBase.Log;
using QuaneDor.Info;

namespace Sequencer.Model
{
    public class RetomEvents : ISerializable
    {
        private Info Retom;
        public List<RetomEvent> EventsList { get; set; }
        public Int32 InContsCount { get; set; }
        public Int32 OutContsCount { get; set; }

        #region Конструкторы
        /// <summary>
        /// The chained constructor fills in the two default events, then this body swaps in an
        /// empty list, so new RetomEvents() starts with no events.
        /// </summary>
        public RetomEvents()
            : this(true)
        {
            EventsList = new List<RetomEvent>();
        }
        public RetomEvents(Boolean setDefaut = true)
        {
            EventsList = new List<RetomEvent>();
            if (setDefaut)
                SetDefaultValues();
        }

        public RetomEvents(XElement el, Info retom)
        {
            LoadFromXElement(el, retom);
        }
        #endregion

        #region Получение коллекций

        public XElement GetXElement
        {
            get
            {
                try
                {
                    XElement root = new XElement("Events");
                    // A null or empty list yields null rather than an empty Events element.
                    if (root == null || EventsList == null || EventsList.Count < 1) return null;
                    foreach (RetomEvent rE in EventsList)
                        root.Add(rE.GetXElement);
                    return root;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        public XElement GetRetomXElement
        {
            get
            {
                return GetXElement;
            }
        }
        #endregion


        #region Equals
        /// <summary>
        /// The comparison depends on order: the same events in a different order are unequal, while
        /// two null lists are equal.
        /// </summary>
        private bool IsEqualsLists(List<RetomEvent> list1, List<RetomEvent> list2)
        {
            try
            {
                if (list1 == null && list2 == null) return true;
                if (list1 == null || list2 == null) return false;
                if (list1.Count != list2.Count) return false;
                for (int i = 0; i < list1.Count; i++)
                    if (!list1[i].Equals(list2[i])) return false;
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
            if (!(obj is RetomEvents)) return false;
            return IsEqualsLists(((RetomEvents)obj).EventsList, EventsList);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion Equals

        #region Методы
        private void SetDefaultValues()
        {
            EventsList = new List<RetomEvent>()
                {
                    new RetomEvent(0, 0, 0, ""),
                    new RetomEvent(1, 1.0, 1, ""),
                };
        }

        #region Загрузка событий

        private bool IsEnabledOnlyContactsEvents(XElement el)
        {
            String type = el.Attribute("Type").Value;
            return (type == ((int)emRetomEvents.InContacts).ToString() || type == ((int)emRetomEvents.OutContacts).ToString());
        }
        private bool IsEnabledContAndSwitchingEvents(XElement el)
        {
            // The Type attribute must be present; its text is compared with the enum's integer
            // value written in decimal. A missing attribute throws, and LoadItems catches that and
            // reports failure.
            String type = el.Attribute("Type").Value;
            return (type == ((int)emRetomEvents.InContacts).ToString() ||
                    type == ((int)emRetomEvents.OutContacts).ToString() ||
                    type == ((int)emRetomEvents.BankSwitch).ToString() ||
                    type == ((int)emRetomEvents.StopProcess).ToString());
        }

        private BitArray Bits(String status, Int32 count)
        {
            BitArray res;
            try
            {
                List<Byte> bytesVal = new List<byte>();
                // status is a ';'-separated list of unsigned 64-bit decimal numbers, and the last
                // number supplies the lowest bits. For example, "1;2" with count 70 on a
                // little-endian machine sets bit 1 from the 2 and bit 64 from the 1. The array is
                // then cut or padded with false to count bits; any parse error is logged and null
                // is returned.
                foreach (String val in status.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Reverse())
                    bytesVal.AddRange(BitConverter.GetBytes(Convert.ToUInt64(val)));

                res = new System.Collections.BitArray(bytesVal.ToArray());
                res.Length = count;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                res = null;
            }

            return res;
        }

        private Boolean LoadItems(XElement el, Int32 retomIndex, Int32 inContsCount, Int32 outContsCount)
        {
            try
            {
                List<XElement> lstF = el.Elements("Event").Where(IsEnabledContAndSwitchingEvents).ToList();
                if (lstF.Count < 1)
                    return false;

                RetomEvent val;
                // Bank and contact state carry forward from event to event. A bank-switch event
                // sets the bank for the events after it, and an input or output contacts event
                // replaces the matching array. Events between two updates share the same BitArray
                // instance, so changing one changes them all. Before the first update, both arrays
                // hold all-false bits.
                int bankIndex = 0;
                BitArray inCont = new BitArray(inContsCount);
                BitArray outCont = new BitArray(outContsCount);
                foreach (XElement itemEl in lstF)
                {
                    val = new RetomEvent(itemEl);

                    val.RetomIndex = retomIndex;
                    if (val.IsBankSwitching)
                        bankIndex = val.BankIndex;
                    else
                        val.BankIndex = bankIndex;

                    if (val.IsInContacts) inCont = Bits(val.StrContactsStatus, inContsCount);
                    if (val.IsOutContacts) outCont = Bits(val.StrContactsStatus, outContsCount);

                    val.InContactsBitArray = inCont;
                    val.OutContactsBitArray = outCont;

                    EventsList.Add(val);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        protected Boolean LoadRetomEvents(XElement elRetom)
        {
            try
            {
                // Retom is set by LoadFromXElement(el, retom); without it the device lookup cannot
                // run.
                if (Retom == null)
                    return false;
                // A missing Number attribute throws and ends in the catch. A serial number not
                // found in WorkingRetoms leaves the index at 0.
                XAttribute att = elRetom.Attribute("Number");
                Int32 number;
                if (!Int32.TryParse(att.Value, out number)) return false;

                int retomInnerIndex = 0;
                for (int i = 0; i < Retom.WorkingRetoms.Count; i++)
                    if (Retom.WorkingRetoms[i].RetomSN == number)
                    {
                        retomInnerIndex = i;
                        break;
                    }

                XElement el = elRetom.Element("Events");
                if (el == null)
                    return false;
                int currenValue;

                // The contact counts come from this element's attributes, defaulting to 0, not
                // from InContsCount or OutContsCount.
                att = el.Attribute("InContactsCount");
                Int32 inConts = att != null && Int32.TryParse(att.Value, out currenValue) ? currenValue : 0;

                att = el.Attribute("OutContactsCount");
                Int32 outConts = att != null && Int32.TryParse(att.Value, out currenValue) ? currenValue : 0;

                return LoadItems(el, retomInnerIndex, inConts, outConts);
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        public bool LoadFromXElement(XElement el)
        {
            return false;
        }

        public Boolean LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                Retom = retom;
                // The list is emptied before the name check, so a non-Result element leaves it
                // empty and returns false.
                if (EventsList == null) EventsList = new List<RetomEvent>();
                if (EventsList.Count > 0) EventsList.Clear();

                if (el.Name != "Result")
                    return false;

                // Counts only the enabled virtual digital inputs and outputs; a null retom throws
                // here and the load returns false.
                InContsCount = Retom.VirtualDigitalInputs.Where(cont => cont.IsEnabled == true).Count();
                OutContsCount = Retom.VirtualDigitalOutputs.Where(cont => cont.IsEnabled == true).Count();
                List<XElement> lst = el.Elements("Retom").ToList();
                // Each device's result is ignored, so one failing Retom element neither stops the
                // rest nor changes the returned true.
                foreach (XElement elRetom in el.Elements("Retom"))
                    LoadRetomEvents(elRetom);
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }
        #endregion

        public bool LoadFromEventsArray(List<String> arrEvents)
        {
            try
            {
                if (EventsList == null) EventsList = new List<RetomEvent>();
                if (EventsList.Count > 0) EventsList.Clear();
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        #endregion Методы
    }
}

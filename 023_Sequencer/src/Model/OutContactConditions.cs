/*
 * Holds the list of output-contact conditions with an on/off switch and a UI expansion flag. It
 * serializes them as a whole and turns them into driver XML and time plots. Loading resets the
 * list and rebuilds each condition against the given device, in the order of its Index attribute.
 * GetRetomXElement passes on only enabled conditions. GetSamples draws stepped 0/1 traces for each
 * output from the timed conditions. Retom is set by the constructor and by LoadFromXElement, and
 * GetSamples uses it to size the output set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using QuaneDor.Info;
using RetBase.Log;

namespace Sequencer.Model
{
    /// <summary>
    /// Условия срабатывания выходных контактов и общий выключатель; корневой элемент XML
    /// "OutContactsConditions" с атрибутами "Enabled" и "IsExpanded".
    /// </summary>
    public class OutContactConditions
    {
        /// <summary>
        /// Device description used to size plots and build conditions. Equality ignores it.
        /// </summary>
        public Info Retom { get; set; }

        //Состояние ListBox (для сохранения данных между переделками)
        public bool IsExpanded { get; set; }

        public bool IsEnabled { get; set; }

        public List<OutContactCondition> Conditions { get; set; }

        /// <summary>
        /// Defaults: the device from Info.GetInfo(), expanded, enabled, and no conditions.
        /// </summary>
        public OutContactConditions()
        {
            Retom = Info.GetInfo();
            IsExpanded = true;
            IsEnabled = true;
            Conditions = new List<OutContactCondition>();
        }

        /// <summary>
        /// Условия копируются по одному, Retom общий с val.
        /// </summary>
        public OutContactConditions(OutContactConditions val)
        {
            Retom = val.Retom;
            IsExpanded = val.IsExpanded;
            IsEnabled = val.IsEnabled;
            Conditions = new List<OutContactCondition>(val.Conditions.Select(cond => new OutContactCondition(cond)));
        }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    // The serializer may return null, for example with no conditions. An empty
                    // root is then made, so the flags are still written.
                    XElement el = new ItemsList<OutContactCondition>(Conditions).GetXElement("OutContactsConditions");
                    if (el == null)
                    {
                        el = new XElement("OutContactsConditions");
                    }
                    // bool values are written as "True"/"False", which bool.TryParse reads back.
                    el.Add(new XAttribute("Enabled", IsEnabled));
                    el.Add(new XAttribute("IsExpanded", IsExpanded));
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
        /// Принимает сам элемент "OutContactsConditions". Список очищается до чтения.
        /// </summary>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                Retom = retom;
                // The list is cleared before the element is checked, so a rejected element leaves
                // no conditions. IsEnabled and IsExpanded keep their earlier values.
                Conditions.Clear();
                if (el == null || el.Name != "OutContactsConditions")
                    return false;

                bool bVal;
                XAttribute attr = el.Attribute("Enabled");
                // A missing or unparseable value counts as true. Only a parsed "false" turns it
                // off; "abc" gives true.
                IsEnabled = attr == null || !bool.TryParse(attr.Value, out bVal) || bVal;
                attr = el.Attribute("IsExpanded");
                IsExpanded = attr == null || !bool.TryParse(attr.Value, out bVal) || bVal;

                // The sort reads every Index before the first condition is added. A missing or
                // non-integer Index throws, leaving the list empty and returning false.
                var els = el.Elements("OutContactsCondition").OrderBy(el2 => int.Parse(el2.Attribute("Index").Value));
                foreach (var e in els)
                {
                    Conditions.Add(new OutContactCondition(e, retom));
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
        /// Включённые условия для драйвера; при выключенной работе по условиям или без условий - null.
        /// </summary>
        public XElement GetRetomXElement(Retom retom)
        {
            try
            {
                if (!IsEnabled || retom == null)
                    return null;

                XElement el = new XElement("OutContactsConditions");
                foreach (var cond in Conditions.Where(cond => cond.IsEnabled))
                {
                    el.Add(cond.GetRetomXElement(retom));
                }
                // An element with no enabled conditions is dropped, so the driver receives null
                // rather than an empty element.
                return el.HasElements ? el : null;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Точки бинарных сигналов выходных контактов (по одному списку на выход прибора) на время
        /// банка. Учитываются условия от начала процесса и начала банка: выход принимает заданное
        /// состояние через Delay. Условия от входных контактов заранее не известны и не рисуются.
        /// </summary>
        public List<List<PointF>> GetSamples(double tMax, double tStart = 0)
        {
            try
            {
                // The number of traces is at least the device's digital output count. It is 0 when
                // the device or its list is missing.
                int count = Retom != null && Retom.VirtualDigitalOutputs != null ? Retom.VirtualDigitalOutputs.Count : 0;
                if (Conditions.Count > 0)
                    count = Math.Max(count, Conditions.Max(cond => cond.AllOutContacts.Count == 0 ? 0 : cond.AllOutContacts.Max(cont => cont.Index) + 1));

                var signal = new List<List<PointF>>();
                for (int i = 0; i < count; i++)
                {
                    var switches = new List<KeyValuePair<double, int>>();
                    // With conditions switched off, every trace stays flat at 0 for the whole
                    // bank.
                    if (IsEnabled)
                    {
                        foreach (var cond in Conditions.Where(cond => cond.IsEnabled
                            && (cond.Type == (int)emOutContConditionType.FromStartProcess || cond.Type == (int)emOutContConditionType.FromStartBank)))
                        {
                            var cont = cond.SelectedOutContacts.FirstOrDefault(c => c.Index == i);
                            // Only the first selected contact with this index counts per
                            // condition. Switches at or after tMax fall outside the bank and are
                            // dropped.
                            if (cont != null && cond.Delay < tMax)
                                switches.Add(new KeyValuePair<double, int>(cond.Delay, cont.InitState));
                        }
                    }

                    var pts = new List<PointF>();
                    // Every trace starts low at tStart.
                    int state = 0;
                    pts.Add(new PointF((float)tStart, state));
                    // OrderBy is stable, so for equal delays the later condition in the list
                    // decides the final state.
                    foreach (var sw in switches.OrderBy(sw => sw.Key))
                    {
                        // Two points at the same time draw a vertical edge. Example: tStart 1,
                        // tMax 2, delay 0.5 to state 1 gives (1,0), (1.5,0), (1.5,1), (3,1).
                        pts.Add(new PointF((float)(tStart + sw.Key), state));
                        state = sw.Value;
                        pts.Add(new PointF((float)(tStart + sw.Key), state));
                    }
                    pts.Add(new PointF((float)(tStart + tMax), state));
                    signal.Add(pts);
                }
                return signal;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        #region Equals
        /// <summary>
        /// Равны при одинаковых IsEnabled, IsExpanded и попарно равных условиях.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            if (!(obj is OutContactConditions)) { return false; }
            var val = (OutContactConditions)obj;
            if (val.IsEnabled != IsEnabled) { return false; }
            if (val.IsExpanded != IsExpanded) { return false; }
            if (val.Conditions.Count != Conditions.Count) { return false; }
            // The comparison is by position, so the same conditions in a different order are
            // unequal.
            for (int i = 0; i < Conditions.Count; i++)
            {
                if (val.Conditions[i] != Conditions[i]) { return false; }
            }
            return true;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static bool operator ==(OutContactConditions val1, OutContactConditions val2)
        {
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || ReferenceEquals(val1, val2)) { return true; }
            if (ReferenceEquals(val1, null)) { return false; }
            return val1.Equals(val2);
        }
        public static bool operator !=(OutContactConditions val1, OutContactConditions val2)
        {
            return !(val1 == val2);
        }
        #endregion
    }
}

/*
 * Holds the external start settings of a sequence: an on/off flag, the input contact that triggers
 * the start, and a delay. GetXElement and LoadFromXElement round-trip these through an
 * "ExternalStartParameters" element with "Enabled" and "Delay" attributes and an "Input" child.
 * GetRetomXElement builds the same element for one working device. It maps the contact's index
 * onto that device's enabled virtual digital inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;

using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;

namespace Sequencer.Model
{
    public class ExternalStartParameters : ISerializable
    {
    #region Public Properties

        public Info Retom { get; set; }

        public bool IsEnabled { get; set; }

        public InContact StartContact { get; set; }

        public double Delay { get; set; }

    #endregion Public Properties

    #region Constructors

        public ExternalStartParameters()
        {
            Retom = Info.GetInfo();
            IsEnabled = false;
            StartContact = new InContact();
            Delay = 0;
        }

        public ExternalStartParameters(ExternalStartParameters val)
        {
            Retom = val.Retom;
            IsEnabled = val.IsEnabled;
            StartContact = new InContact(val.StartContact);
            Delay = val.Delay;
        }

        /// <summary>
        /// StartContact is created first because loading fills it in place; with null or wrongly
        /// named input, IsEnabled stays false and Delay stays 0.
        /// </summary>
        public ExternalStartParameters(XElement el, Info retom)
        {
            StartContact = new InContact();
            LoadFromXElement(el, retom);
        }
    #endregion Constructors


    #region Get Xml

        /// <summary>
        /// Delay is written with invariant culture so LoadFromXElement parses it back regardless of
        /// locale; the contact element is added only when not null.
        /// </summary>
        public XElement GetXElement { get {
            try
            {   
                XElement el = new XElement("ExternalStartParameters",
                    new XAttribute("Enabled", IsEnabled),
                    new XAttribute("Delay", Delay.ToString(CultureInfo.InvariantCulture)));

                if (el == null)
                    return null;

                XElement startConEl = StartContact.GetXElement;
                if(startConEl != null)
                    el.Add(startConEl);

                return el;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return null;
            }
        } }

        /// <summary>
        /// Delay is formatted here with the current culture. Only enabled virtual inputs with at
        /// least one child on the chosen device are indexed, so StartContact.Index counts within
        /// that filtered list. Example: with inputs 0, 1 and 2 enabled but only 0 and 2 linked to
        /// the device, Index 1 selects input 2 and Index 2 returns null.
        /// </summary>
        public XElement GetRetomXElement(int retomIndex)
        {
            try
            {
                XElement el = new XElement("ExternalStartParameters",
                    new XAttribute("Enabled", IsEnabled),
                    new XAttribute("Delay", Delay.ToString()));

                if (el == null)
                    return null;

                Retom retom = Retom.WorkingRetoms[retomIndex];

                List<DigitalInputInfo> diChList = Retom.VirtualDigitalInputs.Where(ch =>
                    ch.IsEnabled.GetValueOrDefault() && ch.IsEnabled != null 
                    && ch.Childs.Where(chd => chd.ParentRetom == retom).Count() > 0).ToList();

                if (StartContact.Index >= diChList.Count) return null;

                object conEl = StartContact.GetRetomXElement(retom, diChList[StartContact.Index]);
                if (conEl != null)
                    el.Add(conEl);

                return el;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return null;
            }   
        }

    #endregion Get Xml

    #region Load from XDocument

        /// <summary>
        /// Always returns false without reading anything; loading needs the overload that takes the
        /// device info.
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {
            return false;
        }
        /// <summary>
        /// Retom is stored before the name check, so it changes even for a wrongly named element. A
        /// missing or unparsable Enabled leaves IsEnabled as it was, while a bad Delay resets it to
        /// 0. The "Input" child is passed on even when absent.
        /// </summary>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                if (el == null)
                    return false;

                Retom = retom;

                if (el.Name != "ExternalStartParameters")
                    return false;

                bool boolVal = false;
                double doubleVal;
                XAttribute attr = el.Attribute("Enabled");
                if (attr != null && Boolean.TryParse(attr.Value, out boolVal))
                {
                    IsEnabled = boolVal;
                }

                // InContact
                StartContact.LoadFromXElement(el.Element("Input"));

                attr = el.Attribute("Delay");
                Delay = attr != null && Double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out doubleVal) ? doubleVal : 0;

                return true;
            }
            catch(Exception e)
            {
                Logging.LogWriteException(e);
                return false;
            }
        }

    #endregion Load from XDocument

    #region Overrides

        /// <summary>
        /// Enabled flags must match and the contacts must be equal under InContact's != operator.
        /// Delays may differ by at most 1e-6, and Retom is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is ExternalStartParameters))
                return false;
            
            if (((ExternalStartParameters)obj).IsEnabled != IsEnabled)
                return false;

            if (((ExternalStartParameters)obj).StartContact != StartContact)
                return false;

            return Math.Abs(((ExternalStartParameters)obj).Delay - Delay) <= 1e-6;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(ExternalStartParameters val1, ExternalStartParameters val2)
        {
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                || (ReferenceEquals(val1, val2)))
                return true;

            if (ReferenceEquals(val1, null))
                return false;

            return val1.Equals(val2);
        }

        public static bool operator !=(ExternalStartParameters val1, ExternalStartParameters val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                return false;

            if (ReferenceEquals(val1, null))
                return true;

            return !val1.Equals(val2);
        }
        #endregion Overrides
    }
}

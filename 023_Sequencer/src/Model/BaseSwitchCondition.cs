/*
 * Models one bank-switch condition of a sequence: the trigger type that moves the sequence on,
 * which bank comes next, how that index is expressed, and how long to wait. GetBaseSwitchXElement
 * writes the object to the sequence settings file and LoadFromXElement reads it back.
 * GetRetomXElement builds the element sent to the device, using NextBankIndexForRetom instead of
 * NextBankIndex. Equality compares the stored fields, with a small tolerance on Delay, and the ==
 * and != operators handle nulls before routing to Equals.
 */
using Sequencer.Core;
using RetBase;
using RetBase.Log;
using System;
using System.Globalization;
using System.Xml.Linq;
using System.Xml.Serialization;
using QuaneDor.Info;

namespace Sequencer.Model
{
    public class BaseSwitchCondition : BaseItem
    {
        #region Constructors.

        /// <summary>
        /// Default state is an enabled, time-triggered condition at index 0 with an absolute
        /// next-bank index and no delay. The boolean and XElement constructors start from here
        /// through this(...).
        /// </summary>
        public BaseSwitchCondition(int nextBankIndex = 1) {
            IsEnabled = true;
            Index = 0;
            Type = (int)emBankSwitchContidionType.Time;
            Name = ConditionName(Type);
            NextBankIndex = nextBankIndex;
            NextBankIndexType = (int)emBankIndexType.Absolute;
            Delay = 0.0;
        }

        /// <summary>
        /// Runs the default constructor first, then overrides the flags and recomputes Name so it
        /// matches the given type rather than the time type.
        /// </summary>
        public BaseSwitchCondition(bool enabled, int index, int nextBankIndex, int type = (int)emBankSwitchContidionType.Time) : this(nextBankIndex) {
            IsEnabled = enabled;
            Index = index;
            Type = type;
            Name = ConditionName(Type);
        }

        /// <summary>
        /// Copies the switch fields on top of what the base copy brings; Name is not recomputed
        /// here.
        /// </summary>
        public BaseSwitchCondition(BaseSwitchCondition val) : base(val) {
            Type = val.Type;
            NextBankIndex = val.NextBankIndex;
            NextBankIndexType = val.NextBankIndexType;
            Delay = val.Delay;
        }

        /// <summary>
        /// Defaults are set through this(1) before loading. If the element has another name and
        /// loading stops early, the object keeps the default time condition with next bank 1.
        /// </summary>
        public BaseSwitchCondition(XElement el) : this (1) {
            LoadFromXElement(el);
        }

        #endregion

        #region Свойства
        /// <summary>
        /// Тип переключения.
        /// </summary>
        public int Type { get; set; }         

        /// <summary>
        /// Индекс следующего банка.
        /// </summary>
        public int NextBankIndex { get; set; }

        /// <summary>
        /// Индекс следующего банка в ретоме.
        /// </summary>
        public int NextBankIndexForRetom { get; set; }

        /// <summary>
        /// Тип формата следующего банка: в подуровнях или как абсолютный номер.
        /// </summary>
        public int NextBankIndexType { get; set; }

        /// <summary>
        /// Задержка переключения, с.
        /// </summary>
        public double Delay { get; set; }

        #endregion

        #region Методы.
        /// <summary>
        /// Описание типа переключения банков.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected string ConditionName(int type) {
            // Maps the integer type to a display name; a value outside the listed cases yields an
            // empty string.
            switch ((emBankSwitchContidionType)type) {
                case emBankSwitchContidionType.Time: return "Переход по истечении времени";
                case emBankSwitchContidionType.OrContactsMask: return "Переход по `ИЛИ`";
                case emBankSwitchContidionType.AndContactsMask: return "Переход по `И`";
                case emBankSwitchContidionType.ForwardFront: return "Передний фронт";
                case emBankSwitchContidionType.BackFront: return "Задний фронтю";
                case emBankSwitchContidionType.User: return "Переход по команде пользователя";                
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Вывод имени цепи, для перехода по которой назначен банк.
        /// </summary>
        public virtual string SelectedInContactsString {
            // The base version has no contact selection and shows a placeholder; overrides can
            // return the selected contact name instead.
            get { return "---"; }
        }
        
        /// <summary>
        /// XElement для записи в файл с настройкой Последовательности.       
        /// </summary>        
        public XElement GetBaseSwitchXElement {
            get {
                try {
                    // Any failure while building the element is logged and turned into a null
                    // result, so callers must check for null.
                    XElement element = GetBaseXElement("BankSwitchCondition");
                    if (ReferenceEquals(element, null)) { return null; }
                    element.Add(new XAttribute("Type", Type.ToString()));
                    element.Add(new XAttribute("NextBankIndex", NextBankIndex));
                    element.Add(new XAttribute("NextBankIndexType", NextBankIndexType));
                    // Invariant culture keeps the decimal point a dot in the file whatever the
                    // system locale, matching the invariant parse in LoadFromXElement.
                    element.Add(new XAttribute("Delay", Delay.ToString(CultureInfo.InvariantCulture)));
                    return element;
                } catch (Exception e) {
                    Logging.LogWriteException(e);
                    return null;
                }
            }
        }

        /// <summary>
        /// Получение XElement для отправки в Ретом.        
        /// </summary>
        /// <returns></returns>
        public virtual XElement GetRetomXElement(Retom retom) {
            try {
                // A disabled condition produces no element at all, so nothing is sent for it.
                if (!IsEnabled) { return null; }
                XElement element = GetBaseXElementForRetom("BankSwitchCondition");
                if (ReferenceEquals(element, null)) { return null; }

                // The device receives the user-command type as the time type; every other type is
                // written as stored.
                element.Add(new XAttribute("Type", Type == (int)emBankSwitchContidionType.User ? ((int)emBankSwitchContidionType.Time).ToString() : Type.ToString()));
                // The device-side index is written here, not NextBankIndex, so
                // NextBankIndexForRetom has to be assigned before this call.
                element.Add(new XAttribute("NextBankIndex", NextBankIndexForRetom));
                element.Add(new XAttribute("NextBankIndexType", NextBankIndexType));
                element.Add(new XAttribute("Delay", Delay.ToString(CultureInfo.InvariantCulture)));
                return element;
            } catch (Exception e) {
                Logging.LogWriteException(e);
                return null;
            }
        }

        /// <summary>
        /// Получение параметра из XElement.
        /// </summary>
        /// <param name="el"></param>
        public override bool LoadFromXElement(XElement el) {
            try {
                // Elements with another name are rejected before any field changes.
                if (el.Name != "BankSwitchCondition") { return false; }
            	base.LoadFromXElement(el);            
                attr = el.Attribute("Type");
                // Each attribute that is missing or fails to parse falls back to a default: type
                // to time, next bank to 0, index type to absolute and delay to 0.0. For example,
                // Delay="abc" gives 0.0.
                Type = (attr != null && int.TryParse(attr.Value, out nVal)) ? nVal : (int)emBankSwitchContidionType.Time;
                attr = el.Attribute("NextBankIndex");
                NextBankIndex = (attr != null && int.TryParse(attr.Value, out nVal)) ? nVal : 0;
                attr = el.Attribute("NextBankIndexType");
                NextBankIndexType = (attr != null && int.TryParse(attr.Value, out nVal)) ? nVal : (int)emBankIndexType.Absolute;
                attr = el.Attribute("Delay");
                Delay = (attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal)) ? dVal : 0.0;
                return true;
            } catch (Exception e) {
                Logging.LogWriteException(e);
                return false;
            }            
        }

        public virtual void ResetContactName(int index, string name) {}

        #endregion

        #region IEquatable

        public override bool Equals(object obj) {
            if (obj == null) { return false; }
            if (!(obj is BaseSwitchCondition)) { return false; }
            // Fields are compared one by one, and Delay uses an absolute tolerance of 1e-6, so 0.5
            // and 0.5000005 count as equal.
            if (((BaseSwitchCondition)obj).IsEnabled != IsEnabled) { return false; }
            if (((BaseSwitchCondition)obj).Index != Index) { return false; }
            if (((BaseSwitchCondition)obj).Type != Type) { return false; }
            if (((BaseSwitchCondition)obj).Name != Name) { return false; }            
            if (((BaseSwitchCondition)obj).NextBankIndex != NextBankIndex) { return false; }
            if (((BaseSwitchCondition)obj).NextBankIndexType != NextBankIndexType) { return false; }
            if (Math.Abs(((BaseSwitchCondition)obj).Delay - Delay) > 1e-6) { return false; }            
            return true;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public static bool operator ==(BaseSwitchCondition val1, BaseSwitchCondition val2) {            
            // Two nulls or the same reference are equal, and a null left side with a non-null
            // right is unequal. Otherwise Equals decides, and it returns false for a null right
            // side.
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || (ReferenceEquals(val1, val2))) { return true; }
            if (ReferenceEquals(val1, null)) { return false; }
            return val1.Equals(val2);
        }

        public static bool operator !=(BaseSwitchCondition val1, BaseSwitchCondition val2) {
            // Mirrors ==: two nulls are not unequal, a lone null left side is unequal, and
            // otherwise the result is the negated Equals.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) { return false; }
            if (ReferenceEquals(val1, null)) { return true; }
            return !(val1.Equals(val2));
        }

        #endregion

    }
}

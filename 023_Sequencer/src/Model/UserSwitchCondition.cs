/*
 * Models a bank-switch condition of type 5 that carries an instruction heading and text for the
 * user. Its saved element is the base switch element with both strings added as attributes, while
 * the device element comes from the base alone, so the instruction strings do not go into it.
 * Loading checks the element name, reads the base condition, then reads both attributes, turning
 * any missing one into an empty string. Equality adds both strings to the base comparison.
 */
using System;
using System.Xml.Linq;
using RetBase.NotifyPropertyChanged;
using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;

namespace Sequencer.Model
{
    public class UserSwitchCondition : BaseSwitchCondition, ISerializable
    {
        /// <summary>
        /// The base gets 1 and NextBankIndex is then set from the argument; the heading gets a
        /// fixed default prompt and the text starts empty.
        /// </summary>
        public UserSwitchCondition(int nextBankIndex = 1)
            : base(1)
        {
            IsEnabled = true;
            Index = 0;
            Type = 5;
            Name = ConditionName(Type);
            NextBankIndex = nextBankIndex;
            NextBankIndexType = 0;
            Delay = 0;
            InstructionTitle = "Для продожения испытаний выполните следующие действия:";
            InstructionText = string.Empty;
        }

        public UserSwitchCondition(bool enabled, int index, int nextBankIndex)
            : this(nextBankIndex)
        {
            IsEnabled = enabled;
            Index = index;
            Type = 5;
            Name = ConditionName(Type);
            InstructionTitle = "Для продожения испытаний выполните следующие действия:";
            InstructionText = string.Empty;
        }

        public UserSwitchCondition(UserSwitchCondition val)
            : base(val)
        {
            InstructionTitle = val.InstructionTitle;
            InstructionText = val.InstructionText;
        }

        /// <summary>
        /// Defaults are set by this(1) first, yet a successful load replaces the heading with an
        /// empty string when the element lacks that attribute.
        /// </summary>
        public UserSwitchCondition(XElement el)
            : this(1)
        {
            LoadFromXElement(el);
        }

        public string InstructionTitle { get; set; }
        public string InstructionText { get; set; }

        /// <summary>
        /// XAttribute refuses a null value, so a null heading or text makes this throw inside the
        /// try, which logs and returns null.
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    XElement xelConditionBase = GetBaseSwitchXElement;
                    if (xelConditionBase == null) return null;

                    xelConditionBase.Add(new XAttribute("InstructionTitle", InstructionTitle));
                    xelConditionBase.Add(new XAttribute("InstructionText", InstructionText));

                    return xelConditionBase;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base output.
        /// </summary>
        public override XElement GetRetomXElement(Retom retom)
        {
            return base.GetRetomXElement(retom);
        }

        /// <summary>
        /// A null element throws on the name check and the catch returns false; a wrong name
        /// returns false before anything changes.
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                if (el.Name != "BankSwitchCondition") return false;

                base.LoadFromXElement(el);

                attr = el.Attribute("InstructionTitle");
                InstructionTitle = (attr != null) ? attr.Value : string.Empty;

                attr = el.Attribute("InstructionText");
                InstructionText = (attr != null) ? attr.Value : string.Empty;

                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        #region Overrides of object

        /// <summary>
        /// The strings are compared with string !=, which is ordinal and case-sensitive.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null)) return false;
            if (!(obj is UserSwitchCondition)) return false;
            if (!base.Equals(obj)) return false;

            if (((UserSwitchCondition)obj).InstructionTitle != InstructionTitle) return false;
            if (((UserSwitchCondition)obj).InstructionText != InstructionText) return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(UserSwitchCondition val1, UserSwitchCondition val2)
        {
            // Two nulls or the same reference are equal; a null left side against a non-null right
            // is unequal, and every other pair goes to Equals.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2)) return true;
            if (ReferenceEquals(val1, null)) return false;

            return val1.Equals(val2);
        }

        public static bool operator !=(UserSwitchCondition val1, UserSwitchCondition val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) return false;
            if (ReferenceEquals(val1, null)) return true;

            return !val1.Equals(val2);
        }
        #endregion
    }
}

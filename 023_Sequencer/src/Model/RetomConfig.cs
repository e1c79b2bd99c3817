/*
 * Keeps the selected device type as a string, normally the numeric text of a RetomTypeEnum value,
 * with Retom61 as the default, and saves or loads it as the Type attribute of a RetomConfig
 * element. The string is parsed back to the enum each time GetRetom or
 * IsEnabledSelectSwitchBankIndex is read, and text that does not parse acts as Retom61. Equality
 * compares only the stored string.
 */
using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using System;
using System.Xml.Linq;

namespace Sequencer.Model
{
    public class RetomConfig
    {
        public RetomConfig()
        {
            // The enum value is stored as its integer text, not its name.
            RetomType = ((int)RetomTypeEnum.Retom61).ToString();
        }
        public RetomConfig(RetomConfig val)
        {
            this.RetomType = val.RetomType;
        }
        public RetomConfig(Retom val)
        {
            // The type of the given device is stored in the same integer-text form.
            this.RetomType = ((int)val.Type).ToString();
        }

        public string RetomType { get; set; }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    return new XElement("RetomConfig",
                                            new XAttribute("Type", RetomType));
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        public Retom GetRetom
        {
            get
            {
                // The stored string is parsed on every read, and the resulting type is passed to
                // Retoms.GetRetom together with -1.
                return Retoms.GetRetom(RetomTypeFromString(RetomType), -1);
            }
        }

        /// <summary>
        /// Свойство указывает - разрешено ли выполнять выбор индекса коммутации банка (для ВАРТА) или использовать коммутацию по фазам
        /// </summary>
        public bool IsEnabledSelectSwitchBankIndex
        {
            get
            {
                // The zero value of the enum and the three listed older types disallow bank index
                // selection. The other listed types, and any type not listed at all, allow it.
                switch (RetomTypeFromString(RetomType))
                {
                    case default(RetomTypeEnum):
                    case RetomTypeEnum.Retom51:
                    case RetomTypeEnum.Retom52:
                    case RetomTypeEnum.Retom61:
                        return false;
                    case RetomTypeEnum.Retom54:
                    case RetomTypeEnum.Retom62:
                    case RetomTypeEnum.Retom71:
                    case RetomTypeEnum.Retom61850:
                        return true;
                    default: return true;
                }
            }
        }

        private RetomTypeEnum RetomTypeFromString(string retType)
        {
            try
            {
                RetomTypeEnum ret;
                // Enum.TryParse accepts both member names and numeric text. Numeric text that
                // matches no member still parses, and then reaches the default branch above, which
                // gives true. Null or unparsable text falls back to Retom61.
                if (Enum.TryParse(retType, out ret))
                {
                    return ret;
                }
                return RetomTypeEnum.Retom61;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return RetomTypeEnum.Retom61;
            }
        }

        public bool LoadFromXElement(XElement el)
        {
            try
            {
                if (el == null)
                {
                    return false;
                }
                XAttribute xmlAttr = el.Attribute("Type");
                // A missing attribute gives the Retom61 integer text; any present text is stored
                // unchecked.
                RetomType = (xmlAttr == null) ? ((int)RetomTypeEnum.Retom61).ToString() : xmlAttr.Value;

                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        #region Operators

        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(obj, null))
            {
                return false;
            }
            if (!(obj is RetomConfig))
            {
                return false;
            }
            // The comparison is on raw text, so the name and the numeric text of the same type
            // compare unequal.
            return ((RetomConfig)obj).RetomType == this.RetomType;
        }

        public override int GetHashCode()
        {
            // The hash code comes from object.GetHashCode and does not depend on RetomType.
            return base.GetHashCode();
        }

        /// <summary>
        /// Equal references, including both null, give true; a null left side with a non-null right
        /// side gives false; otherwise Equals decides.
        /// </summary>
        public static bool operator ==(RetomConfig val1, RetomConfig val2)
        {
            if ((object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null)) || (object.ReferenceEquals(val1, val2)))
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
        public static bool operator !=(RetomConfig val1, RetomConfig val2)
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

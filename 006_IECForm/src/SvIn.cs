/*
 * Holds the settings of one SV stream entry (enable flags, port, Id, destination MAC, APPID, KI
 * and KU coefficients, base vector) and moves them to and from an "SvCB" XML element. An entry can
 * be read from XML by the element constructor, written back with GetXElement or SetXml, and
 * renumbered with SetNextVal so its Id and MAC differ from the SvCB entries already under a parent
 * element. Equals and the operators compare entries field by field. CompareTo orders entries by
 * destination MAC, so a list of them can be sorted with Sort.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;


namespace IECForm
{
    /// <summary>
    /// Класс элемента SvIn
    /// </summary>
    public class SvIn : IComparable
    {
        #region Fields

        public bool m_boEnable;
        public bool m_boEnableOscil;

        /// <summary>
        /// A byte, so only 0–255 can be stored; the XML constructor falls back to 0 for anything
        /// outside that range or not a number.
        /// </summary>
        public byte m_byPortNum;
        public string m_strId;

        public string m_strDstMac;
        /// <summary>
        /// Written to XML as a decimal number, so the default 0x4000 is stored as "16384". The XML
        /// constructor parses with UInt16.TryParse, which rejects a "0x" prefix, so only the
        /// decimal form round-trips.
        /// </summary>
        public ushort m_uiAppId;

        /// <summary>
        /// Backing store of KU; y below backs KI.
        /// </summary>
        private decimal x;
        private decimal y;
        public int m_iBaseVector;

        #endregion

        #region Constructor/Destructor

        //------------------------------------
        // Конструктор пустой болванки с данными по умолчанию
        //------------------------------------
        public SvIn()
        {
            m_boEnable = true;
            m_boEnableOscil = false;
            m_byPortNum = 0;

            m_strId = "RET61850_SV1";
            m_strDstMac = "01-0C-CD-04-00-01";
            m_uiAppId = 0x4000;

            KI = 0.001m;
            KU = 0.001m;

            m_iBaseVector = 4;
        }

        /// <summary>
        /// Конструктор для формирование на основании xml-элемента на входе
        /// </summary>
        /// <param name="el">Элемент вида SvCB</param>
        public SvIn(XElement el)
        {

            // Each attribute is handled on its own: when it is missing or does not parse, only
            // that field takes its default, and the other fields keep the values read for them.
            try
            {
                XAttribute a;


                a = el.Attribute("Enable");
                // TryParse writes default(T) into the out field when it fails, so the explicit
                // reassignment is what restores the intended default. For example, Enable="yes"
                // gives true, not false.
                if (a == null || !Boolean.TryParse(a.Value, out m_boEnable)) m_boEnable = true;

                a = el.Attribute("EnableOscil");
                if (a == null || !Boolean.TryParse(a.Value, out m_boEnableOscil)) m_boEnableOscil = true;

                a = el.Attribute("PortNum");
                // Example: PortNum="300" fails Byte.TryParse and becomes 0.
                if (a == null || !Byte.TryParse(a.Value, out m_byPortNum)) m_byPortNum = 0;

                a = el.Attribute("Id");
                m_strId = a != null ? a.Value : "RET61850_SV1";

                a = el.Attribute("DST-MAC");
                m_strDstMac = a != null ? a.Value : "01-0C-CD-04-00-01";

                a = el.Attribute("APPID");
                if (a == null || !UInt16.TryParse(a.Value, out m_uiAppId)) m_uiAppId = 0x4000;

                a = el.Attribute("KI");
                decimal ki = 0.001m;
                // Decimal.TryParse uses the current culture, as do the KI.ToString and KU.ToString
                // calls that write these values. Text saved under one decimal separator may not
                // parse under another and then falls back to 0.001.
                if (a != null && Decimal.TryParse(a.Value, out ki))
                    KI = ki;
                else
                    KI = 0.001m;

                a = el.Attribute("KU");
                decimal ku = 0.001m;
                if (a != null && Decimal.TryParse(a.Value, out ku))
                    KU = ku;
                else
                    KU = 0.001m;


                a = el.Attribute("BaseVector");
                int iBaseVector = 4;
                if (a != null && Int32.TryParse(a.Value, out iBaseVector))
                    m_iBaseVector = iBaseVector;
                else
                    m_iBaseVector = 4;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Конструктор со всеми возможными параметрами, задающимися изначально; 
        /// принимает параметры enable(true), enable Oscillogram(false), portNumber(0)
        /// </summary>
        /// <param name="id">Идентификатор SV</param>
        /// <param name="mac">MAC-адрес получателя</param>
        /// <param name="appId">Идентификатор приложения</param>
        /// <param name="enable">Разрешен(true)/Запрещен(false) к отправке</param>
        public SvIn(string id, string mac, ushort appId = 0x4000, bool enable = true, decimal ki = 0.001m, decimal ku = 0.001m)
        {
            m_boEnable = enable;
            m_boEnableOscil = false;
            m_byPortNum = 0;

            m_strId = id;
            m_strDstMac = mac;
            m_uiAppId = appId;

            KI = ki;
            KU = ku;
            m_iBaseVector = 4;
        }
        /// <summary>
        /// Конструктор на основании SvIn, для клонирования
        /// </summary>
        /// <param name="val">SvIn, на основании которого создаем новый</param>
        public SvIn(SvIn val)
        {
            // Strings are immutable, so sharing the source's Id and MAC references leaves the copy
            // independent of later changes to the source.
            m_boEnable = val.m_boEnable;
            m_boEnableOscil = val.m_boEnableOscil;
            m_byPortNum = val.m_byPortNum;

            m_strId = val.m_strId;
            m_strDstMac = val.m_strDstMac;
            m_uiAppId = val.m_uiAppId;

            KU = val.KU;
            KI = val.KI;

            m_iBaseVector = val.m_iBaseVector;
        }
        #endregion

        
        //------------------------------------
        // Получить XElement элемента вида SvCB
        //------------------------------------
        /// <summary>
        /// Формирование XElement из данных SvIn
        /// </summary>
        /// <returns>XElement</returns>
        public XElement GetXElement()
        {
            // Convert.ToString(bool) gives "True" or "False"; lowering it produces "true" or
            // "false", which Boolean.TryParse in the XML constructor reads back.
            XElement Sv = new XElement("SvCB",
                                new XAttribute("Enable", Convert.ToString(m_boEnable).ToLower()),
                                new XAttribute("EnableOscil", Convert.ToString(m_boEnableOscil).ToLower()),
                                new XAttribute("PortNum", m_byPortNum),
                                new XAttribute("Id", m_strId),
                                new XAttribute("DST-MAC", m_strDstMac),
                                new XAttribute("APPID", m_uiAppId.ToString()),
                                new XAttribute("KI", KI.ToString()),
                                new XAttribute("KU", KU.ToString()),
                                new XAttribute("BaseVector", m_iBaseVector.ToString()));
            return Sv;
        }

        /// <summary>
        /// Задать значения в XElement на основании SvIn
        /// </summary>
        /// <param name="el">XElement со структурой SvCB</param>
        public void SetXml(XElement el)
        {
            try
            {
                // SetAttributeValue adds the attribute or replaces its value. Other attributes and
                // child elements of el are left as they are, so an existing element can be updated
                // in place.
                el.SetAttributeValue("Enable", Convert.ToString(m_boEnable).ToLower());
                el.SetAttributeValue("EnableOscil", Convert.ToString(m_boEnableOscil).ToLower());
                el.SetAttributeValue("PortNum", m_byPortNum);
                el.SetAttributeValue("Id", m_strId);
                el.SetAttributeValue("DST-MAC", m_strDstMac);
                el.SetAttributeValue("APPID", m_uiAppId.ToString());
                el.SetAttributeValue("KI", KI.ToString());
                el.SetAttributeValue("KU", KU.ToString());
                el.SetAttributeValue("BaseVector", m_iBaseVector.ToString());
            }
            catch (Exception)
            {
                MessageBox.Show("Ошибка формирования данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Chooses the lowest-numbered Id "RET61850_SV&lt;n&gt;" and the lowest MAC
        /// "01-0C-CD-04-00-&lt;hex&gt;" that no direct SvCB child of elSvIn uses, and stores both
        /// in this entry. The two searches are independent, so the Id number and the MAC suffix can
        /// differ. It returns false only if an exception is thrown, and then the fields are
        /// unchanged.
        /// </summary>
        public bool SetNextVal(XElement elSvIn)
        {
            try
            {
                const string strAppId = "RET61850_SV";
                const string strMacId = "01-0C-CD-04-00-";
                string strAppIdVal = "RET61850_SV1";
                string strMacAddrVal = "01-0C-CD-04-00-01";

                // Example: if children with Id RET61850_SV1 and RET61850_SV2 exist, the loop stops
                // at i = 3 and keeps "RET61850_SV3".
                for (uint i = 1; i <= UInt32.MaxValue; i++)
                {
                    strAppIdVal = strAppId + i;
                    var xeValAppId = elSvIn.XPathSelectElement("SvCB[@Id='" + strAppIdVal + "']");
                    if (xeValAppId == null)
                    {
                        break;
                    }
                }

                for (uint i = 1; i <= UInt32.MaxValue; i++)
                {
                    // X2 formats i as at least two uppercase hex digits. For example, i = 10 gives
                    // suffix "0A", matching the form used by the default "01-0C-CD-04-00-01". The
                    // XPath match is an exact string comparison, so a lowercase MAC in the XML
                    // would not count as taken.
                    strMacAddrVal = strMacId + string.Format("{0:X2}", i);
                    var xeValMacAddr = elSvIn.XPathSelectElement("SvCB[@DST-MAC='" + strMacAddrVal + "']");
                    if (xeValMacAddr == null)
                    {
                        break;
                    }
                }

                // These are assigned only after both searches finish, so an exception inside
                // either loop leaves both fields untouched.
                m_strId = strAppIdVal;
                m_strDstMac = strMacAddrVal;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Коэффициент трансформации по напряжению
        /// </summary>
        public decimal KU
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        /// <summary>
        /// Коэффициент трансформации по току
        /// </summary>
        public decimal KI
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }


        /// <summary>
        /// Flags, port, Id, MAC, APPID and base vector must match exactly. KI and KU only need to
        /// be within 0.001 of each other: 0.001 and 0.0015 differ by 0.0005 and count as equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            //Проверка на null
            if (obj == null) return false;

            //Проверка на совпадение типов
            if (!(obj is SvIn)) return false;

            if (((SvIn)obj).m_boEnable != m_boEnable) return false;
            if (((SvIn)obj).m_boEnableOscil != m_boEnableOscil) return false;
            if (((SvIn)obj).m_byPortNum != m_byPortNum) return false;

            if (((SvIn)obj).m_strId != m_strId) return false;
            if (((SvIn)obj).m_strDstMac != m_strDstMac) return false;
            if (((SvIn)obj).m_uiAppId != m_uiAppId) return false;

            // The cast is safe here because the "is" check above has already returned false for
            // any other type.
            if ((Math.Abs(((SvIn)obj).KI - KI) > 0.001m)) return false;
            if ((Math.Abs(((SvIn)obj).KU - KU) > 0.001m)) return false;

            if (((SvIn)obj).m_iBaseVector != m_iBaseVector) return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Only Id and MAC feed the hash, and Equals compares both exactly. Entries that Equals
            // treats as equal therefore always get the same hash, even though KI and KU are
            // compared with a tolerance. A null string hashes as empty.
            return (m_strId ?? string.Empty).GetHashCode() ^ (m_strDstMac ?? string.Empty).GetHashCode();
        }

        public static bool operator ==(SvIn val1, SvIn val2)
        {
            // если оба указателя null тогда они равны
            if (Object.ReferenceEquals(val1, null) &&
                Object.ReferenceEquals(val2, null)) return true;
            // Reached only when val1 is null and val2 is not; when val1 is non-null, Equals
            // handles a null val2 by returning false.
            if (Object.ReferenceEquals(val1, null)) return false;
            return val1.Equals(val2);
        }

        public static bool operator !=(SvIn val1, SvIn val2)
        {
            //Если указатели равны значит они точно равны
            if (Object.ReferenceEquals(val1, val2)) return false;

            //Если val1 null и val2 нет, значит они не равны
            if (Object.ReferenceEquals(val1, null) && !Object.ReferenceEquals(val2, null)) return true;

            //Если val1 не null, а val2 null, значит они не равны
            if (!Object.ReferenceEquals(val1, null) && Object.ReferenceEquals(val2, null)) return true;

            // By this point both operands are non-null and distinct references, so Equals decides.
            return !val1.Equals(val2); //Вызываем Equals
        }
        /// <summary>
        /// Реализация функции сравнения для метода Sort.
        /// Используется сортировка SV потоков исключительно по MAC-адресу получателя
        /// </summary>
        /// <param name="obj">Объект SvIn - по умолчанию от IComparable</param>
        /// <returns>Разность первых различающихся байтов MAC-адреса</returns>
        public int CompareTo(object obj)
        {
            if (obj is SvIn)
            {
                SvIn otherSv = (SvIn)obj;
                byte[] MacSource;
                byte[] MacOhter;
             
                // PhysicalAddress.Parse accepts the hyphen-separated form used here and yields six
                // bytes for a MAC such as "01-0C-CD-04-00-01".
                MacSource = System.Net.NetworkInformation.PhysicalAddress.Parse(this.m_strDstMac).GetAddressBytes();
                MacOhter = System.Net.NetworkInformation.PhysicalAddress.Parse(otherSv.m_strDstMac).GetAddressBytes();
                
                for (int i = 0; i < MacSource.Length; i++)
                {
                    // Bytes are promoted to int before subtracting, so the result is the signed
                    // difference of the first differing byte. For example, suffix 01 compared with
                    // 03 returns -2, and this entry sorts first.
                    if ((MacSource[i] - MacOhter[i]) != 0) return MacSource[i] - MacOhter[i];
                }
                return 0;
                
            }
            else
            {
                // Any argument that is not an SvIn produces a message box and compares as equal
                // (0).
                MessageBox.Show("Ошибка чтения данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 0;
            }
        }
    }
}

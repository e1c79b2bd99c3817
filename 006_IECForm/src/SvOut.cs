/*
 * Describes sampled-value output control blocks and converts them to and from XML. SvOut holds one
 * block's network and sampling settings together with a NominalParams object and an SvDataSet of
 * eight SVChanel channels, and LislOfSVOuts keeps a list of blocks read from the SvCB children of
 * a parent element. Each class reads its element in a constructor with per-attribute defaults and
 * builds a new element through GetXElement; SvOut and SvDataSet also offer SetXml, which updates
 * an existing element in place and adds any child element that is missing. Copy constructors
 * duplicate the nested objects, and equality compares field by field down through blocks, data
 * sets and channels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Forms;
        
namespace IECForm
{
	/// <summary>
	/// An eight-channel set kept in Channels, with indices 0–3 exposed as Ia, Ib, Ic, In and 4–7 as
	/// Ua, Ub, Uc, Un, plus three flags; it maps to a "DataSet" element whose "Output" children are
	/// matched to channels by their Num attribute.
	/// </summary>
	public class SvDataSet
    {

        /// <summary>
        /// In XML the two derived flags are stored under the shorter names DerivI and DerivU.
        /// </summary>
        private bool derivedI;
        public bool DerivedI { get { return derivedI; } set { derivedI = value; } }

        private bool derivedU;
        public bool DerivedU { get { return derivedU; } set { derivedU = value; } }

        private bool nullUIPostOut;
        public bool NullUIPostOut { get { return nullUIPostOut; } set { nullUIPostOut = value; } }


        /// <summary>
        /// Enum.GetName returns the member name for num, or null when no member of the enum has
        /// that value.
        /// </summary>
        private string ChanName(byte num)
        {
            return Enum.GetName(typeof(emAnlogChanName), num);
        }

        private string ChanTitle(byte num)
        {
            return Enum.GetName(typeof(emAnalogChanTitle), num);
        }

        /// <summary>
        /// The chained eight-channel constructor runs first and sets both derived flags to true,
        /// then the body below turns them off. Within each group of four the default phases are 0,
        /// 240, 120 and 0, with every channel at frequency 50.
        /// </summary>
        public SvDataSet() : this(new SVChanel(0, Enum.GetName(typeof(emAnlogChanName), 0), Enum.GetName(typeof(emAnalogChanTitle), 0), 0),
                                  new SVChanel(1, Enum.GetName(typeof(emAnlogChanName), 1), Enum.GetName(typeof(emAnalogChanTitle), 1), 0, phase: 240),
                                  new SVChanel(2, Enum.GetName(typeof(emAnlogChanName), 2), Enum.GetName(typeof(emAnalogChanTitle), 2), 0, phase: 120),
                                  new SVChanel(3, Enum.GetName(typeof(emAnlogChanName), 3), Enum.GetName(typeof(emAnalogChanTitle), 3), 0),
                                  new SVChanel(4, Enum.GetName(typeof(emAnlogChanName), 4), Enum.GetName(typeof(emAnalogChanTitle), 4), 1),
                                  new SVChanel(5, Enum.GetName(typeof(emAnlogChanName), 5), Enum.GetName(typeof(emAnalogChanTitle), 5), 1, phase: 240),
                                  new SVChanel(6, Enum.GetName(typeof(emAnlogChanName), 6), Enum.GetName(typeof(emAnalogChanTitle), 6), 1, phase: 120),
                                  new SVChanel(7, Enum.GetName(typeof(emAnlogChanName), 7), Enum.GetName(typeof(emAnalogChanTitle), 7), 1)
                                 )
        {
            DerivedU = DerivedI = false;
            NullUIPostOut = true;
        }

        /// <summary>
        /// Fixed at eight slots by this initializer; the loops in the class use Channels.Length and
        /// the properties below assume indices 0–7.
        /// </summary>
        public SVChanel[] Channels = new SVChanel[8];

        /// <summary>
        /// Stores the references it is given without copying, so the caller's channel objects are
        /// shared with this set; unlike the parameterless constructor it leaves both derived flags
        /// true.
        /// </summary>
        public SvDataSet(SVChanel ia, SVChanel ib, SVChanel ic, SVChanel _in, SVChanel ua, SVChanel ub, SVChanel uc, SVChanel un)
        {
            Channels[0] = ia;
            Channels[1] = ib;
            Channels[2] = ic;
            Channels[3] = _in;
            Channels[4] = ua;
            Channels[5] = ub;
            Channels[6] = uc;
            Channels[7] = un; 

            DerivedU = DerivedI = true;
            NullUIPostOut = true;
        }

        /// <summary>
        /// Deep copy: each channel is rebuilt through SVChanel's copy constructor, so later edits
        /// to one set do not reach the other; every channel of val must be non-null.
        /// </summary>
        public SvDataSet(SvDataSet val)
        {
            for (int i = 0; i < Channels.Length; i++)
               Channels[i] = new SVChanel(val.Channels[i]);
            DerivedI = val.DerivedI;
            DerivedU = val.DerivedU;
            NullUIPostOut = val.NullUIPostOut;
        }

        /// <summary>
        /// Create SvDataSet object from specified XElement
        /// </summary>
        /// <param name="el">XElement object specified </param>
        /// <remarks>Constructor not checks argument</remarks>         
        public SvDataSet(XElement el)
        {
            XAttribute atr;
            bool b;

            // For each index i the XPath picks the first child Output whose Num attribute equals
            // i, so element order in the file does not matter; when no such child exists the
            // selection is null and that slot gets the -1 error-marker channel.
            for (int i = 0; i < Channels.Length; i++)
                Channels[i] = new SVChanel(el.XPathSelectElement("Output[@Num='" + i + "']"));
            // Установка параметров DataSet
            atr = el.Attribute("DerivI");
            // A missing or unreadable flag defaults to true here, whereas the parameterless
            // constructor starts with both derived flags false.
            DerivedI = (atr != null && bool.TryParse(atr.Value, out b)) ? b : true;
            atr = el.Attribute("DerivU");
            DerivedU = (atr != null && bool.TryParse(atr.Value, out b)) ? b : true;
            atr = el.Attribute("NullUIPostOut");
            NullUIPostOut = (atr != null && bool.TryParse(atr.Value, out b)) ? b : true;
        }

        public SVChanel Ia { get { return Channels[0]; } }
        public SVChanel Ib { get { return Channels[1]; } }
        public SVChanel Ic { get { return Channels[2]; } }
        public SVChanel In { get { return Channels[3]; } }
        public SVChanel Ua { get { return Channels[4]; } }
        public SVChanel Ub { get { return Channels[5]; } }
        public SVChanel Uc { get { return Channels[6]; } }
        public SVChanel Un { get { return Channels[7]; } }

        /// <summary>
        /// Writes booleans as lowercase "true"/"false" and appends the channels' Output elements in
        /// index order 0–7; any exception while building, such as a null channel, makes the getter
        /// return null instead of a partial element.
        /// </summary>
        public XElement GetXElement
        {
            get 
            {
                try
                {
                    XElement el = new XElement("DataSet",
                                            new XAttribute("DerivI", Convert.ToString(DerivedI).ToLower()),
                                            new XAttribute("DerivU", Convert.ToString(DerivedU).ToLower()),
                                            new XAttribute("NullUIPostOut", Convert.ToString(NullUIPostOut).ToLower())
                                        );
                    for (int i = 0; i < Channels.Length; i++)
                        el.Add(Channels[i].GetXElement);
                    return el;
                        
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Finds the Output child whose Num equals index; when present its attributes are
        /// overwritten, otherwise a fresh Output for that channel is appended. Any exception,
        /// including an index outside 0–7, is swallowed without a message.
        /// </summary>
        public void SetChannelXml(XElement el, int index)
        {
            try
            {
                XElement chanel = el.XPathSelectElement("Output[@Num='" + index + "']");
                if (chanel == null)
                    el.Add(Channels[index].GetXElement);
                else
                    Channels[index].SetXml(chanel);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Updates the DataSet element in place: the three flags are written first, then each of
        /// the eight channels is merged through SetChannelXml, so unrelated attributes or children
        /// already on the element survive.
        /// </summary>
        public void SetXml(XElement el)
        {
            try
            {
                // Check for a null XElement or if invalid arguments passed.
                if (el == null)
                    return;

                el.SetAttributeValue("DerivI", Convert.ToString(DerivedI).ToLower());
                el.SetAttributeValue("DerivU", Convert.ToString(DerivedU).ToLower());
                el.SetAttributeValue("NullUIPostOut", Convert.ToString(NullUIPostOut).ToLower());
                for (int i = 0; i < Channels.Length; i++)
                {
                    SetChannelXml(el, i);
                }
            }
            catch
            {
                MessageBox.Show("Ошибка формирования данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        #region base funcs

        /// <summary>
        /// Channels are compared pairwise with SVChanel's == operator, so a null in the same slot
        /// of both sets counts as equal, and the three flags must match exactly.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is SvDataSet))
                return false;

            for (int i = 0; i < Channels.Length; i++)
            {
                if (((SvDataSet)obj).Channels[i] != Channels[i])
                    return false;
            }
            if (((SvDataSet)obj).DerivedI != DerivedI)
                return false;
            if (((SvDataSet)obj).DerivedU != DerivedU)
                return false;
            if (((SvDataSet)obj).NullUIPostOut != NullUIPostOut)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(SvDataSet val1, SvDataSet val2)
        {
            if (ReferenceEquals(val1, null))
                return ReferenceEquals(val2, null);
            return val1.Equals(val2);
        }

        public static bool operator !=(SvDataSet val1, SvDataSet val2)
        {
            return !(val1 == val2);
        }

        #endregion

    }

    /// <summary>
    /// One output control block: network addressing, sample settings, the nominal values and the
    /// channel data set. Fields are public and are read and written directly by the serialization
    /// methods below.
    /// </summary>
    public class SvOut
    {
		#region Data_Fields

		public bool m_boEnable;               // Св-во активности подписки в потоке

		#region Sv_Settings

		public byte		m_byPortNum;          // Номер порта
		
		public ushort	m_uiAppId;            // Поле APP ID подписки

		public ushort	m_uiVLanId;           // Поле VLAN ID подписки

		public byte		m_byVLanPriority;     // Поле VLAN PRIORITY подписки

        public string   m_strId;              // Значение поля ID подписки            

        public string   m_strMAC;             // Значение поля MAC
            
        public uint     m_uiConfRev;          // Поле Configuration revision подписки
        
        public bool     m_boSmpSynchFromProg; // Св-во наличия синхронизации подписки
                                              // с передающего устройства
        
        public byte     m_bySmpSynch;         // Поле SmpSynch подписки
        
        public bool     m_boCommonQuality;    // Св-во совместного пользования Quality
        
        public uint     m_uiQuality;          // Значение совместного поля Quality
       

		/// <summary>
		/// Defaults to 80 both in the parameterless constructor and when the Rate attribute is
		/// missing or unreadable.
		/// </summary>
		public uint		m_uiRate;			  // Значение "Частота дискретизации"
		#endregion Sv_Settings

		#region Sv_nominalValues

		public NominalParams m_NomValues;

		#endregion

		#region Sv_DataSet

		public SvDataSet m_DataSet;

		#endregion

		#endregion

		#region Constructors

        /// <summary>
        /// Create SvOut object with default params
        /// </summary>
		public SvOut()
		{
			// These defaults are the same values the XML constructor falls back to for missing
			// attributes.
			m_boEnable = true;
			m_byPortNum = 0;
			m_strId = "RET61850_SV1";
			m_strMAC = "01-0C-CD-04-00-01";
			m_uiAppId = 0x4000;
			m_byVLanPriority = 4;
			m_uiVLanId = 0;
			m_boSmpSynchFromProg = false;
			m_bySmpSynch = 0x0;
			m_boCommonQuality = true;
			m_uiQuality = 0;
			m_uiConfRev = 1;
			m_uiRate = 80;
            m_NomValues = new NominalParams();
			m_DataSet = new SvDataSet();
		}

		public SvOut(System.Xml.Linq.XElement el)
		{
			try
			{
                System.Xml.Linq.XAttribute atr;

				atr = el.Attribute("Enable");
				// TryParse writes straight into the field and leaves false there on failure, so
				// the explicit assignment is what restores the default true; the same pattern
				// repeats for each numeric and boolean setting below.
				if ((atr == null) || (!bool.TryParse(atr.Value, out m_boEnable)))
					m_boEnable = true;

				atr = el.Attribute("PortNum");
				if ((atr == null) || (!byte.TryParse(atr.Value, out m_byPortNum)))
					m_byPortNum = 0;

				atr = el.Attribute("Id");
				m_strId = (atr != null) ? atr.Value : "RET61850_SV1";

				atr = el.Attribute("MAC-Address");
				m_strMAC = (atr != null) ? atr.Value : "01-0C-CD-04-00-01";

                atr = el.Attribute("APPID");
                if ((atr == null) || (!UInt16.TryParse(atr.Value, out m_uiAppId)))
                    m_uiAppId = 0x4000;

				atr = el.Attribute("VLAN-ID");
				if ((atr == null) || (!ushort.TryParse(atr.Value, out m_uiVLanId)))
					m_uiVLanId = 0;

				atr = el.Attribute("VLAN-PRIORITY");
				if ((atr == null) || (!byte.TryParse(atr.Value, out m_byVLanPriority)))
					m_byVLanPriority = 4;

                atr = el.Attribute("confRev");
				if ((atr == null) || (!UInt32.TryParse(atr.Value, out m_uiConfRev)))
					m_uiConfRev = 1;

                atr = el.Attribute("SmpSynchFromProg");
                if ((atr == null) || (!bool.TryParse(atr.Value, out m_boSmpSynchFromProg)))
                    m_boSmpSynchFromProg = false;

                // "SmpSynchFlaq" is also the name GetXElement and SetXml write, so all three
                // spellings must stay identical for a saved block to load back.
                atr = el.Attribute("SmpSynchFlaq");
                if ((atr == null) || (!byte.TryParse(atr.Value, out m_bySmpSynch)))
                    m_bySmpSynch = 0x0;

                atr = el.Attribute("CommonQuality");
				if ((atr == null) || (!bool.TryParse(atr.Value, out m_boCommonQuality)))
					m_boCommonQuality = true;

                atr = el.Attribute("Quality");
				if ((atr == null) || (!UInt32.TryParse(atr.Value, out m_uiQuality)))
					m_uiQuality = 0;

                atr = el.Attribute("Rate");
				if ((atr == null) || (!uint.TryParse(atr.Value, out m_uiRate)))
					m_uiRate = 80;

				// Nested parts are looked up by element name; a missing DataSet element hands null
				// to SvDataSet's constructor, which dereferences it and throws into the catch
				// below.
				m_NomValues = new NominalParams(el.Element("NominalValues"));

				m_DataSet = new SvDataSet(el.Element("DataSet"));

		    }
		    catch
		    {
			    // Returns with whatever was set before the failure; fields not yet reached keep
			    // their type defaults, so m_NomValues or m_DataSet can be null afterwards.
			    return ;
		    }
		}

		/// <summary>
		/// Initializes new SvOut object from specified SvOut object
		/// </summary>
		/// <param name="val">initialization value</param>
		public SvOut(SvOut val)
		{
			// Scalars and strings are copied directly, while the nominal values and data set are
			// rebuilt through their copy constructors so the two blocks do not share them.
			m_boEnable = val.m_boEnable;
			m_byPortNum = val.m_byPortNum;
			m_strId = val.m_strId;
			m_strMAC = val.m_strMAC;
			m_uiAppId = val.m_uiAppId;
			m_byVLanPriority = val.m_byVLanPriority;
			m_uiVLanId = val.m_uiVLanId;

            m_uiConfRev = val.m_uiConfRev;
            m_boSmpSynchFromProg = val.m_boSmpSynchFromProg;
            m_bySmpSynch = val.m_bySmpSynch;
            m_boCommonQuality = val.m_boCommonQuality;
            m_uiQuality = val.m_uiQuality;

			m_uiRate = val.m_uiRate;

            m_NomValues = new NominalParams(val.m_NomValues);

            m_DataSet = new SvDataSet(val.m_DataSet);
		}


		#endregion

        #region Functions
		// Memmbe finctions
		// Return XElement object
		public System.Xml.Linq.XElement GetXElement()
		{
            // Builds a fresh "SvCB" element whose attribute names mirror what the XML constructor
            // reads; the SmpSynchFromProg and CommonQuality flags are lowercased explicitly.
            System.Xml.Linq.XElement el = new XElement("SvCB",
											new XAttribute("Enable", m_boEnable),
											new XAttribute("PortNum", m_byPortNum),
											new XAttribute("Id", m_strId),
											new XAttribute("MAC-Address", m_strMAC),
											new XAttribute("APPID", m_uiAppId),
											new XAttribute("VLAN-ID", m_uiVLanId),
											new XAttribute("VLAN-PRIORITY", m_byVLanPriority),
											new XAttribute("confRev", m_uiConfRev),
											new XAttribute("SmpSynchFromProg", Convert.ToString(m_boSmpSynchFromProg).ToLower()),
											new XAttribute("SmpSynchFlaq", m_bySmpSynch),
											new XAttribute("CommonQuality", Convert.ToString(m_boCommonQuality).ToLower()),
											new XAttribute("Quality", m_uiQuality),
											new XAttribute("Rate", m_uiRate)
                                        );
            // The NominalValues child is added before the DataSet child; the reader finds both by
            // name, so this order is not required for loading.
            el.Add(m_NomValues.GetXElement());
            el.Add(m_DataSet.GetXElement);
			return el;
		}

		// Установка значения XML-данных из класса							
		public void SetXml(System.Xml.Linq.XElement el)
		{
			try
			{
				// Writes into an existing element instead of building a new one, so attributes and
				// children the block does not know about are kept.
				el.SetAttributeValue("Enable", Convert.ToString(m_boEnable).ToLower());
				el.SetAttributeValue("PortNum", m_byPortNum.ToString());
				el.SetAttributeValue("Id", m_strId);
				el.SetAttributeValue("MAC-Address", m_strMAC);
				el.SetAttributeValue("APPID", m_uiAppId.ToString());
				el.SetAttributeValue("VLAN-ID", m_uiVLanId.ToString());
				el.SetAttributeValue("VLAN-PRIORITY", m_byVLanPriority.ToString());
				el.SetAttributeValue("confRev", m_uiConfRev.ToString());
				el.SetAttributeValue("SmpSynchFromProg", Convert.ToString(m_boSmpSynchFromProg).ToLower());
				el.SetAttributeValue("SmpSynchFlaq", m_bySmpSynch.ToString());
				el.SetAttributeValue("CommonQuality", Convert.ToString(m_boCommonQuality).ToLower());
				el.SetAttributeValue("Quality", m_uiQuality.ToString());
				el.SetAttributeValue("Rate", m_uiRate.ToString());
				// Each nested part is merged into its existing child if there is one, otherwise a
				// newly built child is appended, so repeated saves do not duplicate the elements.
				System.Xml.Linq.XElement el_NomValues = el.Element("NominalValues");
				if (el_NomValues == null)
                    el.Add(m_NomValues.GetXElement());
				else
                    m_NomValues.SetXml(el_NomValues);				
				System.Xml.Linq.XElement el_DataSet = el.Element("DataSet");
				if (el_DataSet == null)
                    el.Add(m_DataSet.GetXElement);
				else
                    m_DataSet.SetXml(el_DataSet);
			}
			catch
			{
				// Unlike SvDataSet.SetXml, failures here are dropped silently and may leave the
				// element partly updated.
				return;
			}
		}

        /// <summary>
        /// Picks an Id and a MAC address that no SvCB child of elSvOut uses yet and stores them in
        /// this block. Both searches start at 1 and take the first free number; the fields change
        /// only after both searches finish, and an exception such as a null elSvOut returns false
        /// with them untouched.
        /// </summary>
        public bool SetNextVal(System.Xml.Linq.XElement elSvOut)
        {
            try
            {
                string StringConstant = "RET61850_SV";
                string MacConstant = "01-0C-CD-04-00-";
                string id = "01-0C-CD-04-00-01";
                string mac = "RET61850_SV1";
                uint val = 1;
                for (; val <= uint.MaxValue; val++)
                {
                    // Candidates are the prefix plus a decimal number: if RET61850_SV1 and
                    // RET61850_SV2 are taken, the result is RET61850_SV3.
                    id = StringConstant + val;
                    if (elSvOut.XPathSelectElement("SvCB" + "[@Id='" + id + "']") == null)
                        break;   // Only undefined Id gotten
                }

                val = 1;
                for (; val <= uint.MaxValue; val++)
                {
                    // The last part is val in uppercase hex padded to two digits: 1 gives "01", 10
                    // gives "0A", 255 gives "FF", and 256 gives "100".
                    mac = (MacConstant + String.Format("{0:X2}", val));
                    if (elSvOut.XPathSelectElement("SvCB" + "[@MAC-Address='" + mac + "']") == null)
                        break;   // Only undefined MAC gotten
                }

                m_strId = id;
                m_strMAC = mac;
                return true;
            }
            catch
            {
                return false ;
            }
        }


        #endregion

        #region base funcs

        /// <summary>
        /// Compares every setting, then the nominal values with NominalParams' != operator and the
        /// data set with SvDataSet's, which descends to the individual channels.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is SvOut))
                return false;

            if (((SvOut) obj).m_boEnable != m_boEnable)
                return false;
            if (((SvOut) obj).m_byPortNum != m_byPortNum)
                return false;
            if (((SvOut) obj).m_strId != m_strId)
                return false;
            if (((SvOut) obj).m_strMAC != m_strMAC)
                return false;
            if (((SvOut) obj).m_uiAppId != m_uiAppId)
                return false;
            if (((SvOut) obj).m_byVLanPriority != m_byVLanPriority)
                return false;
            if (((SvOut) obj).m_uiVLanId != m_uiVLanId)
                return false;
            if (((SvOut) obj).m_uiConfRev != m_uiConfRev)
                return false;
            if (((SvOut) obj).m_uiRate != m_uiRate)
                return false;

            if (((SvOut) obj).m_boSmpSynchFromProg != m_boSmpSynchFromProg)
                return false;
            if (((SvOut) obj).m_bySmpSynch != m_bySmpSynch)
                return false;
            if (((SvOut) obj).m_boCommonQuality != m_boCommonQuality)
                return false;
            if (((SvOut) obj).m_uiQuality != m_uiQuality)
                return false;

            if (((SvOut) obj).m_NomValues != m_NomValues)
                return false;

            if (((SvOut) obj).m_DataSet != m_DataSet)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(SvOut val1, SvOut val2)
        {
            if (ReferenceEquals(val1, null))
                return ReferenceEquals(val2, null);
            return val1.Equals(val2);
        }

        public static bool operator !=(SvOut val1, SvOut val2)
        {
            return !(val1 == val2);
        }

        #endregion

    }

	/// <summary>
	/// Keeps the SvCB blocks of one parent element as a list of SvOut objects in document order.
	/// </summary>
	public class LislOfSVOuts
	{
		public List<SvOut> m_listSV;

		public LislOfSVOuts()
		{
			m_listSV = new List<SvOut>();
		}

		public LislOfSVOuts(System.Xml.Linq.XElement el)
		{
            try
            {
                // The list is created before the null check, so a null element still yields an
                // empty list; exceptions while reading blocks are swallowed, keeping the blocks
                // already added.
                m_listSV = new List<SvOut>();
                if (el == null)  // нет данных
                    return;
                // Elements returns only direct children named SvCB, so blocks nested deeper are
                // not read.
                System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> svCBsEl = el.Elements("SvCB");
                foreach (System.Xml.Linq.XElement svEl in svCBsEl)
                    m_listSV.Add(new SvOut(svEl));
            }
            catch
            {

            }
		}

		#region Memmbers

        #region base funcs

        /// <summary>
        /// Lists are equal only with the same count and pairwise equal blocks at each position, so
        /// the same blocks in a different order compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is LislOfSVOuts))
                return false;

            if (((LislOfSVOuts) obj).m_listSV.Count != m_listSV.Count)
                return false;

            for (int i = 0; i < m_listSV.Count; i++)
            {
                if (((LislOfSVOuts) obj).m_listSV[i] != m_listSV[i])
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(LislOfSVOuts val1, LislOfSVOuts val2)
        {
            if (ReferenceEquals(val1, null))
                return ReferenceEquals(val2, null);
            return val1.Equals(val2);
        }

        public static bool operator !=(LislOfSVOuts val1, LislOfSVOuts val2)
        {
            return !(val1 == val2);
        }

        #endregion
		#endregion
	}
}

/*
 * Holds the result of pinging one device and converts it to and from XML. The fields are set only
 * by the full constructor or by ReadXml. XSerialize runs XmlSerializer, which wraps the WriteXml
 * output in a root element named after the runtime type. XDeserialize checks that name, and
 * FromXElement replays the element through a reader into ReadXml, which passes each child element
 * to ParseXmlElement.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace QuaneDor.Info.Find
{
	public class RetomPingReplay : IXmlSerializable
	{
		private Guid m_pGuid;

		/// <summary>
		/// Null means unknown; it is written as an empty IsAssociated element and read back as
		/// null.
		/// </summary>
		private bool? m_bIsAssociated;

		private long m_lRoundtripTime;

		private IPStatus m_pIPStatus;

		private RetomStatusEnum m_pRetomStatus;

		private IPAddress m_pClientIPAddress;

		private IPAddress m_pClientNetMask;

		private IPAddress m_pClientGatway;

		private string m_sClientHW;

		public Guid GUID
		{
			get
			{
				return this.m_pGuid;
			}
		}

		public bool? IsAssociated
		{
			get
			{
				return this.m_bIsAssociated;
			}
		}

		public long RoundtripTime
		{
			get
			{
				return this.m_lRoundtripTime;
			}
		}

		public IPStatus Status
		{
			get
			{
				return this.m_pIPStatus;
			}
		}

		public RetomStatusEnum RetomStatus
		{
			get
			{
				return this.m_pRetomStatus;
			}
		}

		public IPAddress ClientIPAddress
		{
			get
			{
				return this.m_pClientIPAddress;
			}
		}

		public IPAddress ClientNetMask
		{
			get
			{
				return this.m_pClientNetMask;
			}
		}

		public IPAddress ClientGatway
		{
			get
			{
				return this.m_pClientGatway;
			}
		}

		public string ClientHW
		{
			get
			{
				return this.m_sClientHW;
			}
		}

		/// <summary>
		/// Required by XmlSerializer and XDeserialize; leaves every field at its default.
		/// </summary>
		public RetomPingReplay()
		{
		}

		public RetomPingReplay(Guid retomGuid, bool? isAssociated, long roundtripTime, IPStatus status, IPAddress clientIPAddress, IPAddress clientNetMask, IPAddress clientGatway, string HW, RetomStatusEnum retomStatus) : this()
		{
			this.m_pGuid = retomGuid;
			this.m_bIsAssociated = isAssociated;
			this.m_lRoundtripTime = roundtripTime;
			this.m_pIPStatus = status;
			this.m_pRetomStatus = retomStatus;
			this.m_pClientIPAddress = clientIPAddress;
			this.m_pClientNetMask = clientNetMask;
			this.m_pClientGatway = clientGatway;
			this.m_sClientHW = HW;
		}

		/// <summary>
		/// Writes into the root element the caller has already opened, so the GUID becomes its
		/// attribute. Null address and hardware fields are left out, and ReadXml keeps them null
		/// when they are absent.
		/// </summary>
		public virtual void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("GUID", this.GUID.ToString());
			writer.WriteStartElement("IsAssociated");
			if (this.IsAssociated.HasValue)
			{
				writer.WriteString(XmlConvert.ToString(this.IsAssociated.Value));
			}
			writer.WriteEndElement();
			writer.WriteElementString("RoundtripTime", Convert.ToString(this.RoundtripTime));
			writer.WriteElementString("Status", this.Status.ToString());
			writer.WriteElementString("RetomStatus", this.RetomStatus.ToString());
			if (this.ClientIPAddress != null)
			{
				writer.WriteElementString("ClientIPAddress", this.ClientIPAddress.ToString());
			}
			if (this.ClientNetMask != null)
			{
				writer.WriteElementString("ClientNetMask", this.ClientNetMask.ToString());
			}
			if (this.ClientGatway != null)
			{
				writer.WriteElementString("ClientGatway", this.ClientGatway.ToString());
			}
			if (this.ClientHW != null)
			{
				writer.WriteElementString("ClientHW", this.ClientHW.ToString());
			}
		}

		/// <summary>
		/// On the first pass the reader is on the root itself, which ParseXmlElement's default
		/// branch steps into. Each child is then consumed until the root's end element, which is
		/// read past so the caller resumes after it. An empty root ends the loop after that first
		/// step.
		/// </summary>
		public virtual void ReadXml(XmlReader reader)
		{
			reader.MoveToContent();
			string localName = reader.LocalName;
			// A missing or malformed attribute leaves the GUID as Guid.Empty.
			Guid.TryParse(reader.GetAttribute("GUID"), out this.m_pGuid);
			bool isEmptyElement = reader.IsEmptyElement;
			do
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					this.ParseXmlElement(reader);
				}
				else
				{
					reader.Read();
				}
				if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName.Equals(localName))
				{
					break;
				}
			}
			while (!isEmptyElement && reader.NodeType != XmlNodeType.None);
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				reader.Read();
			}
		}

		/// <summary>
		/// Matches names after lower-casing, so case is ignored. Each branch leaves the reader past
		/// the element: ReadElementContentAs* reads through the end tag and empty elements are
		/// skipped with Read. Unknown names only step inside, so their children come back through
		/// this method.
		/// </summary>
		protected virtual void ParseXmlElement(XmlReader reader)
		{
			switch (reader.LocalName.ToLower())
			{
				case "isassociated":
					if (!reader.IsEmptyElement)
					{
						// Parsed as an xsd boolean, matching the true/false text that XmlConvert
						// writes in WriteXml.
						this.m_bIsAssociated = new bool?(reader.ReadElementContentAsBoolean());
						return;
					}
					reader.Read();
					this.m_bIsAssociated = null;
					return;
				case "roundtriptime":
					this.m_lRoundtripTime = reader.ReadElementContentAsLong();
					return;
				case "status":
					// Text that is neither an IPStatus name nor a number becomes Unknown instead
					// of throwing.
					if (!Enum.TryParse<IPStatus>(reader.ReadElementContentAsString(), out this.m_pIPStatus))
					{
						this.m_pIPStatus = IPStatus.Unknown;
					}
					return;
				case "retomstatus":
					if (!Enum.TryParse<RetomStatusEnum>(reader.ReadElementContentAsString(), out this.m_pRetomStatus))
					{
						this.m_pRetomStatus = RetomStatusEnum.Unknown;
					}
					return;
				case "clientipaddress":
					if (!reader.IsEmptyElement)
					{
						// IPAddress.Parse throws FormatException on text that is not an address.
						this.m_pClientIPAddress = IPAddress.Parse(reader.ReadElementContentAsString());
					}
					else
					{
						reader.Read();
					}
					return;
				case "clientnetmask":
					if (!reader.IsEmptyElement)
					{
						this.m_pClientNetMask = IPAddress.Parse(reader.ReadElementContentAsString());
					}
					else
					{
						reader.Read();
					}
					return;
				case "clientgatway":
					if (!reader.IsEmptyElement)
					{
						this.m_pClientGatway = IPAddress.Parse(reader.ReadElementContentAsString());
					}
					else
					{
						reader.Read();
					}
					return;
				case "clienthw":
					if (!reader.IsEmptyElement)
					{
						this.m_sClientHW = reader.ReadElementContentAsString();
					}
					else
					{
						reader.Read();
					}
					return;
				default:
					reader.Read();
					return;
			}
		}

		public virtual XmlSchema GetSchema()
		{
			return null;
		}

		public XElement XSerialize()
		{
			XElement result;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				XmlSerializer xmlSerializer = new XmlSerializer(base.GetType());
				xmlSerializer.Serialize(memoryStream, this);
				memoryStream.Position = 0L;
				using (XmlReader xmlReader = XmlReader.Create(memoryStream))
				{
					result = XElement.Load(xmlReader);
				}
			}
			return result;
		}

		public static RetomPingReplay XDeserialize(XElement query)
		{
			// Accepts only an element named RetomPingReplay, in any letter case; null or any other
			// name yields null.
			if (query == null || !query.Name.LocalName.ToLower().Equals("retompingreplay"))
			{
				return null;
			}
			RetomPingReplay retomPingReplay = new RetomPingReplay();
			retomPingReplay.FromXElement(query);
			return retomPingReplay;
		}

		/// <summary>
		/// Copies the element into a UTF-8 stream without a declaration or indentation, then reads
		/// it back with whitespace ignored so that whitespace nodes never reach ReadXml.
		/// </summary>
		public void FromXElement(XElement xml)
		{
			MemoryStream memoryStream = new MemoryStream();
			XmlWriterSettings xmlWriterSettings = new XmlWriterSettings
			{
				OmitXmlDeclaration = true,
				Indent = false,
				Encoding = Encoding.UTF8
			};
			XmlWriter xmlWriter = XmlWriter.Create(memoryStream, xmlWriterSettings);
			using (xmlWriter)
			{
				xml.WriteTo(xmlWriter);
			}
			memoryStream.Position = 0L;
			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings
			{
				IgnoreWhitespace = true
			};
			XmlReader r = XmlReader.Create(memoryStream, xmlReaderSettings);
			using (r)
			{
				r.MoveToContent();
				this.ReadXml(r);
			}
		}

		public XElement ToXElement()
		{
			return this.XSerialize();
		}
	}
}

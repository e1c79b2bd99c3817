/*
 * Base for the XML-mapped types. ReadXml walks one element, passing each attribute to
 * ParseXmlAttributes and each node inside to ParseXmlElement. Subclasses override these by name.
 * XSerialize wraps WriteXml in a start and end tag named TagName. Static helpers read the current
 * attribute's text as bool, int, double or string, logging and returning null when it fails to
 * parse. XDeserialize builds a T through its parameterless constructor and runs ReadXml, so a
 * child reader leaves the shared reader past the child's end tag.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Globalization;
using RetBase.Log;

namespace QuaneDor.Driver {
	public abstract class Serializable : ISerializable, IXmlSerializable {
		/// <summary>
		/// Shared by all subclasses so that doubles use '.' as the decimal separator on both write
		/// and read.
		/// </summary>
		protected static NumberFormatInfo double_provider = new NumberFormatInfo() { NumberDecimalSeparator = "." };

		/// <summary>
		/// Defaults to the class name; subclasses override it so the written tag matches the name
		/// their parent's ParseXmlElement looks for.
		/// </summary>
		protected virtual string TagName { get { return GetType().Name; } }

		#region ISerializable Members

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
		}

		#endregion

		#region IXmlSerializable Members
		public virtual void WriteXml(XmlWriter writer) {
		}

		public virtual void ReadXml(XmlReader reader) {
			reader.MoveToContent();
			string thisElementName = reader.LocalName;
			bool isEmpty = reader.IsEmptyElement;

			if (reader.HasAttributes) {
				ReadXmlAttribute(reader);
				// After the attributes, the reader sits on the last attribute. For an empty
				// element it returns to the element, so the loop below hands the element itself to
				// ParseXmlElement once and then stops.
				if (isEmpty)
					reader.MoveToElement();
			}
			do {
				// On the first pass the reader can be on this element's own start tag. Overrides
				// therefore send their own name to a path that only advances the reader.
				if (reader.NodeType == XmlNodeType.Element)
					ParseXmlElement(reader);
				else
					reader.Read();

				// Stops at the first end tag with this element's local name.
				if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName.Equals(thisElementName))
					break;
			} while (!isEmpty && reader.NodeType != XmlNodeType.None);
			// Consumes this element's end tag so the caller's reader is positioned after the
			// element.
			if (reader.NodeType == XmlNodeType.EndElement)
				reader.Read();
		}
		protected virtual void ParseXmlElement(XmlReader reader) {
			reader.Read();
		}

		protected virtual bool ReadXmlAttribute(XmlReader reader) {
			// Returns true when attributes were read. ReadXml calls this only when HasAttributes
			// is set, so the empty-element branch below does not run from there.
			if(reader.HasAttributes) {
				reader.MoveToAttribute(0);
				do {
					ParseXmlAttributes(reader);
				} while (reader.MoveToNextAttribute());
				return true;
			}
			if (reader.IsEmptyElement)
				ParseXmlElement(reader);
			return false;
		}

		protected virtual void ParseXmlAttributes(XmlReader reader) {
		}

		public virtual XmlSchema GetSchema() {
			return null;
		}
		#endregion

		#region Serializable data read function
		internal static bool? ReadAttributeValueAsBool(XmlReader reader) {
			bool? result = null;

			if (!reader.IsEmptyElement) {
				// Walks the text nodes of the current attribute value, keeping the last one
				// parsed. Text is read as an integer with nonzero meaning true; "yes" throws,
				// which is logged, and the result is null.
				while (reader.ReadAttributeValue()) {
					if (reader.NodeType == XmlNodeType.Text)
						try {
							result = Convert.ToInt32(reader.Value) != 0;
						} catch (Exception ex) {
							result = null;
							Logging.LogWriteException<Serializable>(ex);
						}
				}
			}

			return result;
		}

		internal static int? ReadAttributeValueAsInt(XmlReader reader) {
			int? result = null;

			if (!reader.IsEmptyElement) {
				while (reader.ReadAttributeValue()) {
					if (reader.NodeType == XmlNodeType.Text)
						try {
							result = Convert.ToInt32(reader.Value);
						} catch (Exception ex) {
							result = null;
							Logging.LogWriteException<Serializable>(ex);
						}
				}
			}

			return result;
		}

		internal static double? ReadAttributeValueAsDouble(XmlReader reader) {
			double? result = null;

			if (!reader.IsEmptyElement) {
				while (reader.ReadAttributeValue()) {
					if (reader.NodeType == XmlNodeType.Text)
						try {
							// "2.5" gives 2.5 here whatever the current culture, because of
							// double_provider.
							result = Convert.ToDouble(reader.Value, double_provider);
						} catch (Exception ex) {
							result = null;
							Logging.LogWriteException<Serializable>(ex);
						}
				}
			}

			return result;
		}

		internal static string ReadAttributeValueAsString(XmlReader reader) {
			string result = null;

			if (!reader.IsEmptyElement) {
				while (reader.ReadAttributeValue()) {
					if (reader.NodeType == XmlNodeType.Text)
						try {
							result = reader.Value;
						} catch (Exception ex) {
							result = null;
							Logging.LogWriteException<Serializable>(ex);
						}
				}
			}

			return result;
		}

		internal static T XDeserialize<T>(XmlReader reader) where T: Serializable {
			// An empty element without attributes gives null, so the parent's field stays null.
			if (reader.IsEmptyElement && !reader.HasAttributes)
				return null;

			try {
				// Any failure, including a T without a public parameterless constructor, is caught
				// and returns null without logging.
				T data = (T)typeof(T).GetConstructor(new Type[0]).Invoke(new object[0]);
				data.ReadXml(reader);
				return data;
			} catch {
				return null;
			}
		}

		public void XSerialize(XmlWriter writer) {
			// WriteXml overrides run between these tags, so they must write attributes before any
			// child elements.
			writer.WriteStartElement(TagName);
			WriteXml(writer);
			writer.WriteEndElement();
		}
		#endregion
	}
}

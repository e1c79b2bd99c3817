/*
 * Models a device status snapshot read from XML: an optional status bar text and an Emergency
 * block, which holds a System part (connection timeout and six power flags) and an Analog part (a
 * list of output channels). Every nested class derives from Serializable: WriteXml emits known
 * values as attributes and nested objects through XSerialize, and Serializable.ReadXml dispatches
 * attributes and child elements to the ParseXmlAttributes and ParseXmlElement overrides. These
 * overrides match on the lowercased local name. Values never seen in the XML stay null.
 * Deserialize is the entry point from a string. If parsing fails partway, it logs the exception
 * and returns the partly filled object.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RetBase.Log;

namespace QuaneDor.Driver {
	/// <summary>
	/// TagName is not overridden here, so the base default gives the root tag the type name
	/// EmergencyStateRetom.
	/// </summary>
	public sealed class EmergencyStateRetom : Serializable {
		#region EmergencyState - status bar представляет собой перечень сообщений об измение состояния о работе устройства
		/// <summary>
		/// Set only when ParseXmlElement meets a statusbar child; otherwise it stays null.
		/// </summary>
		private StatusBar _status_bar;
		public StatusBar StatusBarInfo { get { return _status_bar; } }

		public class StatusBar : Serializable {
			private string _info;
			public string Info { get { return _info; } }

			#region Serializable realization
			#region Serializable override
			public override void WriteXml(XmlWriter writer) {
				// Attributes must be written before any child content on the writer, so Info is
				// written before the base call.
				if (_info != null) writer.WriteAttributeString("Info", _info);
				base.WriteXml(writer);
			}

			protected override void ParseXmlElement(XmlReader reader) {
				// Both branches defer to the base, which advances by one node, so children of
				// StatusBar are stepped over rather than read.
				switch (reader.LocalName.ToLower()) {
					case "statusbar":
						base.ParseXmlElement(reader);
						break;
					default:
						base.ParseXmlElement(reader);
						break;
				}
			}

			protected override void ParseXmlAttributes(XmlReader reader) {
				switch (reader.LocalName.ToLower()) {
					case "info":
						// Takes the text of the current attribute; null if it has no text node.
						_info = ReadAttributeValueAsString(reader);
						break;
					default:
						base.ParseXmlAttributes(reader);
						break;
				}
			}

			protected override string TagName {
				get { return "StatusBar"; }
			}
			#endregion
			#endregion
		}
		#endregion

		#region EmergencyState - описывают состояние устройства
		private Emergency _emergency;
		public Emergency EmergencyInfo { get { return _emergency; } }

		public class Emergency : Serializable {
			private EmergencySystem _system;
			private EmergencyAnalog _analog;

			public EmergencySystem System { get { return _system; } }
			public EmergencyAnalog Analog { get { return _analog; } }

			#region IXmlSerializable Members
			public override void WriteXml(XmlWriter writer) {
				// The base writes nothing, so the element holds only its System and Analog
				// children, each written only when present.
				base.WriteXml(writer);
				if (_system != null) _system.XSerialize(writer);
				if (_analog != null) _analog.XSerialize(writer);
			}

			protected override void ParseXmlElement(XmlReader reader) {
				switch (reader.LocalName.ToLower()) {
					case "system":
						// System and Analog are read through ReadSubtree, so XDeserialize gets a
						// reader scoped to that one element; Connect and Power below pass the
						// shared reader instead.
						_system = XDeserialize<EmergencySystem>(reader.ReadSubtree());
						break;
					case "analog":
						_analog = XDeserialize<EmergencyAnalog>(reader.ReadSubtree());
						break;
					default:
						base.ParseXmlElement(reader);
						break;
				}
			}

			protected override string TagName {
				get { return "Emergency"; }
			}
			#endregion
		}
		#endregion

		#region EmergencySystem - системные ошибки модуля
		/// <summary>
		/// Groups the connection and power error states of the module.
		/// </summary>
		public class EmergencySystem : Serializable {
			private EmergencyConnect _connect;
			private EmergencyPower _power;

			public EmergencyConnect Connect { get { return _connect; } }
			public EmergencyPower Power { get { return _power; } }

			#region ISerializable Members
			public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			}
			#endregion

			#region IXmlSerializable Members
			public override void WriteXml(XmlWriter writer) {
				base.WriteXml(writer);
				if (_connect != null) _connect.XSerialize(writer);
				if (_power != null) _power.XSerialize(writer);
			}

			protected override void ParseXmlElement(XmlReader reader) {
				switch (reader.LocalName.ToLower()) {
					case "connect":
						// ReadXml on the child consumes through the child's end tag, leaving the
						// shared reader on the next node for the parent loop.
						_connect = XDeserialize<EmergencyConnect>(reader);
						break;
					case "power":
						_power = XDeserialize<EmergencyPower>(reader);
						break;

					default:
						base.ParseXmlElement(reader);
						break;
				}
			}

			protected override string TagName {
				get { return "System"; }
			}
			#endregion
		}

		#region EmergencyConnect - наличие соединения с изделием
		public class EmergencyConnect : Serializable {
			/// <summary>
			/// Null means the TimeOut attribute was absent or its text did not parse as an integer.
			/// </summary>
			private bool? _time_out = null;
			public bool? TimeOut { get { return _time_out; } }

			#region ISerializable Members
			public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			}
			#endregion

			#region IXmlSerializable Members
			public override void WriteXml(XmlWriter writer) {
				if (_time_out != null) writer.WriteAttributeString("TimeOut", _time_out.ToString());
				base.WriteXml(writer);
			}

			protected override void ParseXmlElement(XmlReader reader) {
				switch (reader.LocalName.ToLower()) {
					// The case for the element's own name exists because ReadXml can hand the
					// element itself to ParseXmlElement; the base then reads past it.
					case "connect":
						base.ParseXmlElement(reader);
						break;
					default:
						base.ParseXmlElement(reader);
						break;
				}
			}

			protected override void ParseXmlAttributes(XmlReader reader) {
				switch (reader.LocalName.ToLower()) {
					case "timeout":
						// Parsed as an integer, with any nonzero value meaning true: "1" gives
						// true and "0" gives false.
						_time_out = ReadAttributeValueAsBool(reader);
						break;
					default:
						base.ParseXmlAttributes(reader);
						break;
				}
			}

			protected override string TagName {
				get { return "Connect"; }
			}
			#endregion
		}
		#endregion

		#region EmergencyPower - наличие питания на изделии
		/// <summary>
		/// Six nullable power flags, each read from and written to its own attribute.
		/// </summary>
		public class EmergencyPower : Serializable {
			private bool? _redButton = null;
			private bool? _oper_off = null;
			private bool? _switch_off = null;
			private bool? _overheat = null;
			private bool? _over_14A = null;
			private bool? _over_20A = null;

			public bool? RedButton { get { return _redButton; } }
			public bool? OperOff { get { return _oper_off; } }
			public bool? SwitchOff { get { return _switch_off; } }
			public bool? Overheat { get { return _overheat; } }
			public bool? Over14A { get { return _over_14A; } }
			public bool? Over20A { get { return _over_20A; } }

			#region ISerializable Members
			public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			}
			#endregion

			#region IXmlSerializable Members
			/// <summary>
			/// Each flag is written only when known. The attribute names are the mixed-case forms
			/// of the lowercase cases in ParseXmlAttributes.
			/// </summary>
			public override void WriteXml(XmlWriter writer) {
				if (_redButton != null) writer.WriteAttributeString("RedButton", _redButton.ToString());
				if (_oper_off != null) writer.WriteAttributeString("OperOff", _oper_off.ToString());
				if (_switch_off != null) writer.WriteAttributeString("SwitchOff", _switch_off.ToString());
				if (_overheat != null) writer.WriteAttributeString("Overheat", _overheat.ToString());
				if (_over_14A != null) writer.WriteAttributeString("Over14A", _over_14A.ToString());
				if (_over_20A != null) writer.WriteAttributeString("Over20A", _over_20A.ToString());
				base.WriteXml(writer);
			}

			protected override void ParseXmlElement(XmlReader reader) {
				switch (reader.LocalName.ToLower()) {
					case "power":
						base.ParseXmlElement(reader);
						break;
					default:
						base.ParseXmlElement(reader);
						break;
				}
			}

			protected override void ParseXmlAttributes(XmlReader reader) {
				// Attribute names match case-insensitively because LocalName is lowercased before
				// the switch.
				switch (reader.LocalName.ToLower()) {
					case "redbutton":
						_redButton = ReadAttributeValueAsBool(reader);
						break;
					case "operoff":
						_oper_off = ReadAttributeValueAsBool(reader);
						break;
					case "switchoff":
						_switch_off = ReadAttributeValueAsBool(reader);
						break;
					case "overheat":
						_overheat = ReadAttributeValueAsBool(reader);
						break;
					case "over14a":
						_over_14A = ReadAttributeValueAsBool(reader);
						break;
					case "over20a":
						_over_20A = ReadAttributeValueAsBool(reader);
						break;

					default:
						base.ParseXmlAttributes(reader);
						break;
				}
			}

			protected override string TagName {
				get { return "Power"; }
			}
			#endregion
		}

		#endregion
		#endregion

		#region EmergencyState
		/// <summary>
		/// Holds the analog output channels, serialized inside an Outputs wrapper element.
		/// </summary>
		public class EmergencyAnalog : Serializable {
			private IList<EmergencyAnalogOutput> _outputs;

			public IList<EmergencyAnalogOutput> Outputs { get { return _outputs; } }

			public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			}

			public override void WriteXml(XmlWriter writer) {
				base.WriteXml(writer);
				// A null list writes no wrapper, while an empty list writes an empty Outputs
				// element.
				if (_outputs != null) {
					writer.WriteStartElement("Outputs");
					foreach (var output in _outputs)
						output.XSerialize(writer);
					writer.WriteEndElement();
				}
			}

			protected override void ParseXmlElement(XmlReader reader) {
				switch (reader.LocalName.ToLower()) {
					case "outputs":
						// An empty Outputs element sets the list to null rather than to an empty
						// list, so it is not written back on the next WriteXml.
						if (reader.IsEmptyElement) _outputs = null;
						else {
							_outputs = new List<EmergencyAnalogOutput>();
							var subreader = reader.ReadSubtree();
							subreader.MoveToContent();
							// Steps past the Outputs start tag so the loop begins at its first
							// child.
							subreader.Read();
							do {
								// Each child element re-enters this same method. For Outputs
								// holding two Output elements, each hits the output case, is
								// deserialized, and is appended, until the closing Outputs tag
								// stops the loop.
								if (subreader.NodeType == XmlNodeType.Element)
									ParseXmlElement(subreader);
								else
									subreader.Read();
								if (subreader.NodeType == XmlNodeType.EndElement && subreader.LocalName.ToLower().Equals("outputs"))
									break;
							} while (subreader.NodeType != XmlNodeType.None);
						}
						break;
					case "output":
						var data = XDeserialize<EmergencyAnalogOutput>(reader);
						// An Output met before any Outputs wrapper is consumed but dropped because
						// the list is still null. An empty Output without attributes yields null
						// from XDeserialize and is skipped.
						if (data != null && _outputs != null)
							_outputs.Add(data);
						break;
					default:
						base.ParseXmlElement(reader);
						break;
				}
			}

			protected override string TagName {
				get { return "Analog"; }
			}
		}

		/// <summary>
		/// One analog output channel: integer identifiers, status flags and the amplitude, angle
		/// and frequency values.
		/// </summary>
		public class EmergencyAnalogOutput : Serializable {
			#region Fields
			private int? _index = null;
			private int? _type = null;
			private int? _phase = null;
			private bool? _overheat = null;
			private bool? _extern_voltage = null;
			private bool? _u_power = null;
			private bool? _overload = null;
			private double? _amp = null;
			private double? _angle = null;
			private double? _freq = null;
			private bool? _enabled = null;
			#endregion

			#region Properties
			public int? Index { get { return _index; } }
			public int? Type { get { return _type; } }
			public int? Phase { get { return _phase; } }
			public bool? Overheat { get { return _overheat; } }
			public bool? ExternVoltage { get { return _extern_voltage; } }
			public bool? Upower { get { return _u_power; } }
			public bool? Overload { get { return _overload; } }
			public double? Amp { get { return _amp; } }
			public double? Angle { get { return _angle; } }
			public double? Freq { get { return _freq; } }
			public bool? Enabled { get { return _enabled; } }
			#endregion

			#region ISerializable Members
			public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			}
			#endregion

			#region IXmlSerializable Members
			public override void WriteXml(XmlWriter writer) {
				if (_index != null) writer.WriteAttributeString("Index", _index.ToString());
				if (_type != null) writer.WriteAttributeString("Type", _type.ToString());
				if (_phase != null) writer.WriteAttributeString("Phase", _phase.ToString());
				if (_overheat != null) writer.WriteAttributeString("Overheat", _overheat.ToString());
				if (_extern_voltage != null) writer.WriteAttributeString("ExternVoltage", _extern_voltage.ToString());
				if (_u_power != null) writer.WriteAttributeString("Upower", _u_power.ToString());
				if (_overload != null) writer.WriteAttributeString("Overload", _overload.ToString());
				// Doubles are written with the '.' separator from double_provider, so
				// ReadAttributeValueAsDouble reads them back under any current culture.
				if (_amp != null) writer.WriteAttributeString("Amp", Convert.ToString(_amp, double_provider));
				if (_angle != null) writer.WriteAttributeString("Angle", Convert.ToString(_angle, double_provider));
				if (_freq != null) writer.WriteAttributeString("Freq", Convert.ToString(_freq, double_provider));
				if (_enabled != null) writer.WriteAttributeString("Enabled", _enabled.ToString());
				base.WriteXml(writer);
			}

			protected override void ParseXmlElement(XmlReader reader) {
				switch (reader.LocalName.ToLower()) {
					case "output":
						base.ParseXmlElement(reader);
						break;
					default:
						base.ParseXmlElement(reader);
						break;
				}
			}

			protected override void ParseXmlAttributes(XmlReader reader) {
				switch (reader.LocalName.ToLower()) {
					case "index":
						_index = ReadAttributeValueAsInt(reader);
						break;
					case "type":
						_type = ReadAttributeValueAsInt(reader);
						break;
					case "phase":
						_phase = ReadAttributeValueAsInt(reader);
						break;
					case "overheat":
						_overheat = ReadAttributeValueAsBool(reader);
						break;
					case "externvoltage":
						_extern_voltage = ReadAttributeValueAsBool(reader);
						break;
					case "upower":
						_u_power = ReadAttributeValueAsBool(reader);
						break;
					case "overload":
						_overload = ReadAttributeValueAsBool(reader);
						break;
					case "amp":
						_amp = ReadAttributeValueAsDouble(reader);
						break;
					case "angle":
						_angle = ReadAttributeValueAsDouble(reader);
						break;
					case "freq":
						_freq = ReadAttributeValueAsDouble(reader);
						break;
					case "enabled":
						_enabled = ReadAttributeValueAsBool(reader);
						break;
					default:
						base.ParseXmlAttributes(reader);
						break;
				}
			}

			protected override string TagName {
				get { return "Output"; }
			}
			#endregion
			public string ToString() {
				// The placeholders select arguments by index, so the text order differs from the
				// argument order: {3} is the index, {5} the type, {4} the phase. Null values print
				// as empty text.
				return string.Format("<{0} Index='{3}' Type='{5}' Phase='{4}' Amp='{1}' Angle='{2}' Freq='{6}'>", GetType().Name, _amp, _angle, _index, _phase, _type, _freq);
			}
		}
		#endregion

		#region Common
		public EmergencyStateRetom() { }
		public static EmergencyStateRetom Deserialize(string strXML) {
			// A null or empty string gives null. Any other input returns an object, even when the
			// XML is malformed.
			if (string.IsNullOrEmpty(strXML)) return null;
			var data = new EmergencyStateRetom();

			XmlReader reader;
			try {
				reader = XmlReader.Create(new System.IO.StringReader(strXML));
				// MoveToContent skips the declaration and whitespace, so ReadXml starts on the
				// root element.
				reader.MoveToElement();
				reader.MoveToContent();
				data.ReadXml(reader);
			} catch (Exception ex) { Logging.LogWriteException<RetomDriver>(ex); }

			return data;
		}

		public override void WriteXml(XmlWriter writer) {
			// The base writes nothing; only the StatusBar and Emergency children are emitted, each
			// when present.
			base.WriteXml(writer);

			if (_status_bar != null) _status_bar.XSerialize(writer);
			if (_emergency != null) _emergency.XSerialize(writer);
		}

		protected override void ParseXmlElement(XmlReader reader) {
			switch (reader.LocalName.ToLower()) {
				case "statusbar":
					_status_bar = XDeserialize<StatusBar>(reader);
					break;
				case "emergency":
					_emergency = XDeserialize<Emergency>(reader);
					break;
				default:
					// An unknown child is advanced past one node at a time, as the base does.
					reader.Read();
					break;
			}
		}
		#endregion
	}
}

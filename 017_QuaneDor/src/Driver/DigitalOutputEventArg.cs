/*
 * Holds the 64 digital output states of one group as a bit-index-to-bool map and converts it to
 * and from an XElement, with the group as an attribute and one child per entry. The child elements
 * are named Input, and FromXElement reads only children with that name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace QuaneDor.Driver {
	public class DigitalOutputEventArg : EventArgs {
		private const string TagName = "DigitalOutputEventArg";
		private const string TagNameItem = "Input";
		private const string AttributeKey = "Key";
		private const string AttributeValue = "Value";
		private const string TagGroup = "Group";

		public DigitalOutputEventArg() {}
		public DigitalOutputEventArg(short nGroup, UInt64 iQuery) {
			Group = nGroup;
			OutputList = new Dictionary<int, bool>();
			// Runs 0 through 63, one key per bit of the query value.
			for(int i = 0; i < 64; i++)
				OutputList.Add(i, ((1L << i) & (long)iQuery) != 0);
		}

		public Dictionary<int, bool> OutputList { get; private set; }
		public short Group { get; private set; }

		public XElement ToXElement() {
			// Index 0 is the Group attribute, and entries fill indices 1 to Count through the
			// pre-increment.
			var lst = new XObject[OutputList.Count + 1];
			int j = 0;
			lst[j] = new XAttribute(TagGroup, Group.ToString());
			foreach(var output in OutputList)
				lst[++j] = new XElement(TagNameItem,
					new XAttribute(AttributeKey, output.Key.ToString()),
					new XAttribute(AttributeValue, output.Value.ToString()));

			return new XElement(TagName, lst);
		}

		public void FromXElement(XElement elem) {
			// Returns without change when the element is null or has another name.
			if (elem == null || elem.Name != TagName) return;

			var attr = elem.Attribute(TagGroup);
			short group;
			if (attr != null && short.TryParse(attr.Value, out group))
				Group = group;

			// Replaces the map even when nothing parses; children with a bad Key or Value are
			// skipped, and a repeated Key makes Add throw.
			OutputList = new Dictionary<int, bool>();
			foreach (var el in elem.Elements(TagNameItem)) {
				attr = el.Attribute(AttributeKey);
				int key;
				if (attr == null || !int.TryParse(attr.Value, out key)) continue;
				attr = el.Attribute(AttributeValue);
				bool value;
				if (attr == null || !bool.TryParse(attr.Value, out value)) continue;
				OutputList.Add(key, value);
			}
		}
	}
}

/*
 * Holds the 64 digital input states of one group as a map from bit index to bool, built from a
 * 64-bit value one bit at a time. ToXElement writes the group as an attribute and each entry as an
 * Input child; FromXElement reads that shape back and skips children whose key or value does not
 * parse.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace QuaneDor.Driver {
	public class DigitalInputEventArg : EventArgs {
		private const string TagName = "DigitalInputEventArg";
		private const string TagNameItem = "Input";
		private const string TagGroup = "Group";
		private const string AttributeKey = "Key";
		private const string AttributeValue = "Value";

		public DigitalInputEventArg() {}
		public DigitalInputEventArg(short nGroup, UInt64 iQuery) {
			Group = nGroup;
			InputList = new Dictionary<int, bool>();
			// The loop runs 64 times (0 through 63), one entry per bit of iQuery;
			// for iQuery = 5, keys 0 and 2 are true.
			for(int i = 0; i < 64; i++)
				InputList.Add(i, ((1L << i) & (long)iQuery) != 0);
		}

		public Dictionary<int, bool> InputList { get; private set; }
		public short Group { get; private set; }

		public virtual XElement ToXElement() {
			// Slot 0 holds the Group attribute and slots 1 to Count hold the items, which is why j
			// is pre-incremented in the loop.
			var lst = new XObject[InputList.Count + 1];
			int j = 0;
			lst[j] = new XAttribute(TagGroup, Group.ToString());
			foreach(var input in InputList)
				lst[++j] = new XElement(TagNameItem,
					new XAttribute(AttributeKey, input.Key.ToString()),
					new XAttribute(AttributeValue, input.Value.ToString()));

			return new XElement(TagName, lst);
		}

		public virtual void FromXElement(XElement elem) {
			// A null element or one with another name leaves the object unchanged.
			if (elem == null || elem.Name != TagName) return;

			var attr = elem.Attribute(TagGroup);
			short group;
			// A missing or unparsable Group attribute keeps the previous Group value.
			if (attr != null && short.TryParse(attr.Value, out group))
				Group = group;

			// The map is replaced even if no child is valid; a repeated Key makes Dictionary.Add
			// throw.
			InputList = new Dictionary<int, bool>();
			foreach (var el in elem.Elements(TagNameItem)) {
				attr = el.Attribute(AttributeKey);
				int key;
				if (attr == null || !int.TryParse(attr.Value, out key)) continue;
				attr = el.Attribute(AttributeValue);
				bool value;
				if (attr == null || !bool.TryParse(attr.Value, out value)) continue;
				InputList.Add(key, value);
			}
		}
	}
}

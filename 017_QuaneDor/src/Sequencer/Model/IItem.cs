/*
 * Items load from an XElement, returning success, and expose XML via GetXElement.
 */
using System;
using System.Xml.Linq;

namespace QuaneDor.Sequencer.Model {
    public interface IItem {
        Boolean LoadFromXElement(XElement el);
        XElement GetXElement { get; }
    }
}

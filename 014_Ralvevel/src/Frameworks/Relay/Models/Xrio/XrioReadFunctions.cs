/*
 * Reads distance-protection zone settings from an XML document into an XrioData object. The two
 * ReadZonesXpath overloads load XML from a file name or a stream and hand it to
 * ReadZonesFromXDocument, which does all the work. That method selects the enabled ZONE elements
 * and fills one Zone per element with tolerances, trip time, labels and a figure built from a
 * generic, mho or lens shape. Every text value passes through GetX_ElementValue and then
 * GetDouble, so missing or unparseable numbers become a default instead of an error. The protected
 * line angle is written to a static XrioData member, so it is shared across results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
using System.IO;
using System.Globalization;

namespace Ralvevel.Frameworks.Relay.Models.Xrio
{
    /// <summary>
    /// Holds only static helpers; there is no instance state, and each read builds and returns a
    /// fresh XrioData.
    /// </summary>
    public class XrioReadFunctions
    {
        /// <summary>
        /// Converts any object to a double through its ToString text. A null input becomes an empty
        /// string, which fails all three parses and returns defaultValue. For example, with a
        /// default of 75.0, a null or unparseable input gives 75.0.
        /// </summary>
        private static double GetDouble(object Invalue, double defaultValue)
        {
            double d;
            string str = "";
            if (Invalue != null)
            {
                
                str = Invalue.ToString() ?? "";
            }
            // Parsing tries the current culture first, then en-US, then the invariant culture;
            // only when all three fail is defaultValue used, so "1,5" can parse differently
            // depending on the machine culture. The current culture takes no group separators,
            // so a culture that groups with a point leaves "1.5" to en-US instead of reading 15.
            if (!double.TryParse(str, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
            {
                if (!double.TryParse(str, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out d))
                {
                    if (!double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out d))
                    {
                        d = defaultValue;
                    }
                }
            }
            return d;
        }

        /// <summary>
        /// Public entry for one settings element. It reads the element's Value child text, or the
        /// element's own text if it has no Value child, and falls back to 0.0 when the element is
        /// null or its text is unparseable.
        /// </summary>
        public static double GetDoubleFromX_Element(XElement xel)
        {
            return XrioReadFunctions.GetDouble(XrioReadFunctions.GetX_ElementValue(xel),0.0);
        }

        /// <summary>
        /// Settings in this format wrap their text in a Value child, but some elements carry the
        /// text directly. A Value child takes precedence. Otherwise the element's own Value is
        /// used, which includes the text of all its descendants. A null element yields an empty
        /// string, so callers can pass the result of Element() straight in.
        /// </summary>
        private static string GetX_ElementValue(XElement xel)
        {
            string str;
            if (xel == null)
            {
                return "";
            }
            // Checking for the child first avoids reading its Value on a null reference.
            if (xel.Element("Value") == null)
            {
                if (xel.Value == null)
                {
                    return "";
                }
                
                str = xel.Value;
            }
            else
            {
                
                str = xel.Element("Value").Value;
            }
            return str;
        }

        /// <summary>
        /// Null-tolerant attribute read: a missing attribute yields an empty string rather than
        /// null.
        /// </summary>
        private static string GetX_AttributeValue(XAttribute xat)
        {
            if (xat == null)
            {
                return "";
            }
            if (xat.Value == null)
            {
                return "";
            }
            
            return xat.Value;
        }

        /// <summary>
        /// Parses the whole stream with XDocument.Load, so XML errors propagate to the caller. The
        /// stream's position and lifetime stay with the caller.
        /// </summary>
        public static XrioData ReadZonesXpath(FileStream stream)
        {
            XrioData rioD = new XrioData();
            XDocument xdoc = XDocument.Load(stream);
            rioD = XrioReadFunctions.ReadZonesFromXDocument(xdoc);
            return rioD;
        }



        /// <summary>
        /// Builds the result in a single pass over the document. If no ZONES element exists under
        /// RIO/DISTANCE/PROTECTIONDEVICE, the returned object has only XRIO_Tree set. Several reads
        /// below call Element("Value").Value directly and not GetX_ElementValue. For those
        /// elements, the element may be absent, but if it is present it must have a Value child, or
        /// the read throws.
        /// </summary>
        public static XrioData ReadZonesFromXDocument(XDocument CurrentXml)
        {
            XrioData rioD = new XrioData();

            // Keeps the full root so later consumers can reach parts of the tree that are not
            // copied into fields.
            rioD.XRIO_Tree = CurrentXml.Root;
            XElement protDevZones = CurrentXml.XPathSelectElement("//RIO/DISTANCE/PROTECTIONDEVICE/ZONES");
            if (protDevZones != null)
            {
                // Only direct ZONE children of ZONES are read. A zone counts as enabled unless its
                // Enabled attribute is exactly "false". The comparison is case-sensitive, so
                // "False" keeps the zone.
                List<XElement> zonesFromXml = protDevZones.XPathSelectElements("ZONE").ToList();
                List<XElement> tempZones = new List<XElement>();
                foreach (XElement currentElem in zonesFromXml)
                {
                    if (currentElem.Attribute("Enabled") == null)
                    {
                        tempZones.Add(currentElem);
                    }
                    else if (currentElem.Attribute("Enabled").Value != "false")
                    {
                        tempZones.Add(currentElem);
                    }
                }

                if (tempZones != null)
                {
                    // One slot per enabled zone; disabled ones are skipped.
                    rioD.ZonesList = new XrioData.Zone[tempZones.Count].ToList<XrioData.Zone>();
                    // Device is set to null when the document has no RIO/DEVICE element.
                    rioD.Device = CurrentXml.XPathSelectElement("//RIO/DEVICE");
                    // LineAngle is static on XrioData, so reading one document changes it for
                    // every instance. If LINEANGLE is absent, the value from an earlier read, or
                    // the type's initial value, stays in place.
                    XElement trLineAngle = CurrentXml.XPathSelectElement("//RIO/DISTANCE/PROTECTEDOBJECT/LINEANGLE");
                    if (trLineAngle != null)
                    {
                        // When LINEANGLE has a Value child whose text is unparseable, GetDouble
                        // yields 75.0.
                        XrioData.LineAngle = XrioReadFunctions.GetDouble(trLineAngle.Element("Value").Value, 75.0);
                    }
                    foreach (XElement currentElem in tempZones)
                    {
                        // XElement comparison here is by reference, so IndexOf returns the
                        // element's position in tempZones. Zone n of the list therefore matches
                        // the n-th enabled ZONE in document order.
                        int index1 = tempZones.IndexOf(currentElem);
                        XElement xml_gs = currentElem.Element("GENERICSHAPE");
                        rioD.ZonesList[index1] = new XrioData.Zone();
                        // Each zone must have a TOLERANCES child. Missing individual tolerance
                        // children only produce an empty string, which becomes 0.0.
                        rioD.ZonesList[index1].ZTOLABS = XrioReadFunctions.GetDouble(XrioReadFunctions.GetX_ElementValue(currentElem.Element("TOLERANCES").Element("ZTOLABS")), 0.0);
                        rioD.ZonesList[index1].ZTOLREL = XrioReadFunctions.GetDouble(XrioReadFunctions.GetX_ElementValue(currentElem.Element("TOLERANCES").Element("ZTOLREL")), 0.0);
                        rioD.ZonesList[index1].TTOLMINUS = XrioReadFunctions.GetDouble(XrioReadFunctions.GetX_ElementValue(currentElem.Element("TOLERANCES").Element("TTOLMINUS")), 0.0);
                        rioD.ZonesList[index1].TTOLPLUS = XrioReadFunctions.GetDouble(XrioReadFunctions.GetX_ElementValue(currentElem.Element("TOLERANCES").Element("TTOLPLUS")), 0.0);
                        rioD.ZonesList[index1].TTOLREL = XrioReadFunctions.GetDouble(XrioReadFunctions.GetX_ElementValue(currentElem.Element("TOLERANCES").Element("TTOLREL")), 0.0);
                        rioD.ZonesList[index1].Type = XrioReadFunctions.GetX_ElementValue(currentElem.Element("TYPE"));
                        // TRIPTIME and its Value child are required. The parsed double is narrowed
                        // to float.
                        rioD.ZonesList[index1].TripTime = (float)XrioReadFunctions.GetDouble(currentElem.Element("TRIPTIME").Element("Value").Value, 0.0);
                        rioD.ZonesList[index1].Label = XrioReadFunctions.GetX_ElementValue(currentElem.Element("LABEL"));
                        rioD.ZonesList[index1].Name = XrioReadFunctions.GetX_ElementValue(currentElem.Element("Name"));
                        // Id is read from the attribute, and Name from a child element with that
                        // exact casing. Either one becomes an empty string when absent.
                        rioD.ZonesList[index1].Id = XrioReadFunctions.GetX_AttributeValue(currentElem.Attribute("Id"));
                        rioD.ZonesList[index1].FaultLoop = XrioReadFunctions.GetX_ElementValue(currentElem.Element("FAULTLOOP"));
                        // The back-reference lets each zone reach its XrioData, including the
                        // shared device and tree.
                        rioD.ZonesList[index1].Parent = rioD;
                        // bool.TryParse accepts "true" or "false" in any case. On missing or other
                        // text it sets Active to false.
                        bool.TryParse(XrioReadFunctions.GetX_ElementValue(currentElem.Element("ACTIVE")), out rioD.ZonesList[index1].Active);
                        // All three shape blocks write to figure 0 of the zone and run in this
                        // order. If a zone holds more than one shape element, a later block
                        // overwrites NameOfFigure and ShapeMode. Lens beats mho, and mho beats the
                        // generic shape, while fields written only by earlier blocks stay.
                        if (xml_gs != null)
                        {
                            rioD.ZonesList[index1][0].NameOfFigure = "GENERICSHAPE";
                            rioD.ZonesList[index1][0].ShapeMode = "GENERICSHAPE";
                            // Missing AUTOCLOSE or INVERT elements parse from an empty string, so
                            // both flags become false.
                            bool.TryParse(XrioReadFunctions.GetX_ElementValue(xml_gs.Element("AUTOCLOSE")), out rioD.ZonesList[index1][0].AutoClose);
                            bool.TryParse(XrioReadFunctions.GetX_ElementValue(xml_gs.Element("INVERT")), out rioD.ZonesList[index1][0].Invert);
                            // LINE and ARC children use the same Enabled rule as zones.
                            List<XElement> linesFromXml = xml_gs.Elements("LINE").ToList<XElement>();
                            List<XElement> tempLines = new List<XElement>();
                            foreach (XElement currentLine in linesFromXml)
                            {
                                if (currentLine.Attribute("Enabled") == null)
                                {
                                    tempLines.Add(currentLine);
                                }
                                else if (currentLine.Attribute("Enabled").Value != "false")
                                {
                                    tempLines.Add(currentLine);
                                }
                            }
                            List<XElement> arcsFromXml = xml_gs.Elements("ARC").ToList<XElement>();
                            List<XElement> tempArcs = new List<XElement>();
                            foreach (XElement currentArc in (IEnumerable<XElement>)arcsFromXml)
                            {
                                if (currentArc.Attribute("Enabled") == null)
                                {
                                    tempArcs.Add(currentArc);
                                }
                                else if (currentArc.Attribute("Enabled").Value != "false")
                                {
                                    tempArcs.Add(currentArc);
                                }
                            }
                            tempLines.AddRange(tempArcs);

                            // Lines and arcs were gathered in two groups, so document order is
                            // restored here. For example, LINE, ARC, LINE becomes L, L, A after
                            // AddRange and L, A, L again after InDocumentOrder. The figure's
                            // segment sequence depends on this.
                            List<XElement> tempLinesAndArcs = tempLines.InDocumentOrder().ToList();

                            // Clearing depends on the count of LINE elements, including disabled
                            // ones, and not on the merged list. A shape with arcs only keeps the
                            // list's existing items.
                            if (linesFromXml.Count > 0)
                                rioD.ZonesList[index1][0].ElemsList.Clear();
                            // Adds one placeholder per segment so the indexed writes below have a
                            // slot to replace.
                            for (int z = 0; z < tempLinesAndArcs.Count; z++)
                                rioD.ZonesList[index1][0].ElemsList.Add(new XrioData.Zone.Figure.Element());

                            NotifyCollectionStructure<XrioData.Zone.Figure.Element> coll = rioD.ZonesList[index1][0].ElemsList;
                            foreach (XElement currentLine in tempLinesAndArcs)
                            {
                                int currentLineIndex = tempLinesAndArcs.IndexOf(currentLine);
                                // The selection used the exact names LINE and ARC, so exactly one
                                // of the two checks below matches each segment.
                                string lineOrArc = currentLine.Name.ToString().ToUpper();
                                coll[currentLineIndex] = new XrioData.Zone.Figure.Element();
                                if (lineOrArc == "LINE")
                                {
                                    coll[currentLineIndex].ElemType = XrioData.Zone.Figure.Element.Type.Line;
                                }
                                if (lineOrArc == "ARC")
                                {
                                    coll[currentLineIndex].ElemType = XrioData.Zone.Figure.Element.Type.Arc;
                                }
                                // REFPOINT_TYPE must be read before the reference point values,
                                // because Polar decides which pair is read. "POLAR" in any case
                                // selects polar. Any other text selects Cartesian, and a missing
                                // element leaves Polar as the new element has it.
                                XElement BindXptr = currentLine.Element("REFPOINT_TYPE");
                                if (BindXptr != null)
                                {
                                    if (XrioReadFunctions.GetX_ElementValue(BindXptr).ToUpper() == "POLAR")
                                        coll[currentLineIndex].Polar = true;
                                    else
                                        coll[currentLineIndex].Polar = false;
                                }
                                BindXptr = currentLine.Element("REFPOINT_R");
                                // R and X are read only in Cartesian mode, and MAG and ANGLE only
                                // in polar mode. Values for the unused mode are ignored even when
                                // present.
                                if (BindXptr != null && !coll[currentLineIndex].Polar)
                                {
                                    coll[currentLineIndex].RefPointR =
                                        (float)XrioReadFunctions.GetDouble(XrioReadFunctions.GetX_ElementValue(
                                       BindXptr), 0);
                                }
                                BindXptr = currentLine.Element("REFPOINT_X");
                                if (BindXptr != null && !coll[currentLineIndex].Polar)
                                {
                                    coll[currentLineIndex].RefPointX =
                                        (float)XrioReadFunctions.GetDouble(XrioReadFunctions.GetX_ElementValue(
                                       BindXptr), 0);
                                }
                                BindXptr = currentLine.Element("REFPOINT_MAG");
                                if (BindXptr != null && coll[currentLineIndex].Polar)
                                {
                                    coll[currentLineIndex].RefPointMag =
                                        (float)XrioReadFunctions.GetDouble(XrioReadFunctions.GetX_ElementValue(
                                       BindXptr), 0);
                                }
                                BindXptr = currentLine.Element("REFPOINT_ANGLE");
                                // Unlike the other reference point values, REFPOINT_ANGLE is read
                                // through its Value child directly, so it needs that child when
                                // present.
                                if (BindXptr != null && coll[currentLineIndex].Polar)
                                {
                                    coll[currentLineIndex].RefPointAngle =
                                        (float)XrioReadFunctions.GetDouble(BindXptr.Element("Value").Value,
                                       0);
                                }
                                BindXptr = currentLine.Element("ANGLE");
                                if (BindXptr != null)
                                    coll[currentLineIndex].Angle =
                                        (float)XrioReadFunctions.GetDouble(XrioReadFunctions.GetX_ElementValue(
                                       BindXptr), 0);
                                // Only "LEFT", in any case, maps to "left". Any other text maps to
                                // "right", and a missing INSIDE leaves the element's default.
                                BindXptr = currentLine.Element("INSIDE");
                                if (BindXptr != null)
                                {
                                    if (BindXptr.Element("Value").Value.ToUpper() == "LEFT")
                                        coll[currentLineIndex].Inside = "left";
                                    else
                                        coll[currentLineIndex].Inside = "right";
                                }
                                BindXptr = currentLine.Element("RADIUS");
                                if (BindXptr != null)
                                    coll[currentLineIndex].Radius =
                                        (float)XrioReadFunctions.GetDouble(BindXptr.Element("Value").Value,
                                       0);
                                BindXptr = currentLine.Element("STARTANGLE");
                                if (BindXptr != null)
                                    coll[currentLineIndex].StartAngle =
                                        (float)XrioReadFunctions.GetDouble(BindXptr.Element("Value").Value,
                                       0);
                                BindXptr = currentLine.Element("ENDANGLE");
                                if (BindXptr != null)
                                    coll[currentLineIndex].EndAngle =
                                        (float)XrioReadFunctions.GetDouble(BindXptr.Element("Value").Value,
                                       0);
                                // "CCW", in any case, sets Dir to false. Any other text sets it to
                                // true.
                                BindXptr = currentLine.Element("DIR");
                                if (BindXptr != null)
                                {
                                    if (BindXptr.Element("Value").Value.ToUpper() == "CCW")
                                        coll[currentLineIndex].Dir = false;
                                    else
                                        coll[currentLineIndex].Dir = true;
                                }
                            }
                        }
                        // The relative XPath selects the first direct MHOSHAPE child of the zone.
                        XElement xml_mho = currentElem.XPathSelectElement("MHOSHAPE");
                        if (xml_mho != null)
                        {
                            rioD.ZonesList[index1][0].NameOfFigure = "MHOSHAPE";
                            rioD.ZonesList[index1][0].ShapeMode = "MHOSHAPE";
                            XrioData.Zone.Figure fig_mho = rioD.ZonesList[index1][0];
                            // Mho values are stored on the figure itself, not on its element list.
                            // Each present child needs a Value child.
                            XElement BindXptr = xml_mho.Element("ANGLE");
                            if (BindXptr != null)
                                fig_mho.Angle =
                                    (float)XrioReadFunctions.GetDouble(BindXptr.Element("Value").Value, 0);
                            BindXptr = xml_mho.Element("REACH");
                            if (BindXptr != null)
                                fig_mho.Reach =
                                    (float)XrioReadFunctions.GetDouble(BindXptr.Element("Value").Value, 0);
                            BindXptr = xml_mho.Element("OFFSET");
                            if (BindXptr != null)
                                fig_mho.Offset =
                                    (float)XrioReadFunctions.GetDouble(BindXptr.Element("Value").Value, 0);
                            BindXptr = xml_mho.Element("INVERT");
                            if (BindXptr != null)
                            {
                                // Only "true", in any case, sets Invert. Any other text clears it,
                                // and a missing INVERT leaves the value set by the generic shape
                                // block.
                                if (BindXptr.Element("Value").Value.ToLower() == "true")
                                    fig_mho.Invert = true;
                                else
                                    fig_mho.Invert = false;
                            }
                        }
                        // The lens shape reuses the figure's Angle, Reach, Offset and Invert
                        // fields. Its mode and width are kept in the Polar and Radius fields.
                        XElement xml_lens = currentElem.Element("LENSTOMATOSHAPE");
                        if (xml_lens != null)
                        {
                            rioD.ZonesList[index1][0].NameOfFigure = "LENSTOMATOSHAPE";
                            rioD.ZonesList[index1][0].ShapeMode = "LENSTOMATOSHAPE";
                            XrioData.Zone.Figure fig_lens = rioD.ZonesList[index1][0];
                            XElement BindXptr = xml_lens.Element("ANGLE");
                            if (BindXptr != null)
                                fig_lens.Angle =
                                    (float)XrioReadFunctions.GetDouble(BindXptr.Element("Value").Value, 0);
                            BindXptr = xml_lens.Element("REACH");
                            if (BindXptr != null)
                                fig_lens.Reach =
                                    (float)XrioReadFunctions.GetDouble(BindXptr.Element("Value").Value, 0);
                            BindXptr = xml_lens.Element("OFFSET");
                            if (BindXptr != null)
                                fig_lens.Offset =
                                    (float)XrioReadFunctions.GetDouble(BindXptr.Element("Value").Value, 0);
                            BindXptr = xml_lens.Element("INVERT");
                            if (BindXptr != null)
                            {
                                if (BindXptr.Element("Value").Value.ToLower() == "true")
                                    fig_lens.Invert = true;
                                else
                                    fig_lens.Invert = false;
                            }
                            BindXptr = xml_lens.Element("SHAPEMODE");
                            if (BindXptr != null)
                            {
                                // "WIDTH", in any case, sets Polar to true. Any other mode text
                                // sets it to false.
                                if (BindXptr.Element("Value").Value.ToUpper() == "WIDTH")
                                    fig_lens.Polar = true;
                                else
                                    fig_lens.Polar = false;
                            }
                            // The lens width is stored in Radius.
                            BindXptr = xml_lens.Element("WIDTH");
                            if (BindXptr != null)
                                fig_lens.Radius =
                                    (float)XrioReadFunctions.GetDouble(BindXptr.Element("Value").Value, 0);
                            BindXptr = xml_lens.Element("RATIO_AB");
                            if (BindXptr != null)
                                fig_lens.RatioAB =
                                    (float)XrioReadFunctions.GetDouble(BindXptr.Element("Value").Value, 0);
                        }
                    }
                }
            }

            // The returned object is the one filled above. ZonesList stays as the XrioData
            // constructor leaves it when ZONES is missing.
            return rioD;
        }

        /// <summary>
        /// Loads from a path with XDocument.Load, which throws on a missing file or malformed XML,
        /// then delegates to ReadZonesFromXDocument.
        /// </summary>
        public static XrioData ReadZonesXpath(string FileName)
        {
            XrioData rioD = new XrioData();
            XDocument CurrentXml = XDocument.Load(FileName);
            rioD = ReadZonesFromXDocument(CurrentXml);
            return rioD;

        }
    }
}

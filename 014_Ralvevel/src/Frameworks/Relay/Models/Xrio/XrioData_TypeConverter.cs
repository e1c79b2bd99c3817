/*
 * Converts a zone to and from an XML "Zone" element, including its attributes, its figures, each
 * figure's elements and each figure's test points. The converter overrides only pass the work to
 * the static ToXml and FromXml. A test point refers to its element by that element's position in
 * the figure's ElemsList, so elements are always written and read back in list order. FromXml sets
 * the global XrioData.DontNotify flag while it fills the zone, restores the previous value
 * afterwards and rebuilds the charts once at the end.
 */
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Xrio
{
    /// <summary>
    /// Сохранение и загрузка зоны: её параметры, фигуры с элементами и тестовые точки. Tolerance,
    /// setting and measure data are not saved: ZoneFormUnit assigns them to every zone it holds.
    /// After loading, the charts of every figure are rebuilt from the elements, keeping the loaded
    /// test points.
    /// </summary>
    public class XrioData_TypeConverter : XElementGenericTypeConverter<XrioData.Zone>
    {
        public override XrioData.Zone ConvertGenericFromXml(XElement xmlValue)
        {
            return FromXml(xmlValue);
        }

        public override XElement ConvertGenericToXml(XrioData.Zone value)
        {
            return ToXml(value);
        }

        public override DisplayString ConvertGenericToDisplayString(XrioData.Zone value)
        {
            // A zone enumerates as its figures, so the display text is the first figure's Label;
            // an empty zone gives a null display string.
            return new DisplayString(value.Count > 0 ? value[0].Label : null);
        }

        public static XElement ToXml(XrioData.Zone zone)
        {
            // Null strings are written as empty attributes, so a null Id reads back as an empty
            // string rather than null. Numbers and booleans are formatted by LINQ to XML with
            // XmlConvert, in the invariant form that the explicit casts in FromXml parse.
            var result = new XElement("Zone",
                new XAttribute("Id", zone.Id ?? ""),
                new XAttribute("Type", zone.Type ?? ""),
                new XAttribute("Label", zone.Label ?? ""),
                new XAttribute("Name", zone.Name ?? ""),
                new XAttribute("FaultLoop", zone.FaultLoop ?? ""),
                new XAttribute("ZTOLABS", zone.ZTOLABS),
                new XAttribute("ZTOLREL", zone.ZTOLREL),
                new XAttribute("TTOLMINUS", zone.TTOLMINUS),
                new XAttribute("TTOLPLUS", zone.TTOLPLUS),
                new XAttribute("TTOLREL", zone.TTOLREL),
                new XAttribute("TripTime", zone.TripTime),
                new XAttribute("Active", zone.Active),
                new XAttribute("LocalHeight", zone.LocalHeight),
                new XAttribute("LocalWidth", zone.LocalWidth));

            foreach (XrioData.Zone.Figure figure in zone)
            {
                var xmlFigure = new XElement("Figure",
                    new XAttribute("ShapeMode", figure.ShapeMode),
                    new XAttribute("NameOfFigure", figure.NameOfFigure),
                    new XAttribute("Label", figure.Label),
                    new XAttribute("Angle", figure.Angle),
                    new XAttribute("Reach", figure.Reach),
                    new XAttribute("Offset", figure.Offset),
                    new XAttribute("Width", figure.Width),
                    new XAttribute("RatioAB", figure.RatioAB),
                    new XAttribute("Invert", figure.Invert),
                    new XAttribute("Polar", figure.Polar),
                    new XAttribute("Radius", figure.Radius),
                    new XAttribute("AutoClose", figure.AutoClose),
                    new XAttribute("LinePointType", figure.LinePointType));

                // ElemType is written as its enum name, which FromXml parses with Enum.TryParse.
                foreach (XrioData.Zone.Figure.Element el in figure.ElemsList)
                {
                    // A null Inside leaves the attribute out, because XElement ignores null
                    // content. On loading, the missing attribute casts back to null, so null
                    // round-trips.
                    xmlFigure.Add(new XElement("Element",
                        new XAttribute("Type", el.ElemType),
                        new XAttribute("RefPointR", el.RefPointR),
                        new XAttribute("RefPointX", el.RefPointX),
                        new XAttribute("Angle", el.Angle),
                        new XAttribute("Offset", el.Offset),
                        new XAttribute("Reach", el.Reach),
                        new XAttribute("RatioAB", el.RatioAB),
                        new XAttribute("Radius", el.Radius),
                        new XAttribute("StartAngle", el.StartAngle),
                        new XAttribute("EndAngle", el.EndAngle),
                        new XAttribute("Proverka", el.Proverka),
                        new XAttribute("Polar", el.Polar),
                        new XAttribute("RefPointMag", el.RefPointMag),
                        new XAttribute("RefPointAngle", el.RefPointAngle),
                        new XAttribute("Dir", el.Dir),
                        el.Inside == null ? null : new XAttribute("Inside", el.Inside)));
                }

                // A point without an element gets -1. IndexOf also gives -1 when the referenced
                // element is not in this figure's list, and loading then leaves Elemlabel unset.
                foreach (XrioData.Zone.Figure.VektorElem point in figure.TestPoints)
                {
                    // The element a test point belongs to is kept as its index in the figure.
                    xmlFigure.Add(new XElement("TestPoint",
                        new XAttribute("X", point.X),
                        new XAttribute("Y", point.Y),
                        new XAttribute("TestingType", point.TestingType ?? ""),
                        new XAttribute("Element", point.Elemlabel == null ? -1 : figure.ElemsList.IndexOf(point.Elemlabel)),
                        point.VektorEnd == null ? null : new XAttribute("EndX", point.VektorEnd.X),
                        point.VektorEnd == null ? null : new XAttribute("EndY", point.VektorEnd.Y)));
                }
                result.Add(xmlFigure);
            }
            return result;
        }

        /// <summary>
        /// Returns null for anything but a "Zone" element.
        /// </summary>
        public static XrioData.Zone FromXml(XElement xmlValue)
        {
            // Only the local name is compared, so an element named "Zone" in any XML namespace is
            // accepted.
            if (xmlValue.Name.LocalName != "Zone")
                return null;

            // The previous value is kept rather than reset to false afterwards, so a caller that
            // had already set DontNotify keeps it when this call nests inside its own work.
            bool dontNotify = XrioData.DontNotify;
            // Element values are assigned without recalculation; the figures are rebuilt once at
            // the end.
            XrioData.DontNotify = true;
            try
            {
                // Missing attributes fall back to defaults: empty strings, zero tolerances and
                // trip time, Active true, and a local size of 700 wide by 500 high.
                var zone = new XrioData.Zone
                {
                    Id = (string)xmlValue.Attribute("Id"),
                    Type = (string)xmlValue.Attribute("Type") ?? "",
                    Label = (string)xmlValue.Attribute("Label") ?? "",
                    Name = (string)xmlValue.Attribute("Name") ?? "",
                    FaultLoop = (string)xmlValue.Attribute("FaultLoop") ?? "",
                    ZTOLABS = (double?)xmlValue.Attribute("ZTOLABS") ?? 0,
                    ZTOLREL = (double?)xmlValue.Attribute("ZTOLREL") ?? 0,
                    TTOLMINUS = (double?)xmlValue.Attribute("TTOLMINUS") ?? 0,
                    TTOLPLUS = (double?)xmlValue.Attribute("TTOLPLUS") ?? 0,
                    TTOLREL = (double?)xmlValue.Attribute("TTOLREL") ?? 0,
                    TripTime = (double?)xmlValue.Attribute("TripTime") ?? 0,
                    Active = (bool?)xmlValue.Attribute("Active") ?? true,
                    LocalHeight = (double?)xmlValue.Attribute("LocalHeight") ?? 500,
                    LocalWidth = (double?)xmlValue.Attribute("LocalWidth") ?? 700
                };

                int index = 0;
                // Figures already in the new zone are reused in order and overwritten, and a new
                // one is added only when index reaches Count. For example, a zone holding one
                // figure and XML with three Figure elements reuses figure 0 and adds figures 1 and
                // 2. XML with no Figure elements leaves the existing figure untouched.
                foreach (XElement xmlFigure in xmlValue.Elements("Figure"))
                {
                    // The zone is created with one empty figure; further figures are added.
                    if (index == zone.Count)
                        zone.Add(new XrioData.Zone.Figure(zone));
                    var figure = zone[index++];
                    // If a string attribute is missing, the figure keeps the value it already had.
                    figure.NameOfFigure = (string)xmlFigure.Attribute("NameOfFigure") ?? figure.NameOfFigure;
                    figure.ShapeMode = (string)xmlFigure.Attribute("ShapeMode") ?? figure.ShapeMode;
                    figure.Label = (string)xmlFigure.Attribute("Label") ?? figure.Label;
                    figure.Angle = (float?)xmlFigure.Attribute("Angle") ?? 0;
                    figure.Reach = (float?)xmlFigure.Attribute("Reach") ?? 0;
                    figure.Offset = (float?)xmlFigure.Attribute("Offset") ?? 0;
                    // Width, RatioAB and Radius default to 1 for figures, while the same
                    // attributes on elements default to 0.
                    figure.Width = (float?)xmlFigure.Attribute("Width") ?? 1;
                    figure.RatioAB = (float?)xmlFigure.Attribute("RatioAB") ?? 1;
                    figure.Invert = (bool?)xmlFigure.Attribute("Invert") ?? false;
                    figure.Polar = (bool?)xmlFigure.Attribute("Polar") ?? true;
                    figure.Radius = (float?)xmlFigure.Attribute("Radius") ?? 1;
                    figure.AutoClose = (bool?)xmlFigure.Attribute("AutoClose") ?? true;
                    figure.LinePointType = (bool?)xmlFigure.Attribute("LinePointType") ?? true;

                    // The list is cleared first so that it matches the XML exactly, in order,
                    // which the test points' Element indexes depend on.
                    figure.ElemsList.Clear();
                    foreach (XElement xmlElement in xmlFigure.Elements("Element"))
                    {
                        XrioData.Zone.Figure.Element.Type type;
                        // A missing or unrecognised Type loads as a Line element.
                        if (!System.Enum.TryParse((string)xmlElement.Attribute("Type"), out type))
                            type = XrioData.Zone.Figure.Element.Type.Line;
                        figure.ElemsList.Add(new XrioData.Zone.Figure.Element
                        {
                            ParentFigure = figure,
                            ElemType = type,
                            RefPointR = (float?)xmlElement.Attribute("RefPointR") ?? 0,
                            RefPointX = (float?)xmlElement.Attribute("RefPointX") ?? 0,
                            Angle = (float?)xmlElement.Attribute("Angle") ?? 0,
                            Offset = (float?)xmlElement.Attribute("Offset") ?? 0,
                            Reach = (float?)xmlElement.Attribute("Reach") ?? 0,
                            RatioAB = (float?)xmlElement.Attribute("RatioAB") ?? 0,
                            Radius = (float?)xmlElement.Attribute("Radius") ?? 0,
                            StartAngle = (float?)xmlElement.Attribute("StartAngle") ?? 0,
                            EndAngle = (float?)xmlElement.Attribute("EndAngle") ?? 0,
                            Proverka = (bool?)xmlElement.Attribute("Proverka") ?? true,
                            Polar = (bool?)xmlElement.Attribute("Polar") ?? false,
                            RefPointMag = (float?)xmlElement.Attribute("RefPointMag") ?? 0,
                            RefPointAngle = (float?)xmlElement.Attribute("RefPointAngle") ?? 0,
                            Dir = (bool?)xmlElement.Attribute("Dir") ?? false,
                            Inside = (string)xmlElement.Attribute("Inside")
                        });
                    }

                    // Test points are read after all of the figure's elements, so any stored index
                    // can resolve against the complete list.
                    figure.TestPoints.Clear();
                    foreach (XElement xmlPoint in xmlFigure.Elements("TestPoint"))
                    {
                        var point = new XrioData.Zone.Figure.VektorElem(
                            new Point((double?)xmlPoint.Attribute("X") ?? 0, (double?)xmlPoint.Attribute("Y") ?? 0),
                            (string)xmlPoint.Attribute("TestingType") ?? "");
                        point.ParentFigure = figure;
                        int element = (int?)xmlPoint.Attribute("Element") ?? -1;
                        // An index of -1 or one outside the list leaves the point without an
                        // element instead of failing. For example, Element="3" with two elements
                        // loaded is ignored.
                        if (element >= 0 && element < figure.ElemsList.Count)
                            point.Elemlabel = figure.ElemsList[element];
                        // The presence of EndX alone decides whether the point has an end vector;
                        // a missing EndY becomes 0, and the end always gets the testing type "+Z",
                        // whatever the point's own type is.
                        if (xmlPoint.Attribute("EndX") != null)
                            point.VektorEnd = new XrioData.Zone.Figure.VektorElem(
                                new Point((double)xmlPoint.Attribute("EndX"), (double?)xmlPoint.Attribute("EndY") ?? 0), "+Z");
                        figure.TestPoints.Add(point);
                    }
                }

                // The charts are rebuilt while DontNotify is still set, inside the try, so the
                // restore in finally covers this call too.
                XrioFiguresManipulator.FillZoneLinesIntersections(zone, true);
                return zone;
            }
            finally
            {
                // This runs on every exit, including an exception while parsing, so the global
                // flag is never left set by this method.
                XrioData.DontNotify = dontNotify;
            }
        }
    }
}

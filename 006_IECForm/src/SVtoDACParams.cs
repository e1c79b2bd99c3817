/*
 * Holds the settings that send one outgoing SV stream to the analog outputs: the stream Id and the
 * primary and secondary voltage and current ratios. The values are read from an XML element over
 * preset defaults.
 */
using System.Xml.Linq;

namespace IECForm
{
    /// <summary>
    /// Вывод исходящего SV потока на аналоговые выходы (ЦАП): поток по Id и коэффициенты трансформации.
    /// Элемент RetomConfig/IO/Analog/Outputs/SVtoDAC.
    /// </summary>
    public class SVtoDACParams
    {
        public string Id;
        public decimal PriU;
        public decimal SecU;
        public decimal PriI;
        public decimal SecI;

        public SVtoDACParams()
        {
            Id = string.Empty;
            PriU = 100000;
            SecU = 100;
            PriI = 1000;
            SecI = 1;
        }

        /// <summary>
        /// Chaining to the parameterless constructor keeps each default whenever its attribute is
        /// missing or does not parse. decimal.TryParse uses the current culture.
        /// </summary>
        public SVtoDACParams(XElement el) : this()
        {
            XAttribute attr = el.Attribute("Id");
            if (attr != null) Id = attr.Value;
            decimal d;
            attr = el.Attribute("PriU");
            // A primary of zero is ignored, so PriU="0" leaves 100000. SecU and SecI, by contrast,
            // accept zero.
            if (attr != null && decimal.TryParse(attr.Value, out d) && d != 0) PriU = d;
            attr = el.Attribute("SecU");
            if (attr != null && decimal.TryParse(attr.Value, out d)) SecU = d;
            attr = el.Attribute("PriI");
            if (attr != null && decimal.TryParse(attr.Value, out d) && d != 0) PriI = d;
            attr = el.Attribute("SecI");
            if (attr != null && decimal.TryParse(attr.Value, out d)) SecI = d;
        }
    }
}

/*
 * Adds channel type, phase and output data type on top of BaseItem and writes them as attributes
 * onto the "Output" element the base builds, in either the project form or the device form.
 * Loading reads the base part first, then the three integers, and defaults each missing or
 * unparsable one to 0. Helpers build a display name from type and phase, find a channel's position
 * in the virtual analog output list, and turn sample points into text. Serialization errors are
 * logged and become null or false rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using QuaneDor.Info;
using RetBase.Log;

namespace Sequencer.Model
{
    /// <summary>
    /// Общая часть аналоговых каналов: тип (0 - ток, 1 - напряжение), фаза (emPhase) и тип данных
    /// вывода; сохраняется элементом "Output".
    /// </summary>
    public class BaseAnalogChannel : BaseItem, ISerializable
    {
        public BaseAnalogChannel()
        {
        }

        /// <summary>
        /// The base copies its own part; the three integers are then copied as plain values.
        /// </summary>
        public BaseAnalogChannel(BaseAnalogChannel val)
            : base(val)
        {
            Type = val.Type;
            Phase = val.Phase;
            DataType = val.DataType;
        }

        /// <summary>
        /// Тип канала: 0 - ток, 1 - напряжение
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Фаза канала (emPhase)
        /// </summary>
        public int Phase { get; set; }

        /// <summary>
        /// Тип данных вывода канала
        /// </summary>
        public int DataType { get; set; }

        /// <summary>
        /// Имя канала: буква типа и фаза, например "IA" или "UB".
        /// </summary>
        protected string ChanelName(int type, int phase)
        {
            var typeName = string.Empty;
            // A type that is neither Current nor Voltage leaves the prefix empty, so the name is
            // just the phase name; for example, Voltage with phase B gives "UB".
            if (type == (int)emAnalogChannelSourceType.Current) typeName = "I";
            if (type == (int)emAnalogChannelSourceType.Voltage) typeName = "U";
            return typeName + ((emPhase)phase).ToString();
        }

        /// <summary>
        /// Индекс канала - его позиция в полном списке виртуальных аналоговых выходов.
        /// </summary>
        public static int ChanelIndex(Info retom, AnalogOutputInfo ch)
        {
            // List.IndexOf returns -1 when ch is not in the list.
            return retom.VirtualAnalogOutputChanels.IndexOf(ch);
        }

        /// <summary>
        /// Точки выборки в строку "t v;t v;..." (инвариантная культура).
        /// </summary>
        protected static string PointsToString(List<PointF> pts)
        {
            // Both a null list and an empty list give an empty string.
            if (pts == null) return string.Empty;
            // The invariant culture keeps '.' as the decimal separator on any locale; for example,
            // points (0.5, 1) and (1, -2) give "0.5 1;1 -2".
            return string.Join(";", pts.Select(pt => pt.X.ToString(CultureInfo.InvariantCulture) + " " + pt.Y.ToString(CultureInfo.InvariantCulture)));
        }

        public virtual XElement GetXElement
        {
            get
            {
                try
                {
                    XElement el = GetBaseXElement("Output");
                    // A null from the base builder is passed on, so callers must handle a null
                    // element.
                    if (el == null) return null;
                    el.Add(new XAttribute("Type", Type.ToString()));
                    el.Add(new XAttribute("Phase", Phase.ToString()));
                    el.Add(new XAttribute("DataType", DataType.ToString()));
                    return el;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        public virtual XElement GetRetomXElement
        {
            get
            {
                try
                {
                    // Same attributes as GetXElement, but they are added to the base's device form
                    // of the element.
                    XElement el = GetBaseXElementForRetom("Output");
                    if (el == null) return null;
                    el.Add(new XAttribute("Type", Type.ToString()));
                    el.Add(new XAttribute("Phase", Phase.ToString()));
                    el.Add(new XAttribute("DataType", DataType.ToString()));
                    return el;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        public override bool LoadFromXElement(XElement el)
        {
            // The base part must load first; if it fails, the channel attributes are left
            // untouched.
            if (!base.LoadFromXElement(el)) return false;
            try
            {
                attr = el.Attribute("Type");
                // A missing or non-numeric value falls back to 0, which as a Type means current.
                Type = attr != null && int.TryParse(attr.Value, out nVal) ? nVal : 0;
                attr = el.Attribute("Phase");
                Phase = attr != null && int.TryParse(attr.Value, out nVal) ? nVal : 0;
                attr = el.Attribute("DataType");
                DataType = attr != null && int.TryParse(attr.Value, out nVal) ? nVal : 0;
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is BaseAnalogChannel)) return false;
            // Type and phase are compared on top of the base, but DataType is not, so channels
            // that differ only in output data type compare equal.
            if (!base.Equals(obj)) return false;
            if (((BaseAnalogChannel)obj).Type != Type) return false;
            if (((BaseAnalogChannel)obj).Phase != Phase) return false;
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}

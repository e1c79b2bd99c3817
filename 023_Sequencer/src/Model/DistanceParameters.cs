/*
 * Holds a line impedance as a complex number together with a grounding-factor object, and converts
 * both to and from a "Distance" XML element. The impedance is kept in rectangular form but written
 * and read as magnitude and phase in radians. Whenever those values are absent, it falls back to
 * 1∠75°. Equality compares both parts by value, and the == and != operators deal with null
 * references before handing off to Equals.
 */
using System;
using System.Numerics;
using RetBase.Log;
using System.Xml.Linq;
using Sequencer.Core;
using System.Globalization;

namespace Sequencer.Model
{
    public class DistanceParameters
    {
        /// <summary>
        /// Конструктор по умолчанию - L = 1 ом, φ = 75˚
        /// </summary>
        public DistanceParameters()
            : this(1.0, Account.GtoR(75))
        { }

        /// <summary>
        /// lineAng is in radians, as Complex.FromPolarCoordinates expects; the default constructor
        /// converts 75° with GtoR.
        /// </summary>
        public DistanceParameters(Double lineLen, Double lineAng)
        {
            Line = Complex.FromPolarCoordinates(lineLen, lineAng);
            DGF = new DistanceGroundingFactor();
        }

        /// <summary>
        /// Rebuilds Line from its parts and passes DGF to its copy constructor, so the copy gets
        /// its own grounding-factor instance.
        /// </summary>
        public DistanceParameters(DistanceParameters val)
        {
            Line = new Complex(val.Line.Real, val.Line.Imaginary);
            DGF = new DistanceGroundingFactor(val.DGF);
        }

        #region Поля и свойства
        public Complex Line { get; set; }
        public DistanceGroundingFactor DGF { get; set; }
        #endregion Поля и свойства

        #region Сериализация

        public XElement GetXElement
        {
            get
            {
                try
                {

                    // Angle is written from Line.Phase, which is in radians within (-π, π]. Both
                    // numbers use the invariant culture so LoadFromXElement parses them the same
                    // way on any locale. Any exception is logged and null is returned.
                    XElement root = new XElement("Distance",
                        new XElement("Line",
                            new XAttribute("Lenght", Line.Magnitude.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Angle", Line.Phase.ToString(CultureInfo.InvariantCulture))),
                    DGF.GetXElement);
                    return root;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }
        #endregion Сериализация

        #region Equals && Operators
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is DistanceParameters)) return false;
            if ((obj as DistanceParameters).Line != Line) return false;
            if ((obj as DistanceParameters).DGF != DGF) return false;

            return true;
        }

        public static bool operator ==(DistanceParameters val1, DistanceParameters val2)
        {
            // Both null or the same reference counts as equal, and a null left side against a
            // non-null right side is unequal. Otherwise Equals decides, and it returns false for a
            // null right side.
            if ((object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null)) || object.ReferenceEquals(val1, val2))
                return true;
            if (object.ReferenceEquals(val1, null))
                return false;
            return val1.Equals(val2);
        }

        public static bool operator !=(DistanceParameters val1, DistanceParameters val2)
        {
            if (object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null))
                return false;
            if (object.ReferenceEquals(val1, null))
                return true;
            return !val1.Equals(val2);
        }
        #endregion Equals && Operators

        #region Сериализация
        public Boolean LoadFromXElement(XElement el)
        {
            try
            {
                if (el == null || el.Name != "Distance")
                    return false;
                Double iVal;
                Double uVal;

                XElement el2 = el.Element("Line");
                // A missing Line element or attribute, or a value that fails to parse, falls back
                // to 1∠75° instead of failing the load.
                XAttribute att2 = el2 != null ? el2.Attribute("Lenght") : null;
                XAttribute att3 = el2 != null ? el2.Attribute("Angle") : null;
                if (el2 != null && att2 != null && Double.TryParse(att2.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out iVal) &&
                                   att3 != null && Double.TryParse(att3.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out uVal))
                {
                    Line = Complex.FromPolarCoordinates(iVal, uVal);
                }
                else
                    Line = Complex.FromPolarCoordinates(1.0, Account.GtoR(75));

                // The grounding factor reads its own GroundingFactor child, and its result is not
                // checked, so true is returned once the Line part has been handled.
                DGF.LoadFromXElement(el.Element("GroundingFactor"));
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }
        #endregion Сериализация
    }
}

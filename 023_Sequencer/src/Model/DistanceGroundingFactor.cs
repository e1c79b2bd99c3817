/*
 * Holds the grounding factor settings for a distance function: a type code, a
 * separate-arc-resistance flag and three complex coefficients, Kl, ReRlXeXl and Z0Z1. Kl and Z0Z1
 * are saved in polar form (Amp as magnitude, Angle as phase in radians from Complex.Phase), while
 * ReRlXeXl is saved as its real and imaginary parts. Loading parses each value on its own with
 * invariant culture and falls back to the constructor default for any part that is missing or
 * unparsable, so a partial element still yields a complete object.
 */
using System;
using System.Globalization;
using System.Numerics;
using System.Xml.Linq;
using RetBase.Log;
using QuaneDor.Info;


namespace Sequencer.Model
{
    public class DistanceGroundingFactor : ISerializable
    {
        /// <summary>
        /// Defaults: Kl = 1+0i, ReRlXeXl = 1+1i, Z0Z1 = 4+0i; Z0Z1 saves as Amp 4, Angle 0.
        /// </summary>
        public DistanceGroundingFactor()
        {
            Type = 0;
            Kl = Complex.One;
            ReRlXeXl = new Complex(1, 1);
            Z0Z1 = new Complex(4, 0);

            IsSeparateArcResistance = false;
        }

        public DistanceGroundingFactor(DistanceGroundingFactor val)
        {
            Type = val.Type;
            Kl = new Complex(val.Kl.Real, val.Kl.Imaginary);
            ReRlXeXl = new Complex(val.ReRlXeXl.Real, val.ReRlXeXl.Imaginary);
            Z0Z1 = new Complex(val.Z0Z1.Real, val.Z0Z1.Imaginary);

            IsSeparateArcResistance = val.IsSeparateArcResistance;
        }

        public int Type { get; set; }
        public Complex Kl { get; set; }
        public Complex ReRlXeXl { get; set; }
        public Complex Z0Z1 { get; set; }
        public bool IsSeparateArcResistance { get; set; }

        /// <summary>
        /// Numbers use invariant culture so files read back the same under any locale; any failure
        /// is logged and null returned.
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                XElement root;
                try
                {
                    root = new XElement("GroundingFactor",
                                        new XAttribute("Type", Type),
                                        new XAttribute("IsSeparateArcResistance", IsSeparateArcResistance),
                                        new XElement("Kl",
                                                     new XAttribute("Amp", Kl.Magnitude.ToString(CultureInfo.InvariantCulture)),
                                                     new XAttribute("Angle", Kl.Phase.ToString(CultureInfo.InvariantCulture))),
                                        new XElement("ReRlXeXl",
                                                     new XAttribute("ReRl", ReRlXeXl.Real.ToString(CultureInfo.InvariantCulture)),
                                                     new XAttribute("XeXl", ReRlXeXl.Imaginary.ToString(CultureInfo.InvariantCulture))),
                                        new XElement("Z0Z1",
                                                     new XAttribute("Amp", Z0Z1.Magnitude.ToString(CultureInfo.InvariantCulture)),
                                                     new XAttribute("Angle", Z0Z1.Phase.ToString(CultureInfo.InvariantCulture)))
                        );
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    root = null;
                }

                return root;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Complex values are compared exactly with !=, part by part.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null)) return false;
            if (!(obj is DistanceGroundingFactor)) return false;

            if (((DistanceGroundingFactor)obj).Type != Type) return false;
            if (((DistanceGroundingFactor)obj).IsSeparateArcResistance != IsSeparateArcResistance) return false;
            if (((DistanceGroundingFactor)obj).Kl != Kl) return false;
            if (((DistanceGroundingFactor)obj).ReRlXeXl != ReRlXeXl) return false;
            if (((DistanceGroundingFactor)obj).Z0Z1 != Z0Z1) return false;

            return true;
        }

        public static bool operator ==(DistanceGroundingFactor val1, DistanceGroundingFactor val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2)) return true;
            if (ReferenceEquals(val1, null)) return false;

            return val1.Equals(val2);
        }

        public static bool operator !=(DistanceGroundingFactor val1, DistanceGroundingFactor val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) return false;
            if (ReferenceEquals(val1, null)) return true;

            return !val1.Equals(val2);
        }

        /// <summary>
        /// Returns false without touching any property when the element is null or not named
        /// GroundingFactor. Type becomes 0 and IsSeparateArcResistance false when their attributes
        /// are absent or invalid.
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                if (el == null || el.Name != "GroundingFactor")
                {
                    return false;
                }

                int nVal;
                bool bVal;
                double dVal, dVal2;

                XAttribute attr = el.Attribute("Type");
                Type = (attr != null) && int.TryParse(attr.Value, out nVal) ? nVal : 0;

                attr = el.Attribute("IsSeparateArcResistance");
                IsSeparateArcResistance = (attr != null) && bool.TryParse(attr.Value, out bVal) ? bVal : false;
                
                XElement root = el.Element("Kl");
                attr = (root != null) ? root.Attribute("Amp") : null;
                XAttribute attr2 = (root != null) ? root.Attribute("Angle") : null;
                // Both Amp and Angle must parse, otherwise Kl falls back to 1+0i; e.g. Amp 2 and
                // Angle 0 give Kl = 2+0i.
                if (root != null && attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal)
                    && attr2 != null && double.TryParse(attr2.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal2))
                {
                    Kl = Complex.FromPolarCoordinates(dVal, dVal2);
                }
                else Kl = new Complex(1, 0);

                root = el.Element("ReRlXeXl");
                attr = (root != null) ? root.Attribute("ReRl") : null;
                attr2 = (root != null) ? root.Attribute("XeXl") : null;
                // Stored as rectangular parts, unlike Kl and Z0Z1, so ReRl maps straight to the
                // real part and XeXl to the imaginary part.
                if (root != null && attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal)
                    && attr2 != null && double.TryParse(attr2.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal2))
                {
                    ReRlXeXl = new Complex(dVal, dVal2);
                }
                else ReRlXeXl = new Complex(1, 1);

                root = el.Element("Z0Z1");
                attr = (root != null) ? root.Attribute("Amp") : null;
                attr2 = (root != null) ? root.Attribute("Angle") : null;
                if (root != null && attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal)
                    && attr2 != null && double.TryParse(attr2.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal2))
                {
                    Z0Z1 = Complex.FromPolarCoordinates(dVal, dVal2);
                }
                else Z0Z1 = new Complex(4, 0);

                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }
    }
}

/*
 * Holds analog output settings in several alternative forms: independent values, fault values,
 * harmonics, Comtrade data, four Z-constant variants, symmetric components and an RL model.
 * DataType selects which form is active. Every section except the independent values is created
 * lazily. Changing DataType calls AddNewAnalogValuesWithTest, which builds the matching section
 * from Retom, so Retom has to be assigned before DataType changes. GetXElement and
 * LoadFromXElement save and restore every non-null section. GetRetomXElement, GetSamples and
 * FreqForAllSignals dispatch only to the section that DataType selects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using RetBase.Log;
using QuaneDor.Info;
using Mode = Sequencer.emBankType;

namespace Sequencer.Model
{
    public class AnalogValues
    {
        /// <summary>
        /// These codes share the DataType number space with the emBankType members cast to int, so
        /// each must differ from every enum value used in the switches below.
        /// </summary>
        private const int ZIConstDataType = 5;
        private const int ZUConstDataType = 6;
        private const int ZPerIConstDataType = 7;
        private const int ZPerUConstDataType = 8;

        /// <summary>
        /// Backing field for DataType. Its default of 0 means that assigning 0 to a fresh instance
        /// does not run the setter's creation logic.
        /// </summary>
        private int _dataType;

        /// <summary>
        /// Takes its Info from QuaneDor.Info.Info.GetInfo() and starts with only the independent
        /// values populated.
        /// </summary>
        public AnalogValues()
        {
            Retom = QuaneDor.Info.Info.GetInfo();

            DataType = 0;
            IsExpanded = true;
            IndependendValues = new IndependetValues(true);
            FaultValues = null;
            HarmonicValues = null;
            ZIConstValues = null;
            ZUConstValues = null;
            ZPerIConstValues = null;
            ZPerUConstValues = null;
            SymCompValues = null;
            RLModValues = null;
        }
        /// <summary>
        /// Copies each section through its own copy constructor, while Retom is shared as the same
        /// reference.
        /// </summary>
        public AnalogValues(AnalogValues val)
        {
            Retom = val.Retom;

            IsExpanded = val.IsExpanded;
            // Setting a non-zero DataType here makes the setter build a fresh section from Retom.
            // The matching copy line below then replaces or nulls it, so the copy ends up with
            // exactly the source's sections.
            DataType = val.DataType;
            IndependendValues = val.IndependendValues != null ? new IndependetValues(val.IndependendValues) : null;
            FaultValues = val.FaultValues != null ? new FaultValues(val.FaultValues) : null;
            HarmonicValues = val.HarmonicValues != null ? new HarmonicValues(val.HarmonicValues) : null;
            ComtradeValues = val.ComtradeValues != null ? new ComtradeAnalogValues(val.ComtradeValues) : null;
            ZIConstValues = val.ZIConstValues != null ? new ZIConstValues(val.ZIConstValues) : null;
            ZUConstValues = val.ZUConstValues != null ? new ZUConstValues(val.ZUConstValues) : null;
            ZPerIConstValues = val.ZPerIConstValues != null ? new ZPerIConstValues(val.ZPerIConstValues) : null;
            ZPerUConstValues = val.ZPerUConstValues != null ? new ZPerUConstValues(val.ZPerUConstValues) : null;
            SymCompValues = val.SymCompValues != null ? new SymCompValues(val.SymCompValues) : null;
            RLModValues = val.RLModValues != null ? new RLModelSettings(val.RLModValues) : null;
        }
        /// <summary>
        /// isSetNullValues is passed straight to the IndependetValues constructor. All other
        /// sections stay null until DataType changes.
        /// </summary>
        public AnalogValues(QuaneDor.Info.Info retom, bool isSetNullValues = true)
        {
            Retom = retom;
            IsExpanded = true;
            DataType = 0;
            IndependendValues = new IndependetValues(retom, isSetNullValues);
            FaultValues = null;
            HarmonicValues = null;
            ZIConstValues = null;
            ZUConstValues = null;
            ZPerIConstValues = null;
            ZPerUConstValues = null;
            SymCompValues = null;
            RLModValues = null;
        }

        public Info Retom { get; set; }

        public bool IsExpanded { get; set; }
        /// <summary>
        /// Only an actual change of value triggers creation. Reassigning the current code leaves
        /// the sections untouched.
        /// </summary>
        public int DataType
        {
            get { return _dataType; }
            set {
                if (_dataType != value) {
                    _dataType = value;
                    AddNewAnalogValuesWithTest();
                }
            }
        }
        public IndependetValues IndependendValues { get; set; }
        public FaultValues FaultValues { get; set; }
        public HarmonicValues HarmonicValues { get; set; }
        public ComtradeAnalogValues ComtradeValues { get; set; }
        public ZIConstValues ZIConstValues { get; set; }
        public ZUConstValues ZUConstValues { get; set; }
        public ZPerIConstValues ZPerIConstValues { get; set; }
        public ZPerUConstValues ZPerUConstValues { get; set; }
        public SymCompValues SymCompValues { get; set; }
        public RLModelSettings RLModValues { get; set; }

        /// <summary>
        /// For Harmonics, timeMax is the only input used. Code 0 and any unlisted code read the
        /// independent values' own frequency, and the listed model-based modes report a fixed 50.
        /// Comtrade returns -1 instead of a frequency.
        /// </summary>
        public double FreqForAllSignals(double timeMax)
        {
            switch (DataType) {
                case 0:
                    return IndependendValues.FreqForAllSignals;
                case (int)Mode.Fault:
                case ZIConstDataType:
                case ZUConstDataType:
                case ZPerIConstDataType:
                case ZPerUConstDataType:
                case (int)Mode.SymComp:
                case (int)Mode.RLModel:
                    return 50d;
                // Comtrade is the only listed mode that returns -1 rather than a frequency.
                case (int)Mode.Comtrade:
                    return -1;
                case (int)Mode.Harmonics:
                    return HarmonicValues.FreqForAllSignals(timeMax);
                default:
                    return 50d;
            }
        }

        /// <summary>
        /// Serialises every non-null section, whether or not it is active. DataType and
        /// ComtradeValues are not written here, and any exception from a section is logged and
        /// turns the whole result into null.
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try {
                    XElement retElement = new XElement("Analog", new XAttribute("IsExpanded", IsExpanded));
                    if (retElement == null) return null;

                    if (IndependendValues != null)
                        retElement.Add(IndependendValues.GetXElement);
                    if (FaultValues != null)
                        retElement.Add(FaultValues.GetXElement);
                    if (HarmonicValues != null)
                        retElement.Add(HarmonicValues.GetXElement);
                    if (ZIConstValues != null)
                        retElement.Add(ZIConstValues.GetXElement);
                    if (ZUConstValues != null)
                        retElement.Add(ZUConstValues.GetXElement);
                    if (ZPerIConstValues != null)
                        retElement.Add(ZPerIConstValues.GetXElement);
                    if (ZPerUConstValues != null)
                        retElement.Add(ZPerUConstValues.GetXElement);
                    if (SymCompValues != null)
                        retElement.Add(SymCompValues.GetXElement);
                    if (RLModValues != null)
                        retElement.Add(RLModValues.GetXElement);
                    return retElement;
                }
                catch (Exception e) {
                    Logging.LogWriteException(e);
                    return null;
                }
            }
        }
        /// <summary>
        /// Emits only the active section. An unlisted DataType falls back to the independent
        /// values, just as code 0 does.
        /// </summary>
        public XElement GetRetomXElement(Retom retom, double timeMax)
        {
            XElement retElement = new XElement("Analog");
            // A null retom yields null before any section is touched.
            if (retElement == null || retom == null) return null;

            // If the section for the active DataType is null, the call on it throws. The catch
            // then logs the exception and returns null.
            try {
                switch (DataType) {
                    case 0:
                        retElement.Add(IndependendValues.GetRetomXElement(retom));
                        break;
                    case (int)Mode.Fault:
                        retElement.Add(FaultValues.GetRetomXElement(retom));
                        break;
                    case (int)Mode.Harmonics:
                        retElement.Add(HarmonicValues.GetRetomXElement(retom, timeMax));
                        break;
                    case (int)Mode.Comtrade:
                        retElement.Add(ComtradeValues.GetRetomXElement(retom, timeMax));
                        break;
                    case ZIConstDataType:
                        retElement.Add(ZIConstValues.GetRetomXElement(retom));
                        break;
                    case ZUConstDataType:
                        retElement.Add(ZUConstValues.GetRetomXElement(retom));
                        break;
                    case ZPerIConstDataType:
                        retElement.Add(ZPerIConstValues.GetRetomXElement(retom));
                        break;
                    case ZPerUConstDataType:
                        retElement.Add(ZPerUConstValues.GetRetomXElement(retom));
                        break;
                    case (int)Mode.SymComp:
                        retElement.Add(SymCompValues.GetRetomXElement(retom));
                        break;
                    case (int)Mode.RLModel:
                        retElement.Add(RLModValues.GetRetomXElement(retom));
                        break;
                    default:
                        retElement.Add(IndependendValues.GetRetomXElement(retom));
                        break;
                }
                return retElement;
            }
            catch (Exception e) {
                Logging.LogWriteException(e);
                return null;
            }
        }
        /// <summary>
        /// Resets the existing sections in place and keeps them allocated. Setting DataType to 0
        /// creates nothing, because AddNewAnalogValuesWithTest has no case for 0.
        /// </summary>
        public void SetDefaultValues()
        {
            DataType = 0;
            IsExpanded = true;
            if (IndependendValues != null)
                IndependendValues.SetDefaultValues();
            if (FaultValues != null)
                FaultValues.SetDefaultValues();
            if (HarmonicValues != null)
                HarmonicValues.SetDefaultValues();
            if (ZIConstValues != null)
                ZIConstValues.SetDefaultValues();
            if (ZUConstValues != null)
                ZUConstValues.SetDefaultValues();
            if (ZPerIConstValues != null)
                ZPerIConstValues.SetDefaultValues();
            if (ZPerUConstValues != null)
                ZPerUConstValues.SetDefaultValues();
            if (SymCompValues != null)
                SymCompValues.SetDefaultValues();
            if (RLModValues != null)
                RLModValues.SetDefaultValues();
        }
        /// <summary>
        /// Unlike the public overload, this replaces the independent values with a fresh instance
        /// and drops every other section except ComtradeValues. LoadFromXElement uses it when the
        /// element is missing or has the wrong name.
        /// </summary>
        private void SetDefaultValues(QuaneDor.Info.Info retom)
        {
            Retom = retom;
            DataType = 0;
            IsExpanded = true;
            IndependendValues = new IndependetValues(retom, true);
            FaultValues = null;
            HarmonicValues = null;
            ZIConstValues = null;
            ZUConstValues = null;
            ZPerIConstValues = null;
            ZPerUConstValues = null;
            SymCompValues = null;
            RLModValues = null;
        }

        /// <summary>
        /// Each Add…WithTest helper builds its section only when it is still null, so switching
        /// DataType back and forth keeps earlier edits.
        /// </summary>
        private void AddFaultValuesWithTest()
        {
            if (FaultValues == null)
                FaultValues = new FaultValues(Retom);
        }
        private void AddHarmonicValuesWithTest()
        {
            if (HarmonicValues == null)
                HarmonicValues = new HarmonicValues(Retom);
        }
        private void AddZIConstValuesWithTest()
        {
            if (ZIConstValues == null)
                ZIConstValues = new ZIConstValues(Retom);
        }
        private void AddZUConstValuesWithTest()
        {
            if (ZUConstValues == null)
                ZUConstValues = new ZUConstValues(Retom);
        }
        private void AddZPerIConstValuesWithTest()
        {
            if (ZPerIConstValues == null)
                ZPerIConstValues = new ZPerIConstValues(Retom);
        }
        private void AddZPerUConstValuesWithTest()
        {
            if (ZPerUConstValues == null)
                ZPerUConstValues = new ZPerUConstValues(Retom);
        }
        private void AddSymCompValuesWithTest()
        {
            if (SymCompValues == null)
                SymCompValues = new SymCompValues(Retom);
        }
        private void AddRLModelValuesWithTest()
        {
            if (RLModValues == null)
                RLModValues = new RLModelSettings(Retom);
        }
        /// <summary>
        /// Comtrade and code 0 have no case here, so selecting them never creates a section.
        /// </summary>
        private void AddNewAnalogValuesWithTest()
        {
            switch (_dataType) {
                case (int)Mode.Fault:
                    AddFaultValuesWithTest();
                    break;
                case (int)Mode.Harmonics:
                    AddHarmonicValuesWithTest();
                    break;
                case ZIConstDataType:
                    AddZIConstValuesWithTest();
                    break;
                case ZUConstDataType:
                    AddZUConstValuesWithTest();
                    break;
                case ZPerIConstDataType:
                    AddZPerIConstValuesWithTest();
                    break;
                case ZPerUConstDataType:
                    AddZPerUConstValuesWithTest();
                    break;
                case (int)Mode.SymComp:
                    AddSymCompValuesWithTest();
                    break;
                case (int)Mode.RLModel:
                    AddRLModelValuesWithTest();
                    break;
            }
        }
        //The loading operator
        public bool LoadFromXElement(XElement el, QuaneDor.Info.Info retom)
        {
            // Retom is assigned before validation, so even a rejected element leaves the new Info
            // in place. DataType itself is not read here and keeps its current value.
            Retom = retom;
            try {
                if (el == null || el.Name != "Analog") {
                    SetDefaultValues(retom);
                    return false;
                }
                XAttribute attr = el.Attribute("IsExpanded");
                bool isExp;
                // IsExpanded changes only when the attribute exists and parses as a boolean.
                // Otherwise the previous value is kept, so the fallback to true in the conditional
                // is never taken.
                if (attr != null && bool.TryParse(attr.Value, out isExp))
                    IsExpanded =
                        attr != null && bool.TryParse(attr.Value, out isExp) ? isExp : true;

                // Each Outputs child is routed by its own DataType attribute, and existing
                // sections are reused and overwritten rather than replaced. A later child with the
                // same code loads over the earlier one.
                List<XElement> elements = el.Elements("Outputs").ToList();
                foreach (XElement xElement in elements) {
                    // A missing or non-numeric DataType attribute throws, and the catch returns
                    // false. Sections loaded before that child keep their new data, and children
                    // with unknown codes are skipped.
                    switch (int.Parse(xElement.Attribute("DataType").Value)) {
                        case 0:
                            if (IndependendValues == null)
                                IndependendValues = new IndependetValues(false);
                            IndependendValues.LoadFromXElement(xElement, retom);
                            break;
                        case (int)Mode.Fault:
                            if (FaultValues == null)
                                FaultValues = new FaultValues();
                            FaultValues.LoadFromXElement(xElement, retom);
                            break;
                        case (int)Mode.Harmonics:
                            if (HarmonicValues == null)
                                HarmonicValues = new HarmonicValues();
                            HarmonicValues.LoadFromXElement(xElement, retom);
                            break;
                        case ZIConstDataType:
                            if (ZIConstValues == null)
                                ZIConstValues = new ZIConstValues();
                            ZIConstValues.LoadFromXElement(xElement, retom);
                            break;
                        case ZUConstDataType:
                            if (ZUConstValues == null)
                                ZUConstValues = new ZUConstValues();
                            ZUConstValues.LoadFromXElement(xElement, retom);
                            break;
                        case ZPerIConstDataType:
                            if (ZPerIConstValues == null)
                                ZPerIConstValues = new ZPerIConstValues();
                            ZPerIConstValues.LoadFromXElement(xElement, retom);
                            break;
                        case ZPerUConstDataType:
                            if (ZPerUConstValues == null)
                                ZPerUConstValues = new ZPerUConstValues();
                            ZPerUConstValues.LoadFromXElement(xElement, retom);
                            break;
                        case (int)Mode.SymComp:
                            if (SymCompValues == null)
                                SymCompValues = new SymCompValues();
                            SymCompValues.LoadFromXElement(xElement, retom);
                            break;
                        case (int)Mode.RLModel:
                            if (RLModValues == null)
                                RLModValues = new RLModelSettings();
                            RLModValues.LoadFromXElement(xElement, retom);
                            break;
                    }
                }
                // An RLModel child is also accepted directly under Analog, in addition to an
                // Outputs child with the RLModel code. If both are present, this one is loaded
                // last.
                XElement modelElement = el.Element("RLModel");
                if (modelElement != null) {
                    if (RLModValues == null)
                        RLModValues = new RLModelSettings();
                    RLModValues.LoadFromXElement(modelElement, retom);
                }
                return true;
            }
            catch (Exception e) {
                Logging.LogWriteException(e);
                return false;
            }
        }
        /// <summary>
        /// Unlike GetRetomXElement, this has no catch, so a null active section throws to the
        /// caller. Harmonics ignores tOffset, and the RL model uses only sampleRate.
        /// </summary>
        public List<List<PointF>> GetSamples(double tMax, double tOffset = 0.0d, double sampleRate = -1.0)
        {
            switch (DataType) {
                case 0:
                    return (IndependendValues.GetSamples(tMax, tOffset, sampleRate) ?? null);
                case (int)Mode.Fault:
                    return (FaultValues.GetSamples(tMax, tOffset, sampleRate) ?? null);
                case (int)Mode.Harmonics:
                    return (HarmonicValues.GetSamples(tMax, sampleRate) ?? null);
                case ZIConstDataType:
                    return (ZIConstValues.GetSamples(tMax, tOffset, sampleRate) ?? null);
                case ZUConstDataType:
                    return (ZUConstValues.GetSamples(tMax, tOffset, sampleRate) ?? null);
                case ZPerIConstDataType:
                    return (ZPerIConstValues.GetSamples(tMax, tOffset, sampleRate) ?? null);
                case ZPerUConstDataType:
                    return (ZPerUConstValues.GetSamples(tMax, tOffset, sampleRate) ?? null);
                case (int)Mode.SymComp:
                    return (SymCompValues.GetSamples(tMax, tOffset, sampleRate) ?? null);
                case (int)Mode.RLModel:
                    return (RLModValues.GetSamples(sampleRate) ?? null);
                default:
                    return (IndependendValues.GetSamples(tMax, tOffset, sampleRate) ?? null);
            }
        }

        /// <summary>
        /// Defers to the object hash, so two instances that Equals treats as equal can still hash
        /// differently.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Compares only the nine section properties, using each type's != operator. DataType,
        /// IsExpanded, Retom and ComtradeValues take no part in the result.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is AnalogValues)) return false;

            if (((AnalogValues)obj).IndependendValues != IndependendValues) return false;
            if (((AnalogValues)obj).FaultValues != FaultValues) return false;
            if (((AnalogValues)obj).HarmonicValues != HarmonicValues) return false;
            if (((AnalogValues)obj).ZIConstValues != ZIConstValues) return false;
            if (((AnalogValues)obj).ZUConstValues != ZUConstValues) return false;
            if (((AnalogValues)obj).ZPerIConstValues != ZPerIConstValues) return false;
            if (((AnalogValues)obj).ZPerUConstValues != ZPerUConstValues) return false;
            if (((AnalogValues)obj).SymCompValues != SymCompValues) return false;
            if (((AnalogValues)obj).RLModValues != RLModValues) return false;

            return true;
        }
        /// <summary>
        /// Two nulls or the same reference are equal. A null left side against a non-null right
        /// side is unequal, and every other case goes to Equals, which returns false for a null
        /// right side.
        /// </summary>
        public static bool operator ==(AnalogValues val1, AnalogValues val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2)) return true;
            if (ReferenceEquals(val1, null)) return false;
            return val1.Equals(val2);
        }
        /// <summary>
        /// Mirrors ==, except that the same reference on both sides goes through Equals instead of
        /// short-circuiting.
        /// </summary>
        public static bool operator !=(AnalogValues val1, AnalogValues val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) return false;
            if (ReferenceEquals(val1, null)) return true;
            return !val1.Equals(val2);
        }
    }
}

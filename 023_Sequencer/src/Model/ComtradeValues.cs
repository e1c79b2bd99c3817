/*
 * Holds the COMTRADE part of a bank: the file settings list plus analog and binary assignment
 * objects. The Files setter passes the same list instance to both assignment objects, so every
 * constructor and loader sets AnalogValues and BinaryValues before Files. Saving nests "Files",
 * then the analog and binary elements under "Comtrade". Loading rebuilds all three and drops files
 * that fail to load. Equality compares files in order and then both assignment objects with !=.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using RetBase.Log;
using QuaneDor.Info;

namespace Sequencer.Model
{
    /// <summary>
    /// Значения банка COMTRADE: загруженные файлы и назначения их аналоговых и дискретных записей
    /// выходам прибора. Все части используют один список файлов. Сохраняется элементом "Comtrade".
    /// </summary>
    public class ComtradeValues
    {
        /// <summary>
        /// The parameterless form uses the device info from Info.GetInfo().
        /// </summary>
        public ComtradeValues() : this(Info.GetInfo())
        {
        }

        public ComtradeValues(Info retom)
        {
            Retom = retom;
            AnalogValues = new ComtradeAnalogValues(retom);
            BinaryValues = new ComtradeBinaryValues(retom);
            // Files is assigned last so the setter can hand the list to both assignment objects.
            Files = new List<ComtradeFileSettings>();
        }

        /// <summary>
        /// Файлы копируются, аналоговые и дискретные назначения получают новый список файлов.
        /// </summary>
        public ComtradeValues(ComtradeValues val)
        {
            Retom = val.Retom;
            AnalogValues = new ComtradeAnalogValues(val.AnalogValues);
            BinaryValues = new ComtradeBinaryValues(val.BinaryValues);
            // Each file setting is rebuilt as a new object, and the setter then replaces whatever
            // file list the copied assignment objects had with this new list.
            Files = new List<ComtradeFileSettings>(val.Files.Select(f => new ComtradeFileSettings(f)));
        }

        public Info Retom { get; set; }

        public ComtradeAnalogValues AnalogValues { get; set; }

        public ComtradeBinaryValues BinaryValues { get; set; }

        private List<ComtradeFileSettings> _files;
        public List<ComtradeFileSettings> Files
        {
            get { return _files; }
            set
            {
                _files = value;
                // A null assignment object is skipped. Replacing AnalogValues or BinaryValues
                // later does not give it the current list, so Files must be reassigned afterwards.
                if (AnalogValues != null) AnalogValues.Files = _files;
                if (BinaryValues != null) BinaryValues.Files = _files;
            }
        }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    return new XElement("Comtrade",
                        new XElement("Files", Files.Select(f => f.GetXElement)),
                        AnalogValues.GetXElement,
                        BinaryValues.GetXElement);
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Файлы, которые не удалось загрузить, пропускаются.
        /// </summary>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                Retom = retom;
                // A missing or wrongly named element resets everything to empty and returns false.
                if (el == null || el.Name != "Comtrade")
                {
                    AnalogValues = new ComtradeAnalogValues(retom);
                    BinaryValues = new ComtradeBinaryValues(retom);
                    Files = new List<ComtradeFileSettings>();
                    return false;
                }
                var files = new List<ComtradeFileSettings>();
                XElement filesEl = el.Element("Files");
                if (filesEl != null)
                {
                    foreach (XElement fEl in filesEl.Elements("File"))
                    {
                        var f = new ComtradeFileSettings();
                        // A file that fails to load is dropped without error, and the remaining
                        // files keep their relative order.
                        if (f.LoadFromXElement(fEl))
                            files.Add(f);
                    }
                }
                AnalogValues = new ComtradeAnalogValues(el.Element("Analog"), retom);
                BinaryValues = new ComtradeBinaryValues(el.Element("Binary"), retom);
                // Files is set after the new assignment objects exist so they receive the loaded
                // list.
                Files = files;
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
            if (!(obj is ComtradeValues)) return false;
            var val = (ComtradeValues)obj;
            if (val.Files.Count != Files.Count) return false;
            for (int i = 0; i < Files.Count; i++)
                if (val.Files[i] != Files[i]) return false;
            if (val.AnalogValues != AnalogValues) return false;
            if (val.BinaryValues != BinaryValues) return false;
            return true;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static bool operator ==(ComtradeValues val1, ComtradeValues val2)
        {
            // Two nulls or the same reference are equal; a null left side with a non-null right
            // side is not. Otherwise Equals decides, and it returns false for a null right side.
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || ReferenceEquals(val1, val2)) return true;
            if (ReferenceEquals(val1, null)) return false;
            return val1.Equals(val2);
        }
        public static bool operator !=(ComtradeValues val1, ComtradeValues val2)
        {
            return !(val1 == val2);
        }
    }
}

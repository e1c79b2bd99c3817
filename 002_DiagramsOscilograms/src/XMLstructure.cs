using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Чтение и запись XML: контакты из событий, конфигурация сигналов, списки точек
    /// </summary>
    public static class XMLstructure
    {
        /// <summary>
        /// Контакты из секции Events: Event(Type, Time, Status). Каждый тип события - своя группа
        /// контактов (Type "0" - входы, иначе выходы); Status - слова UInt64 через ';', старшее первым,
        /// бит j - состояние контакта j. Число контактов берётся из InContactsCount/OutContactsCount.
        /// </summary>
        public static List<List<ContactsGraphika.Structure>> XMLtoContacts(XElement events, GlobalData gd)
        {
            var res = new List<List<ContactsGraphika.Structure>>();
            if (events == null) return res;
            var types = new List<string>();
            foreach (XElement ev in events.Elements("Event"))
            {
                string tp = (string)ev.Attribute("Type") ?? "0";
                double time = double.Parse((string)ev.Attribute("Time") ?? "0", NumberStyles.Any, CultureInfo.InvariantCulture);
                string status = (string)ev.Attribute("Status") ?? "0";
                List<byte> bytes = new List<byte>();
                // Words come most significant first. Reversing puts the lowest word first, so bit
                // j of the array is bit j of the full number. For example, "1;2" sets bit 1 from 2
                // and bit 64 from 1.
                foreach (string word in status.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Reverse())
                    bytes.AddRange(BitConverter.GetBytes(Convert.ToUInt64(word)));
                BitArray bits = new BitArray(bytes.ToArray());
                string countAttr = (string)events.Attribute(tp == "0" ? "InContactsCount" : "OutContactsCount");
                // Length truncates extra bits or pads with false. Without the attribute, each word
                // gives 64 contacts.
                if (countAttr != null) bits.Length = int.Parse(countAttr);

                // Groups follow the order in which each Type first appears.
                int g = types.IndexOf(tp);
                if (g == -1)
                {
                    types.Add(tp);
                    res.Add(new List<ContactsGraphika.Structure>());
                    g = res.Count - 1;
                }
                for (int j = 0; j < bits.Length; j++)
                {
                    // A contact is created when an event first has that many bits. A later,
                    // shorter event adds no point to higher contacts.
                    if (res[g].Count <= j)
                    {
                        res[g].Add(new ContactsGraphika.Structure());
                        res[g][j].InOutConts = tp;
                    }
                    res[g][j].PointsList.Add(new PointF((float)time, bits[j] ? 1 : 0));
                }
            }
            return res;
        }

        /// <summary>
        /// Сохранение конфигурации сигналов (имя, тип, фаза, цвет, видимость) в gd.SettingsFileName
        /// </summary>
        public static void SignalsSettingToXml(GlobalData gd)
        {
            XElement root = new XElement("SignalsSettings");
            foreach (var ser in gd.GZ.StructOb.SignalsSeriesList)
            {
                root.Add(new XElement("Signal",
                    new XAttribute("Potok", ser.PotokName),
                    new XAttribute("Name", ser.name),
                    new XAttribute("IUtype", ser.IUtype),
                    new XAttribute("Phase", ser.Phase),
                    new XAttribute("Color", ser.cvet.ToArgb()),
                    new XAttribute("Visible", ser.visible)));
            }
            root.Save(gd.SettingsFileName);
        }

        /// <summary>
        /// Загрузка конфигурации сигналов: i-й элемент применяется к i-му сигналу того же потока.
        /// false - файла нет или он не читается
        /// </summary>
        public static bool SignalsSettingsFromXml(GlobalData gd)
        {
            try
            {
                if (!File.Exists(gd.SettingsFileName)) return false;
                var list = XDocument.Load(gd.SettingsFileName).Root.Elements("Signal").ToList();
                var series = gd.GZ.StructOb.SignalsSeriesList;
                // Matching is by position only, up to the shorter list. An entry whose Potok
                // differs is skipped, not searched for.
                for (int i = 0; i < list.Count && i < series.Count; i++)
                {
                    if ((string)list[i].Attribute("Potok") != series[i].PotokName) continue;
                    series[i].name = (string)list[i].Attribute("Name");
                    series[i].IUtype = (string)list[i].Attribute("IUtype");
                    series[i].Phase = (string)list[i].Attribute("Phase");
                    // A missing Color or Visible attribute throws. The method then returns false,
                    // while earlier signals stay changed.
                    series[i].cvet = Color.FromArgb((int)list[i].Attribute("Color"));
                    series[i].visible = (bool)list[i].Attribute("Visible");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Пробная сетка точек countX на countY с шагом 1 от start
        /// </summary>
        public static List<PointF> TestPointsCreate(PointF start, int countX, int countY)
        {
            var res = new List<PointF>();
            // X is the outer loop. With start (0,0) and a 2 by 2 grid, the result is (0,0), (0,1),
            // (1,0), (1,1).
            for (int i = 0; i < countX; i++)
                for (int j = 0; j < countY; j++)
                    res.Add(new PointF(start.X + i, start.Y + j));
            return res;
        }

        public static void CrateXml(List<PointF> points, string FileName)
        {
            // Invariant culture lets LoadXmlStrucuture read the same numbers under any locale. An
            // existing file is overwritten.
            new XElement("Points", points.Select(p => new XElement("Point",
                new XAttribute("X", p.X.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("Y", p.Y.ToString(CultureInfo.InvariantCulture))))).Save(FileName);
        }

        public static List<PointF> LoadXmlStrucuture(string FileName)
        {
            return XDocument.Load(FileName).Root.Elements("Point").Select(p => new PointF(
                float.Parse((string)p.Attribute("X"), CultureInfo.InvariantCulture),
                float.Parse((string)p.Attribute("Y"), CultureInfo.InvariantCulture))).ToList();
        }
    }
}

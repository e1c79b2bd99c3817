/*
 * Models one fault entry: an index, a fault Type shared by both channels, a flag saying whether
 * the current and voltage faults are equal, and two FaultIU parameter sets. The index and XElement
 * constructors start from defaults. The XElement constructor then overlays values read from a
 * "Fault" element, sending each FaultIU child to FaultI or FaultU by its ChannelType. GetXElement
 * writes the same layout back, and Changed reaches listeners only when OnChanged is called.
 */
using QuaneDor.Sequencer.Core;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace QuaneDor.Sequencer.Model
{
    public class Fault: IItem
    {
        #region Базовые свойства
        /// <summary>
        /// Индекс
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Тип Коротких замыканий для всех параметров (ток и напряжение)
        /// </summary>
        public int Type { get; set; }

        public bool IsEqualsIUFaults { get; set; }

        public FaultIU FaultI { get; set; }

        public FaultIU FaultU { get; set; }

        #endregion
        
        #region События

        /// <summary>
        /// Raised only through OnChanged, which nothing in this class calls, so every notification
        /// starts in outside code.
        /// </summary>
        public event EventHandler Changed;

        public void OnChanged()
        {
            // Sends null as the event arguments; with no subscribers nothing happens.
            if (Changed != null)
                Changed(this, null);
        }
        #endregion

        #region Конструкторы и функции

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public Fault()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Конструктор с индексом
        /// </summary>
        public Fault(int index) : this()
        {
            Index = index;
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="val"></param>
        public Fault(Fault val)
        {
            // Copies the fields and builds new FaultIU objects, so edits to the copy's parameters
            // do not reach the source; Changed subscribers are not carried over.
            Index = val.Index;
            Type = val.Type;
            IsEqualsIUFaults = val.IsEqualsIUFaults;
            FaultI = new FaultIU(val.FaultI);
            FaultU = new FaultIU(val.FaultU);
        }

        /// <summary>
        /// Конструктор по XElement
        /// </summary>
        /// <param name="el"></param>
        public Fault(XElement el) : this()
        {
            LoadFromXElement(el);
        }


        /// <summary>
        /// Функция сброса всех значений на значения по умолчанию
        /// </summary>
        void SetDefaultValues()
        {
            Index = 0;
            Type = 0;
            IsEqualsIUFaults = true;
            // FaultIU arguments run fault type, channel type, amplitude, angle: FaultI gets
            // ChannelType 0 with Amp 1 and Angle 0, FaultU gets ChannelType 1 with Amp 0 and Angle
            // 0, and both take Type, which is 0 at this point.
            FaultI = new FaultIU(Type, 0, 1, 0);
            FaultU = new FaultIU(Type, 1, 0, 0);
        }
        #endregion
        
        #region Конвертация к/из XElement

        /// <summary>
        /// Конвертация в XElement для сохранения в XML
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    XElement el = new XElement("Fault",new XAttribute("Index",Index.ToString()),
                                                       new XAttribute("Type", Type.ToString()),
                                                       new XAttribute("EqualsIUFaults", IsEqualsIUFaults.ToString()));
                    if(el==null)
                        return null;

                    // Добавляем параметры КЗ по току и напряжению
                    el.Add(FaultI.GetXElement);
                    // A FaultIU whose GetXElement returned null adds nothing, since XElement.Add
                    // ignores null content.
                    el.Add(FaultU.GetXElement);

                    return el;
                }
                catch (Exception ex)
                {
                }
                return null;
            }
        }

        /// <summary>
        /// Функция загрузки из XElement
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                // A null or differently named element resets the whole object, FaultI and FaultU
                // included, and reports false.
                if (el == null ||el.Name != "Fault")
                {
                    SetDefaultValues();
                    return false;
                }

                // Номер и тип КЗ вытаскиваем
                int Val;
                XAttribute attr = el.Attribute("Index");
                // Each attribute falls back on its own: a missing or unparsable Index or Type
                // becomes 0, and EqualsIUFaults becomes true.
                Index = attr != null && Int32.TryParse(attr.Value, out Val) ? Val : 0; 
                attr = el.Attribute("Type");
                Type = attr != null && Int32.TryParse(attr.Value, out Val) ? Val : 0;
                attr = el.Attribute("EqualsIUFaults");
                Boolean val;
                IsEqualsIUFaults = attr != null && Boolean.TryParse(attr.Value, out val) ? val : true;



                // ChannelType 0 goes to FaultI and any other value to FaultU. If two children
                // share a channel the later one wins, and a channel with no child keeps its
                // previous FaultIU, which after the XElement constructor is the default one.
                IEnumerable<XElement> els = el.Elements("FaultIU");
                foreach (XElement itm in els)
                {
                    FaultIU FaultParam = new FaultIU(itm);
                    if (FaultParam.ChannelType == 0)
                        FaultI = FaultParam;
                    else
                        FaultU = FaultParam;
                }
                        
                return true;
            }
            catch (Exception ex)
            {
                // Any exception while reading resets all values, so a partly loaded fault is not
                // kept.
                SetDefaultValues();
                return false;
            }
        }


        #endregion 
    }
}

/*
 * Keeps the ordered list of Fault entries and converts it to and from a "Faults" element. A new
 * instance holds one Fault with index 0. Loading replaces the list with the "Fault" children
 * sorted by their Index attribute. A null element or a parse failure falls back to that single
 * default fault.
 */
using QuaneDor.Sequencer.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuaneDor.Sequencer.Model
{
    public class Faults
    {
        public List<Fault> FaultsList { get; set; }

        #region Конструкторы и функции

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public Faults()
        {
            SetDefaultValues();
        }


        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="val"></param>
        public Faults(Faults val)
        {
            // Copies only the list: both instances share the same Fault objects, so a fault edited
            // through one is changed in the other too.
            FaultsList = new List<Fault>(val.FaultsList);
        }

        /// <summary>
        /// Builds a fresh list on every read, so assigning it never shares a list between
        /// instances.
        /// </summary>
        public List<Fault> DefaultFaults
        {
            get
            {
                return new List<Fault>()
                {
                    new Fault(0)
                };
            }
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
                    // An empty FaultsList yields an empty "Faults" element rather than null.
                    var FaultsEl = new XElement("Faults");
                    if (FaultsEl != null)
                    
                        foreach (var fault in FaultsList)
                            FaultsEl.Add(fault.GetXElement);

                    return FaultsEl;
                }
                catch (Exception ex)
                {
                }
                return null;
            }
        }

        void SetDefaultValues()
        {
            FaultsList = DefaultFaults;
        }

        /// <summary>
        /// Загрузка всех коротких замыканий, сортированных по индексу
        /// </summary>
        /// <param name="el"></param>
        bool LoadFaults(XElement el)
        {
            try
            {
                // The list is emptied before the null check, so a null element passed here leaves
                // it empty rather than default.
                FaultsList.Clear();
                if (el == null)
                    return false;

                // Int32.Parse runs when the foreach below enumerates the query, and a missing or
                // non-numeric Index throws there so the catch restores the default list. Sorting
                // finishes before the first Add, so no partial list is kept. Example: indexes 2,
                // 0, 1 load in the order 0, 1, 2.
                var xels = from el2 in el.Elements("Fault")
                           orderby Int32.Parse(el2.Attribute("Index").Value)
                           select el2;
                if (xels == null)
                {
                    SetDefaultValues();
                    return false;
                }

                // Добавляем повреждения в список
                foreach (var xel in xels)
                {
                    FaultsList.Add(new Fault(xel));
                }
                // An element with no Fault children leaves an empty list and still returns true.
                return true;
            }
            catch (Exception ex)
            {
                SetDefaultValues();
                return false;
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
                // Null input resets to the single default fault and returns false.
                if (el == null)
                {
                    SetDefaultValues();
                    return false;
                }

                return LoadFaults(el);
            }
            catch
            {
                SetDefaultValues();
                return false;
            }
        }
        #endregion 
    }
}

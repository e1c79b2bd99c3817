/*
 * Describes one output contact stored as an "Output" XML element: the base item fields plus
 * InitState. The parameterless constructor yields a disabled contact with index 0 and InitState 0.
 * The index constructor enables the contact by default. The XElement constructor overlays a loaded
 * element onto the disabled default.
 */
using QuaneDor.Sequencer.Core;
using System;
using System.Xml.Linq;

namespace QuaneDor.Sequencer.Model
{
    public class OutContact : BaseItem, IItem
    {
        #region Классические свойства

        /// <summary>
        /// Начальное состояние контакта
        /// </summary>
        public int InitState { get; set; }
        #endregion

        #region Конструкторы и функции

        /// <summary>
        /// Index 0 gives Name "1" and Title "Конт.1", the same one-based numbering seen in saved
        /// files.
        /// </summary>
        private string ContName(int index)
        {
            return (index + 1).ToString();
        }

        private string ContTitle(int index)
        {
            return "Конт." + (index + 1).ToString();
        }

        /// <summary>
        /// Ноль-конструктор
        /// </summary>
        public OutContact()
        {
            // Просто присваиваем значения по умолчанию
            Index = 0;
            // InitState is not assigned here and keeps the int default of 0.
            IsEnabled = false;
            Name = ContName(Index);
            Title = ContTitle(Index);
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="val"></param>
        public OutContact(OutContact val)
        {
            Index = val.Index;
            IsEnabled = val.IsEnabled;
            Name = val.Name;
            Title = val.Title;
            InitState = val.InitState;
        }

        /// <summary>
        /// Конструктор присванивания
        /// </summary>
        /// <param name="index"></param>
        /// <param name="initState"></param>
        /// <param name="enabled"></param>
        public OutContact(int index, int initState = 0, bool enabled = true)
        {
            // IsEnabled defaults to true here, the opposite of the parameterless constructor.
            Index = index;
            IsEnabled = enabled;
            Name = ContName(Index);
            Title = ContTitle(Index);
            InitState = initState;
        }

        /// <summary>
        /// Конструктор с использованием XElement
        /// </summary>
        /// <param name="el"></param>
        public OutContact(XElement el): this()
        {
            LoadFromXElement(el);
        }
        #endregion

        #region Конвертация к/из XElement

        /// <summary>
        /// Функция загрузки из XElement
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                // Null input throws and is caught as false; a differently named element returns
                // false and leaves the current values as they are.
                if (el.Name != "Output")
                    return false;

                LoadBaseFromXElement(el);

                // InitState is overwritten only by an attribute that is present and parses as an
                // integer.
                attr = el.Attribute("InitState");
                if (attr != null)
                {
                    if (Int32.TryParse(attr.Value, out nVal))
                        InitState = nVal;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Конвертация в XElement для сохранения в XML
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // Errors from the base element or the attribute are swallowed and null is
                    // returned.
                    XElement el = GetBaseXElement("Output");
                    el.Add(new XAttribute("InitState", InitState.ToString()));
                    return el;
                }
                catch (Exception ex)
                {
                }
                return null;
            }
        }

        #endregion
    }

}

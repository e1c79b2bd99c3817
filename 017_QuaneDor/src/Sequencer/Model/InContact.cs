/*
 * Describes one input contact stored as an "Input" XML element: the base item fields plus an
 * integer Type. Default instances are disabled with index 0, while the index constructor enables
 * the contact unless told otherwise. The XElement constructor starts from the disabled default and
 * then overlays the element's values.
 */
using QuaneDor.Sequencer.Core;
using System;
using System.Xml.Linq;

namespace QuaneDor.Sequencer.Model
{
    public class InContact : BaseItem, IItem
    {
        #region Классические свойства

        /// <summary>
        /// Тип определения состояния
        /// </summary>
        public int Type { get; set; }
        #endregion

        #region Конструкторы и функции

        /// <summary>
        /// The shown number is one-based: index 0 gives Name "1", and ContTitle gives Title
        /// "Конт.1".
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
        public InContact()
        {
            // Просто присваиваем значения по умолчанию
            Index = 0;
            Type = 0;
            IsEnabled = false;
            Name = ContName(Index);
            Title = ContTitle(Index);
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="val"></param>
        public InContact(InContact val)
        {
            // All copied fields are value types or strings, so the copy shares no mutable state
            // with the source.
            Index = val.Index;
            Type = val.Type;
            IsEnabled = val.IsEnabled;
            Name = val.Name;
            Title = val.Title;
        }

        /// <summary>
        /// Конструктор присванивания
        /// </summary>
        /// <param name="index"></param>
        /// <param name="type"></param>
        /// <param name="enabled"></param>
        public InContact(int index, int type=0, bool enabled=true)
        {
            // Unlike the parameterless constructor, IsEnabled defaults to true here.
            Index = index;
            Type = type;
            IsEnabled = enabled;
            Name = ContName(Index);
            Title = ContTitle(Index);
        }

        /// <summary>
        /// Конструктор с использованием XElement
        /// </summary>
        /// <param name="el"></param>
        public InContact(XElement el): this()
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
                // A null element throws here and is caught as false; a wrong name returns false
                // without changing anything.
                if (el.Name != "Input")
                    return false;

                LoadBaseFromXElement(el);

                // Type changes only when the attribute exists and parses as an integer; otherwise
                // the previous value stays.
                attr = el.Attribute("Type");
                if (attr != null)
                {
                    if (Int32.TryParse(attr.Value, out nVal))
                        Type = nVal;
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
                    // Any failure while building returns null, which ItemsList.GetXElement passes
                    // to Add, where it is ignored.
                    XElement el = GetBaseXElement("Input");
                    el.Add(new XAttribute("Type", Type.ToString()));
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

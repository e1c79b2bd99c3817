using QuaneDor.Sequencer.Core;
using System;
using System.Linq.Expressions;
using System.Xml.Linq;

namespace QuaneDor.Sequencer.Model
{
    /// <summary>
    /// A stage of the sequence: end time, angle continuity, output values, switching conditions and
    /// output-contact rules, all saved under a "Bank" element.
    /// </summary>
    public class Bank : BaseItem, IItem
	{
        #region Классические свойства

        /// <summary>
        /// Вид регулировки банка:
        /// 0 - ГРР с изменяющимся выходным током
        /// 1 - ГРР с изменяющимся выходным напрежением
        /// 2 - РПН ГГ
        /// 3 - Синхронизация
        /// 4 - Ручное управление выходом
        /// </summary>
        public int Type { get; set; }
		
		/// <summary>
		/// Время окончания банка со времени начала
		/// </summary>
		public Double Time { get; set; }
		
		/// <summary>
		/// Непрерывность угла
		/// </summary>
		public Boolean ContinueAngle { get; set; }

		/// <summary>
		/// Аналоговые значения на Выходе банка
		/// </summary>
		public AnalogValues AnalogVals { get; set; }

		/// <summary>
		/// Условия переключения
		/// </summary>
		public SwitchConditions SwitchConditions { get; set; }


		/// <summary>
		/// Условия Выходных контактов
		/// </summary>
		public OutContactConditions OutContactsConditions { get; set; }


        #endregion

        #region Констркуторы и вспомогательные функции

        /// <summary>
        /// Пустой конструктор для сбора конструкторов
        /// Сбрасывает все переменные на значения по умолчанию
        /// </summary>
        public Bank()
		{
			// Every field gets a value here, so the indexed and XML constructors that chain to
			// this one start from a complete object.
			SetDefaultValues();
		}

        /// <summary>
        /// Конструктор с номером банка
        /// </summary>
        /// <param name="index"></param>
        public Bank(int index) : this()
        {
            Index = index;
            Name = BankName(Index);
            Title = BankTitle(Index);
        }

        /// <summary>
        /// Конструктор с номером банка и временем окончания
        /// </summary>
        /// <param name="index"></param>
        public Bank(int index, double time =1) : this()
        {
            // Index must be set before BankName and BankTitle, which read it; index 0 gives
            // "Банк1".
            Index = index;
            Name = BankName(Index);
            Title = BankTitle(Index);
            // With time omitted this matches the one-argument overload, and a call with just an
            // index binds to that overload, leaving Time at the default 1.
            Time = time;
        }

        /// <summary>
        /// Строчка, рекомендуемая для обозначения банка
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private string BankName(int index)
        {
            // Names are one-based for display: index 2 gives "Банк3".
            return "Банк" + (index + 1).ToString();
        }

        /// <summary>
        /// Строчка, рекомендуемая для наименования банка
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private string BankTitle(int index)
        {
            return "Банк" + (index + 1).ToString();
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="val"></param>
        public Bank(Bank val)
        {
            // This constructor does not chain to the default one, so every property must be copied
            // here or it stays null or zero.
            IsEnabled = val.IsEnabled;
            Index = val.Index;
            Type = val.Type;
            Name = val.Name;
            Title = val.Title;

            Time = val.Time;
            ContinueAngle = val.ContinueAngle;

            // The nested parts are copied through their own copy constructors, so editing the
            // copy's values does not go through the same objects as the source.
            AnalogVals = new AnalogValues(val.AnalogVals);
            SwitchConditions = new SwitchConditions(val.SwitchConditions);
            OutContactsConditions = new OutContactConditions(val.OutContactsConditions);
        }

        /// <summary>
        /// Конструктор загрузки с XElement
        /// </summary>
        /// <param name="el"></param>
        public Bank(XElement el) : this()
        {
            LoadFromXElement(el);
        }
        
        /// <summary>
        /// Функция сброса всех значений на значения по умолчанию
        /// </summary>
        void SetDefaultValues()
        {
            // The same defaults are used on load failure, so a bank that fails to load is enabled,
            // index 0, time 1, with continuous angle.
            IsEnabled = true;
            Index = 0;
            Type = 0;
            Name = BankName(Index);
            Title = BankTitle(Index);

            Time = 1;
            ContinueAngle = true;

            AnalogVals = new AnalogValues();
            SwitchConditions = new SwitchConditions(false);
            OutContactsConditions = new OutContactConditions(false);
        }

        #endregion

        #region Конвертация к/из XElement

        /// <summary>
        /// Конвертация в XElement для сохранения в XML
        /// </summary>
		public XElement GetXElement
		{
			// Any exception while building gives null instead of a partial element; callers must
			// handle null.
			get
			{
			    try
			    {
			    	// Проверяем на корректность - не равно ли null
			    	XElement el = GetBaseXElement("Bank");
			    	if (el == null)
			    		return null;
			
			    	// Добавляем нужные атрибуты
			    	el.Add(new XAttribute("Type", Type.ToString()));
			    	// Time is written with the current culture's number format, and the loader
			    	// parses it with the current culture too, so a file moved between cultures
			    	// with different decimal separators may not read back.
			    	el.Add(new XAttribute("Time", Time.ToString()));
			    	el.Add(new XAttribute("ContinueAngle", ContinueAngle));
			    	
			    	// Добавляем аналоговые значения
			    	XElement el_Analog = AnalogVals.GetXElement;
			    	// Child parts that return null are left out, and on load they keep their
			    	// defaults.
			    	if (el_Analog != null)
			    		el.Add(el_Analog);

                    // Добавляем условия переключения
                    XElement el_SC = SwitchConditions.GetXElement;
                    if (el_SC != null)
                        el.Add(el_SC);

                    // Добавляем Выходные контакты
                    XElement el_OutContact = OutContactsConditions.GetXElement;
                    if (el_OutContact != null)
                    	el.Add(el_OutContact);
                    
			    	return el;
			    } catch (Exception ex)
			    {
			        return null;
			    }
			}
		}

		/// <summary>
		/// Same layout as GetXElement except that the analog values use their Retom-specific form;
		/// switching and contact conditions are shared.
		/// </summary>
		public XElement GetXElementForRetom
		{
			get
			{
			    try
			    {
			    	// Проверяем на корректность - не равно ли null
			    	XElement el = GetBaseXElement("Bank");
			    	if (el == null)
			    		return null;
			
			    	// Добавляем нужные атрибуты
			    	el.Add(new XAttribute("Type", Type.ToString()));
			    	el.Add(new XAttribute("Time", Time.ToString()));
			    	el.Add(new XAttribute("ContinueAngle", ContinueAngle));
			    	
			    	// Добавляем аналоговые значения
			    	XElement el_Analog = AnalogVals.GetXElementForRetom;
			    	if (el_Analog != null)
			    		el.Add(el_Analog);

                    // Добавляем условия переключения
                    XElement el_SC = SwitchConditions.GetXElement;
                    if (el_SC != null)
                        el.Add(el_SC);

                    // Добавляем Выходные контакты
                    XElement el_OutContact = OutContactsConditions.GetXElement;
                    if (el_OutContact != null)
                    	el.Add(el_OutContact);
                    
			    	return el;
			    } catch (Exception ex)
			    {
			        return null;
			    }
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
        		// A wrong element name resets the whole bank rather than leaving earlier values in
        		// place; a null element throws here and reaches the same reset through the catch.
        		if (el.Name != "Bank")
        		{	
               		SetDefaultValues();
        			return false;
        		}

        		// Загружаем базовые значения
        		LoadBaseFromXElement(el);
        		
        		// Загружаем Type
                attr = el.Attribute("Type");
        		// A missing or unparsable attribute keeps the current value, which after the
        		// constructor is the default.
        		if (attr != null)
        		{
        			if (Int32.TryParse(attr.Value, out nVal))
        				Type = nVal;
        		}
        		
        		
        		// Загружаем Time
                attr = el.Attribute("Time");
        		if (attr != null)
        		{
        			if (Double.TryParse(attr.Value, out dVal))
        				Time = dVal;
        		}
        		
        		// Загружаем ContinueAngle
        		Boolean val = true;
                attr = el.Attribute("ContinueAngle");
        		if (attr != null)
        		{
        			// TryParse writes false on failure, but the assignment only happens on
        			// success, so ContinueAngle keeps its previous value.
        			if (Boolean.TryParse(attr.Value, out val))
        				ContinueAngle = val;
        		}
        		
        		// Загружаем аналоговые значения
        		AnalogVals.LoadFromXElement(el);

                // Загружаем условия переключения банка
                SwitchConditions.LoadFromXElement(el);

                // Загружаем выходные контакты
                OutContactsConditions.LoadFromXElement(el);

        		return true;
        	} catch
        	{
           		// Any failure, including in the nested loads, discards everything loaded so far.
           		SetDefaultValues();
        		return false;
        	}
        }

        #endregion
    }
}

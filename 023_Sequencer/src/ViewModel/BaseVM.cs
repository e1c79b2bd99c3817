using Sequencer.Model;
using Sequencer.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using DranoVan.Windows.Base;
using System.Reflection;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls;
using QuaneDor.Info;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Базовый класс для нескольких ViewModel
    /// </summary>
    public class BaseVM : ViewModelBase
    {
        /// <summary>
        /// Словарь с переводами интерфейса
        /// </summary>
        protected ResourceDictionary resourceDictionary;

        /// <summary>
        /// Конструктор
        /// </summary>
        public BaseVM()
        {
            // Runs in the base constructor, so an override of SetLaguange executes before the
            // derived class's field initializers and constructor body have set its own state.
            SetLaguange();
        }

        #region Events

        /// <summary>
        /// Событие закрытия окна
        /// </summary>
        public event EventHandler CloseWindowEventHandler;

        /// <summary>
        /// Метод обрабатывает событие закрытия окна
        /// </summary>
        protected void OnCloseWindow()
        {
            // Checks for subscribers first, because raising an event that has no handlers would
            // throw a null reference exception.
            if (CloseWindowEventHandler != null)
            {
                // Raised with null event args, so handlers must not dereference e.
                CloseWindowEventHandler(this, null);
            }
        }

        /// <summary>
        /// Метод обрабатывает событие закрытия окна
        /// </summary>
        protected void OnCloseWindow(object sender, EventArgs e)
        {
            if (CloseWindowEventHandler != null)
            {
                CloseWindowEventHandler(sender, e);
            }
        }


        /// <summary>
        /// Событие любых изменений объекта
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Метод обрабатывает событие изменения объекта
        /// </summary>
        protected virtual void OnChanged()
        {
            // A single Changed event covers any edit to the object; subscribers get no detail
            // about which property changed.
            if (Changed != null)
            {
                Changed(this, null);
            }
        }

        /// <summary>
        /// Метод обрабатывает событие изменения объекта
        /// </summary>
        protected virtual void OnChanged(object sender, EventArgs e)
        {
            if (Changed != null)
            {
                Changed(sender, e);
            }
        }

        #endregion


        /// <summary>
        /// Сравнение объектов BaseItem по номеру в коллекции
        /// </summary>
        /// <param name="itm1"></param>
        /// <param name="itm2"></param>
        public int CompareByIndex(BaseItem itm1, BaseItem itm2)
        {
            // Plain subtraction works for sorting only while Index values are far from int limits;
            // a difference that overflows would flip the sign of the result.
            return itm1.Index - itm2.Index;
        }

        #region Lists

        /// <summary>
        /// Дефолтный список входных физических контактов (в соответствии с текущим состоянием DllDriver)
        /// </summary>
        public List<InContact> DefaultInContacts
        {
            get
            {
                // Reads the driver's current state on every get, so each access builds a fresh
                // list.
                // The enabled inputs are numbered by their position among themselves, starting
                // at 0, so disabled inputs do not shift the names.
                return VirtualInContactsOfRetom(QuaneDor.Info.Info.GetInfo());
            }
        }

        /// <summary>
        /// Дефолтный список входных физических контактов для конкретного ретома (в соответствии с текущим состоянием DllDriver)
        /// </summary>
        public List<InContact> VirtualInContactsOfRetom(QuaneDor.Info.Info retom)
        {
            // Filters first and then numbers the enabled inputs consecutively, so the indices
            // match positions in this list rather than in the driver's list.
            var chs = retom.VirtualDigitalInputs.Where(ch => ch.IsEnabled == true).ToList();

            List<InContact> lst = new List<InContact>();
            for (int i = 0; i < chs.Count; i++)
            {
                var itm = new InContact(i, 0, false);
                itm.Name = chs[i].Name;
                lst.Add(itm);
            }

            return lst;
        }

        /// <summary>
        /// Дефолтный список входных физических контактов для конкретного ретома (в соответствии с текущим состоянием DllDriver)
        /// </summary>
        public List<InContact> DefaultInContactsOfRetom(QuaneDor.Info.Info retom)
        {
            // Keeps only the inputs that IsContainsAllRetomAndEnabled accepts for the working
            // units.
            var chs = retom.VirtualDigitalInputs.Where(ch => ch.IsContainsAllRetomAndEnabled(retom.WorkingRetoms)).ToList();

            List<InContact> lst = new List<InContact>();
            for (int i = 0; i < chs.Count; i++)
            {
                var itm = new InContact(i, 0, false);
                itm.Name = chs[i].Name;
                lst.Add(itm);
            }

            return lst;
        }

        /// <summary>
        /// Дефолтный список выходных физических контактов (в соответствии с текущим состоянием DllDriver)
        /// </summary>
        public List<OutContact> DefaultOutContacts
        {
            get
            {
                // Same pattern as the inputs: the enabled outputs only, numbered among themselves.
                return DefaultOutContactsOfRetom(QuaneDor.Info.Info.GetInfo());
            }
        }

        /// <summary>
        /// Дефолтный список выходных физических контактов для конкретного ретома (в соответствии с текущим состоянием DllDriver)
        /// </summary>
        public List<OutContact> DefaultOutContactsOfRetom(QuaneDor.Info.Info retom)
        {
            var chs = retom.VirtualDigitalOutputs.Where(cont => cont.IsEnabled == true).ToList();

            List<OutContact> lst = new List<OutContact>();
            for (int i = 0; i < chs.Count; i++)
            {
                var itm = new OutContact(i, 0, false);
                itm.Name = chs[i].Name;
                lst.Add(itm);
            }

            return lst;
        }

        /// <summary>
        /// Список номеров выходных физических контактов
        /// </summary>
        public List<string> OutContNums
        {
            get
            {
                var vRetom = QuaneDor.Info.Info.GetInfo();
                List<string> lst = new List<string>();
                // Numbering restarts at 1 for every working unit, so the list can contain
                // duplicate strings, for example "1","2","1","2" for two units with two outputs
                // each.
                foreach (Retom vRtm in vRetom.WorkingRetoms)
                {
                    for (int i = 0; i < vRtm.RetomDigitalOutputs.Count; i++)
                    {
                        lst.Add((i + 1).ToString());
                    }
                }
                return lst;
            }
        }

        /// <summary>
        /// Список типов выходных физических контактов ("НО" - нормально-открытый, "НЗ" - нормально-закрытый)
        /// </summary>
        public List<string> OutContTypes
        {
            get
            {
                // Order matters: a selected index maps to normally open (0) or normally closed
                // (1).
                return new List<string>()
                { 
                    "НО",
                    "НЗ"
                };
            }
        }

        /// <summary>
        /// Список условий выходных контактов для банка
        /// </summary>
        public List<string> OutContactConditionTypesForBank
        {
            get
            {
                return new List<string>()
                { 
                    "Начало банка",
                    "Входные контакты `ИЛИ`",
                    "Входные контакты `И`"
                };
            }
        }

        /// <summary>
        /// Список условий запуска выходного контакта для процесса
        /// </summary>
        public List<string> ProcessOutContactConditionTypes
        {
            get
            {
                return new List<string>()
                { 
                    "От начала процесса",
                    "Входные контакты `ИЛИ`",
                    "Входные контакты `И`"
                };
            }
        }

        /// <summary>
        /// Список режимов задания аналоговых значений
        /// </summary>
        public List<string> AnalogValueModes
        {
            get
            {
                return new List<string>()
                { 
                    "Независимые значения",
                    "Короткое замыкание"
                };
            }
        }

        /// <summary>
        /// The list order defines the fault type index: 0 to 2 are single-phase faults, 3 to 5 are
        /// phase-to-phase faults and 6 is three-phase.
        /// </summary>
        public List<string> Faults
        {
            get
            {
                return new List<string>()
                { 
                    "AN", 
                    "BN", 
                    "CN", 
                    "AB", 
                    "BC", 
                    "CA", 
                    "ABC" 
                };
            }
        }

        /// <summary>
        /// The same order as Faults for indices 0 to 6, plus two-phase-to-ground faults at indices
        /// 7 to 9.
        /// </summary>
        public List<string> ZFaults
        {
            get
            {
                return new List<string>()
                { 
                    "AN", 
                    "BN", 
                    "CN", 
                    "AB", 
                    "BC", 
                    "CA", 
                    "ABC",
                    "ABN",
                    "BCN",
                    "CAN"
                };
            }
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Builds a bordered FlowDocument table cell with one paragraph of text.
        /// </summary>
        public static TableCell Cell(string item, Color background, int columnSpan = 1, int rowSpan = 1, TextAlignment alignment = TextAlignment.Center)
        {
            return new TableCell(new Paragraph(new Run(item))) { BorderThickness = new Thickness(0.1), BorderBrush = new SolidColorBrush(Colors.Black), Background = new SolidColorBrush(background), TextAlignment = alignment, ColumnSpan = columnSpan, RowSpan = rowSpan };
        }
        public static TableCell DataCell(string item, int columnSpan = 1, int rowSpan = 1, TextAlignment alignment = TextAlignment.Center)
        {
            return Cell(item, Colors.White, columnSpan, rowSpan, alignment);
        }

        public static TableCell HeadCell(string item, int columnSpan = 1, int rowSpan = 1, TextAlignment alignment = TextAlignment.Center)
        {
            return Cell(item, Colors.LightGray, columnSpan, rowSpan, alignment);
        }

        /// <summary>
        /// Types 3 to 5 are the phase-to-phase faults in Faults, so they are limited by the
        /// line-to-line maximum; every other type uses the line-to-neutral maximum.
        /// </summary>
        protected double UFaultMax(int Type)
        {
            switch (Type)
            {
                case 3:
                case 4:
                case 5:
                    return Constants.cstUllMax;
                default:
                    return Constants.cstUlnMax;
            }
        }

        #endregion

        #region Language

        public virtual void SetLaguange()
        {
            // A fresh, empty dictionary is kept even if loading fails, so resourceDictionary is
            // never null after construction.
            resourceDictionary = new ResourceDictionary();
            try
            {
                // The pack path is built from the concrete type's assembly and the current culture
                // name, so each assembly needs a dictionary for each culture it supports.
                resourceDictionary.Source = new Uri(String.Format("{0};component/Resources/{1}/LocalizationDictionary.{1}.xaml",
                                                Assembly.GetAssembly(GetType()).GetName().Name,
                                                CultureInfo.CurrentCulture.ToString())
                                                , System.UriKind.Relative);
            }
            catch (Exception exc)
            {
                // A missing translation file is logged and not rethrown, so construction still
                // succeeds.
                RetBase.Log.Logging.LogWriteException(exc);
            }
        }
        #endregion

    }
}

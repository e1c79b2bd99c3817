using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using RetBase;
using RetBase.Log;
using QuaneDor.Info;

namespace Sequencer.Model
{
    /// <summary>
    /// Симетричная составляющая - набор векторных величин
    /// </summary>
    public class SymCompValues
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public SymCompValues()
            : this(Info.GetInfo())
        {
        }

        /// <summary>
        /// Конструктор - создание - стандартный с входным набором данных
        /// </summary>
        /// <param name="retom">Набор каналов</param>
        public SymCompValues(Info retom)
        {
            try
            {
                // A null retom leaves Retom, SymCompList and Channels null. Methods that iterate
                // SymCompList then throw until LoadFromXElement or SetDefaultValues(Info) fills
                // it.
                if (retom == null)
                {
                    return;
                }

                Retom = retom;
                CreateSymCompList(retom);
            }

            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the object can come out half built.
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Конструктор копирования - сразу валидируем и создаем 
        /// п.с. возможно следует оставить развернутым - без метода
        /// но в любом случае - выигрыша не прибавит
        /// </summary>
        /// <param name="val"></param>
        public SymCompValues(SymCompValues val)
        {
            // Retom is shared with the source, and each group is copied through SymComp(SymComp).
            // val and its SymCompList must not be null.
            Retom = val.Retom;
            SymCompList = new List<SymComp>();

            var chList = new List<AnalogChannel>();

            foreach (var s in val.SymCompList)
            {
                var c = new SymComp(s);
                SymCompList.Add(c);
                chList.AddRange(c.Channels);
            }

            // Channels is rebuilt from the copied groups rather than taken from the source, and
            // ordered by Index as in InitializeAnalogChannels.
            Channels = chList.OrderBy(ch => ch.Index).ToList();
        }

        /// <summary>
        /// Классы данных - внутр. класс - содержит массив каналов
        /// Должен быть 1 шт. - на количество групп - в Retom-е
        /// </summary>
        public Info Retom
        {
            get;
            set;
        }

        /// <summary>
        /// Список симметричных составляющих - с внутренним массивом аналоговых каналов
        /// </summary>
        /// <value>
        /// cписок симметричных составляющих
        /// </value>
        public List<SymComp> SymCompList
        {
            get;
            set;
        }

        /// <summary>
        /// Формирует аналоговые каналы - дублирование данных
        /// </summary>
        public List<AnalogChannel> Channels
        {
            get;
            set;
        }

        /// <summary>
        /// Конcтруктор - запись в Xml-поток
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // проверочка
                    if (SymCompList == null || SymCompList.Count < 1)
                    {
                        return null;
                    }

                    // DataType holds the numeric value of the enum member, so renumbering
                    // DataTypeEnum changes how saved files are read.
                    XElement val = new XElement(
                        "Outputs",
                        new XAttribute("DataType", ((int)emBankType.SymComp).ToString()));
                    // создаем корневой элемент

                    if (val != null)
                    {
                        foreach (SymComp gr in SymCompList)
                        {
                            val.Add(gr.GetXElement); // по всем группам
                        }
                    }

                    return val;
                }

                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Конcтруктор - запись в Xml-поток - для совместимости с retom
        /// </summary>
        public XElement GetRetomXElement(Retom retom)
        {
            try
            {
                // создаем корневой элемент
                XElement val = new XElement("Outputs");
                // Null when there is no target retom or there are no channels.
                if (val == null || retom == null || Channels == null || Channels.Count < 1)
                {
                    return null;
                }

                // Walks the virtual channels of the stored Info but keeps only those enabled for
                // the retom passed in. Output order follows the virtual channel list.
                var gr = from vCh in Retom.VirtualAnalogOutputChanels where vCh.IsContainsRetomAndEnabled(retom) select vCh;

                // все включенные каналы - выстраиваем в порядке
                foreach (var vCh in gr)
                {
                    // A channel pairs with a virtual channel when its Index equals that channel's
                    // position in VirtualAnalogOutputChanels, so position 2 takes the channel with
                    // Index 2. Without a match it is skipped; with several, the first wins.
                    List<AnalogChannel> chs = Channels.Where(c => c.Index == Retom.VirtualAnalogOutputChanels.IndexOf(vCh)).ToList();
                    if (chs.Count > 0)
                    {
                        val.Add(chs.First().GetRetomXElementForChannelInfo(retom, vCh));
                    }
                }

                // добавляем полученный
                return val;
            }

            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Инициализация списка - мутация по компонентам - используем клонирование
        /// </summary>
        protected virtual void InitializeAnalogChannels()
        {
            // Rebuilt from scratch on each call by flattening all group channels and ordering them
            // by Index. OrderBy is stable, so channels with equal Index keep group order.
            Channels = new List<AnalogChannel>();
            foreach (SymComp gr in SymCompList)
            {
                Channels.AddRange(gr.Channels);
            }

            Channels = Channels.OrderBy(ch => ch.Index).ToList();
        }

        /// <summary>
        /// Создание списка - по меню - паттерн: анализ состояния + отображения + принятия (подтверждения)
        /// </summary>
        /// <param name="retom">каналы</param>
        public void CreateSymCompList(Info retom)
        {
            // Only enabled groups are taken, in the order of VirtualAnalogOutputGroups.
            // LoadComponents pairs XML elements with groups in this same order.
            SymCompList = new List<SymComp>();

            // по списку 
            foreach (var vGr in retom.VirtualAnalogOutputGroups.Where(vGr => vGr.IsEnabled == true))
            {
                SymCompList.Add(new SymComp(retom, vGr));
            }

            InitializeAnalogChannels();
            // установка массива аналогов

            CalcAnalogChannels();
            // расчетные данные
        }

        /// <summary>
        /// расчет значения для каждого из каналов
        /// </summary>
        public void CalcAnalogChannels()
        {
            foreach (SymComp t in SymCompList)
            {
                t.CalcChannelValues();
            }
        }

        /// <summary>
        /// Установка значений по умолчанию
        /// </summary>
        public void SetDefaultValues()
        {
            // Needs a non-null SymCompList. Groups are reset in place, then Channels is rebuilt.
            foreach (SymComp t in SymCompList)
            {
                t.SetDefaultValues();
            }

            InitializeAnalogChannels();
            // установка массива аналогов
        }

        /// <summary>
        /// Установка значений по умолчанию - с заданным входным рядом данных
        /// аналог установки по деволтных параметров - только входные данные из внешних источников
        /// </summary>
        /// <param name="retom">каналы</param>
        public void SetDefaultValues(Info retom)
        {
            // Rebuilds the groups from retom before resetting them, so the group count follows
            // retom's enabled groups. Retom itself is not reassigned here.
            CreateSymCompList(retom);

            foreach (SymComp t in SymCompList)
            {
                t.SetDefaultValues(retom);
            }

            InitializeAnalogChannels();
            // установка массива аналогов
        }

        /// <summary>
        /// Чтение данных из XML-потока
        /// валидность данных - гарантируется
        /// </summary>
        /// <param name="el">Корневой элемент</param>
        /// <param name="retom">ссылка на базу</param>
        /// <returns>Результат чтения</returns>
        private bool LoadComponents(XElement el, Info retom)
        {
            try
            {
                // инициализация
                if (SymCompList == null)
                {
                    SymCompList = new List<SymComp>();
                }

                // The list is cleared before the checks, so an early false leaves SymCompList
                // empty. Channels is rebuilt only on success or through SetDefaultValues.
                SymCompList.Clear();

                // проверка элемента
                if (el == null || retom == null || retom.VirtualAnalogOutputGroups == null)
                {
                    return false;
                }

                // аналоговых групп
                List<VirtualAnalogOutputInfo> virtualAnalogOutputInfos =
                    retom.VirtualAnalogOutputGroups.Where(vGr => vGr.IsEnabled == true)
                         .ToList();

                // прикладных групп в xml-файле
                if (virtualAnalogOutputInfos.Count < 1)
                {
                    return false;
                }

                List<XElement> listEl = el.Elements("SymmetricalComponents").ToList();
                // The element count must equal the enabled group count, or defaults from retom are
                // used: three enabled groups and two SymmetricalComponents elements give defaults.
                if (listEl == null || listEl.Count != virtualAnalogOutputInfos.Count)
                {
                    SetDefaultValues(retom);
                    return false;
                }

                for (int i = 0; i < listEl.Count(); i++)
                {
                    // The i-th element goes with the i-th enabled group by position only.
                    SymCompList.Add(new SymComp(listEl[i], retom, virtualAnalogOutputInfos[i]));
                }

                InitializeAnalogChannels();
                return true;
            }

            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                SetDefaultValues(retom);
                return false;
            }
        }

        /// <summary>
        /// Чтение данных из XML-потока
        /// </summary>
        /// <param name="el">Корневой элемент</param>
        /// <returns>Результат чтения</returns>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                // Retom is set first, even when loading then fails, so later sampling and export
                // use this Info.
                Retom = retom;

                // проверка элемента
                if (el == null || el.Name != "Outputs")
                {
                    SetDefaultValues(retom);
                    return false;
                }

                return LoadComponents(el, retom);
            }

            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                SetDefaultValues(retom);
                return false;
            }
        }

        /// <summary>
        /// расчет выборки - для получения сглаженных - дискретных графиков на осцилограмме
        /// </summary>
        /// <param name="tMax">предельный размер окна</param>
        /// <param name="tOffset">смещение относительно начала образа</param>
        /// <param name="sampleRate">частота расчета</param>
        /// <returns>Набор координатных точек</returns>
        public List<List<PointF>> GetSamples(double tMax, double tOffset = 0, double sampleRate = -1)
        {
            try
            {
                // Built fresh on every call from the current Retom and Channels, and an exception
                // yields null.
                var indep = new IndependetValues(Retom, Channels);
                return indep.GetSamples(tMax, tOffset, sampleRate);
            }

            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// сравнения двух объектов
        /// </summary>
        /// <param name="list1">первый список</param>
        /// <param name="list2">второй список</param>
        /// <returns>стандартная проверка содержимого списка</returns>
        private bool IsEqualsLists(List<SymComp> list1, List<SymComp> list2)
        {
            try
            {
                // случай Null - объектов
                if (ReferenceEquals(list1, null) && ReferenceEquals(list2, null))
                {
                    return true;
                }
                if (ReferenceEquals(list1, null) || ReferenceEquals(list2, null))
                {
                    return false;
                }

                if (list1.Count != list2.Count)
                {
                    return false;
                }

                // Comparison is order-sensitive, so the same groups in another order are unequal.
                // Two null lists are equal, one null is not.
                for (int i = 0; i < list1.Count; i++)
                {
                    if (!list1[i].Equals(list2[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// проверка двух объектов
        /// </summary>
        /// <param name="obj">второй объект</param>
        /// <returns>результат сравнения</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is SymCompValues))
            {
                return false;
            }

            // Only SymCompList takes part; Retom and Channels are ignored.
            return IsEqualsLists(((SymCompValues)obj).SymCompList, SymCompList);
        }

        /// <summary>
        /// Перегрузка метода - требуемый для корректной операции сравнения 
        /// в теории: прерывает бесконечный цикл реализации интерфейса
        /// </summary>
        /// <returns>хеш код - нестабилен не использовать</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// перегрузка операции сравнения
        /// </summary>
        /// <param name="val1">первый объект</param>
        /// <param name="val2">второй объект</param>
        /// <returns>результат сравнения</returns>
        public static bool operator ==(SymCompValues val1, SymCompValues val2)
        {
            // Same null rules as the other model classes: two nulls or one reference are equal,
            // and a null left side is not.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2))
            {
                return true;
            }
            if (ReferenceEquals(val1, null))
            {
                return false;
            }

            return val1.Equals(val2);
        }

        /// <summary>
        /// перегрузка операции сравнения
        /// </summary>
        /// <param name="val1">первый объект</param>
        /// <param name="val2">второй объект</param>
        /// <returns>результат сравнения</returns>
        public static bool operator !=(SymCompValues val1, SymCompValues val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
            {
                return false;
            }
            if (ReferenceEquals(val1, null))
            {
                return true;
            }

            return !val1.Equals(val2);
        }
    }
}

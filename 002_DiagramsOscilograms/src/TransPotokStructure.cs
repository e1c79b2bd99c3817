using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Drawing;
using static DiagramsOscilograms.GraphikaZones.Structures.Series;
namespace DiagramsOscilograms
{
    /// <summary>
    /// Структура для передачи параметров графики осцил ограммы
    /// </summary>
    public class TransPotokStructure : DependencyObject
    {
        #region Фундаментальные
        /// <summary>
        ///Индекс 
        /// </summary>
        public int Index;
        /// <summary>
        /// Время разевертки(в м/с) невосходящих осциллограмм
        /// </summary>
        public float TimeDelta;
        /// <summary>
        /// Starts true, so a new stream is marked for fresh colours until this is cleared.
        /// </summary>
        public bool NewColors = true;
        /// <summary>
        /// Имя потока 
        /// </summary>
        public string PotokName = "";
        /// <summary>
        /// Null until assigned, unlike PotokName, which starts empty.
        /// </summary>
        public string LabelName;
        /// <summary>
        /// Тип потоковой структуры
        /// </summary>
        public Potok.StructurePotok.PotokType Ptype;

        #endregion

        #region Поля списка сигналов
        /// <summary>
        /// Сигналы 
        /// </summary>
        private IList<Signal> SignalsListL = new System.Collections.ObjectModel.ObservableCollection<Signal>();
        /// <summary>
        ///Сигналы 
        /// </summary>
        public IList<Signal> SignalsList
        {
            get
            {
                return SignalsListL;
            }
            set
            {
                // Only a different list reference is stored; passing the same list again does
                // nothing, and unlike Signal this setter raises no change notification.
                if (value != SignalsListL)
                {
                    SignalsListL = value;
                }
            }
        }


        #endregion


        /// <summary>
        /// Сигнальная структура 
        /// </summary>
        public class Signal : INotifyPropertyChanged
        {
            /// <summary>
            /// Индекс в массиве signallist
            /// </summary>
            public int Index;
            /// <summary>
            /// Тип фазы 
            /// </summary>
            public enum Phase
            {
                /// <summary>
                /// The explicit numbers 0 to 3 keep the order a, b, c, n, so casts from stored
                /// integers map to the same phase.
                /// </summary>
                a = 0,
                b = 1,
                c = 2,
                n = 3
            };
            /// <summary>
            /// Уведомляет что данный сигнал нарисован по формуле (a=b=c+n) 
            /// </summary>
            public bool DrawByFormula = false;
            /// <summary>
            /// Тип тока или напряжения 
            /// </summary>
            public enum IUtype
            {
                /// <summary>
                /// Current is 0 and voltage is 1; integer casts depend on these values.
                /// </summary>
                i = 0,
                u = 1,
                Current = i,
                Voltage = u
            };

            /// <summary>
            /// Тип сигнала(гармоника или значение )
            /// </summary>
            public DataType dt;

            #region Поля
            /// <summary>
            /// Значения (можно перенести ьв ChanList
            /// </summary>
            IList<PointF> masL;
            /// <summary>
            /// Фаза (A,B,C,Z)
            /// </summary>
            Phase phaseLocal;
            /// <summary>
            /// Тип тока или напряжения
            /// </summary>
            IUtype IUtypeLocal;
            /// <summary>
            /// Цвет кривой 
            /// </summary>
            public Color color = new Color();
            #endregion


            #region Реализация триггера изменения значений 
            /// <summary>
            /// Событие изменения свойств объекта
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Обработчик события
            /// </summary>
            /// <param name="propertyName"></param>
            private void NotifyPropertyChanged(string propertyName = "")
            {
                // Copy-free null check: with no subscribers nothing is raised.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            #endregion

            #region Сложные
            /// <summary>
            /// Значения (можно перенести ьв ChanList
            /// </summary>
            public IList<PointF> mas
            {
                get
                {
                    return masL;
                }
                set
                {
                    // Compares references, so changing points inside the same list raises no
                    // notification; assign a new list to notify.
                    if (value != masL)
                    {
                        masL = value;
                        // The notified name must match the property name exactly, or bound views
                        // will not update.
                        NotifyPropertyChanged("mas");
                    }
                }
            }

            /// <summary>
            ///Необходима для торможения (СДТУ) и треугольника(суммарного D дифф) время достоверности
            /// </summary>
            public IList<double> OffsetDiapazoneOfContact
            {
                get
                {
                    return OffsetDiapazoneOfContactL;
                }
                set
                {
                    // Same reference rule as mas: only a new list instance triggers the
                    // notification.
                    if (value != OffsetDiapazoneOfContactL)
                    {
                        OffsetDiapazoneOfContactL = value;
                        NotifyPropertyChanged("OffsetDiapazoneOfContact");
                    }
                }
            }


            /// <summary>
            ///Необходима для торможения (СДТУ) и треугольника(суммарного D дифф)время достоверности
            /// </summary>
            public IList<double> StatusDiapazoneOfContact
            {
                get
                {
                    return StatusDiapazoneOfContactL;
                }
                set
                {
                    if (value != StatusDiapazoneOfContactL)
                    {
                        StatusDiapazoneOfContactL = value;
                        NotifyPropertyChanged("StatusDiapazoneOfContact");
                    }
                }
            }
            #endregion

            #region Простые
            /// <summary>
            /// Бит видимости
            /// </summary>
            public bool Visible = true;
            /// <summary>
            /// Фазы
            /// </summary>
            public Phase phase
            {
                get
                {
                    return phaseLocal;
                }
                set
                {
                    // Notifies only on a real change of phase, so repeated assignment of the same
                    // value stays silent.
                    if (value != phaseLocal)
                    {
                        phaseLocal = value;
                        NotifyPropertyChanged("phase");
                    }
                }
            }

            /// <summary>
            /// Ток или напрядение сигнала
            /// </summary>
            public IUtype iutype
            {
                get
                {
                    return IUtypeLocal;
                }
                set
                {
                    if (value != IUtypeLocal)
                    {
                        IUtypeLocal = value;
                        NotifyPropertyChanged("iutype");
                    }
                }
            }

            /// <summary>
            /// Имя сигнала 
            /// </summary>
            public string Name
            {
                get
                {
                    return NameLocal;
                }
                set
                {
                    // String comparison is by value, so assigning equal text raises no
                    // notification.
                    if (value != NameLocal)
                    {
                        NameLocal = value;
                        NotifyPropertyChanged("Name");
                    }
                }
            }
            /// <summary>
            /// Для хранения Chanel
            /// </summary>
            public System.Collections.Generic.List<GraphikaZones.Structures.Series.Chanel> ChanList = new System.Collections.Generic.List<GraphikaZones.Structures.Series.Chanel>();
            /// <summary>
            /// Необходима для торможения (СДТУ) и треугольника(суммарного D дифф)
            /// </summary>
            IList<double> OffsetDiapazoneOfContactL = new System.Collections.ObjectModel.ObservableCollection<double>();
            /// <summary>
            ///Необходима для торможения (СДТУ) и треугольника(суммарного D дифф)
            /// </summary>
            IList<double> StatusDiapazoneOfContactL = new System.Collections.ObjectModel.ObservableCollection<double>();
            /// <summary>
            /// Имя сигнала
            /// </summary>
            string NameLocal = "signal";
            #endregion

        }

    }
}

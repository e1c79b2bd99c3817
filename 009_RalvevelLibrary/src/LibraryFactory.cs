using System;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Models.Contacts;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Ranges;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Models.Transformers;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;

namespace Ralvevel.Library
{
    /// <summary>
    /// Фабрика для создания стандартных классов
    /// </summary>
    public static class LibraryFactory
    {
        #region NAMESPACES
        #region GROUPS
        /// <summary>
        /// Фабрика для создания стандартных групповых классов
        /// </summary>
        public static class Group
        {
            /// <summary>
            /// Дочерняя группа
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="data">наименование группы</param>
            /// <returns>групповое свойство</returns>
            public static SeparateUnit Get(string id, LocalString data)
            {
                // Only the identifier and the caption are supplied here. The two nulls fill the
                // remaining constructor slots, so a group carries no description of its own.
                return new SeparateUnit(id, null, null, new LocalStringData(data));
            }

            /// <summary>
            /// Get analog value group
            /// </summary>
            public static SeparateUnit AnalogValues
            {
                // This property builds a new SeparateUnit on every read, so reading it twice gives
                // two different objects with the same identifier.
                get { return Get("GroupAnalogValues", LibraryLocalization.Group.AnalogValues); }
            }

            /// <summary>
            /// Get time group
            /// </summary>
            public static SeparateUnit Times
            {
                get { return Get("GroupTimes", LibraryLocalization.Group.Times); }
            }

            /// <summary>
            /// Get tolerances group
            /// </summary>
            public static SeparateUnit Tolerances
            {
                get { return Get("GroupTolerances", LibraryLocalization.Group.Tolerances); }
            }

            /// <summary>
            /// Get output contacts group
            /// </summary>
            public static SeparateUnit OutContacts
            {
                get { return Get("GroupOutContacts", LibraryLocalization.Group.OutContacts); }
            }

            /// <summary>
            /// Get input contacts group
            /// </summary>
            public static SeparateUnit InContact
            {
                get { return Get("GroupInContact", LibraryLocalization.Group.InContact); }
            }
            
            /// <summary>
            /// Get mode group
            /// </summary>
            public static SeparateUnit Mode
            {
                get { return Get("GroupMode", LibraryLocalization.Group.Mode); }
            }

            /// <summary>
            /// Get measurment group
            /// </summary>
            public static SeparateUnit Measurment
            {
                get { return Get("GroupMeasurment", LibraryLocalization.Group.Measurment); }
            }

            /// <summary>
            /// Get earth coeff group
            /// </summary>
            public static SeparateUnit EarthCoefficient
            {
                // The identifier is "GroupEarthCoefficients" (plural) while the property is named
                // EarthCoefficient. Anything that looks up this group by identifier must use the
                // plural form.
                get { return Get("GroupEarthCoefficients", LibraryLocalization.Group.EarthCoefficient); }
            }
        }
        #endregion
        #region WRAPPERS
        /// <summary>
        /// Фабрика для создания стандартных оберток
        /// </summary>
        public static class Wrapper
        {
            /// <summary>
            /// Обертка на параметры
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="items">список параметров</param>
            /// <returns>обертка</returns>
            public static NumericWrapper Numeric(string id, params NumericUnit[] items)
            {
                // Because of params, calling Numeric(id) with no items passes an empty array. An
                // explicit null is passed through unchanged.
                return new NumericWrapper(id, items);
            }
        }
        #endregion
        #region COMMON
        /// <summary>
        /// Фабрика для создания общих стандартных классов
        /// </summary>
        public static class Common
        {
            /// <summary>
            /// Количтво точек
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">Данные</param>
            /// <returns></returns>
            public static NumericUnit StepCount(string id = null, bool isActive = true, double data = 10)
            {
                // The default of 10 points applies when data is omitted. The unit is Measure.None
                // because this is a count, not a physical quantity.
                return new NumericUnit(id ?? "StepCount", LibraryLocalization.Common.Points,
                    LibraryLocalization.Common.PointsExt, Measure.None, isActive, data);
            }
        }
        #endregion
        #region SCHEME
        /// <summary>
        /// Фабрика для создания стандартных классов для схем
        /// </summary>
        public static class Scheme
        {
            /// <summary>
            /// Стандартная однофазная схема
            /// </summary>
            public static EnumItem Standart()
            {
                // The identifier "Standart" is kept exactly as spelled. Changing it to "Standard"
                // would break anything that matches scheme items by identifier.
                return new EnumItem("Standart", LibraryLocalization.Scheme.Standart, null);
            }
        }
        #endregion
        #region MODE
        /// <summary>
        /// Фабрика для создания стандартных классов для режимов работы
        /// </summary>
        public static class Mode
        {
            /// <summary>
            /// Аналоговая уставка: максимум или минимум
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <returns>перечислимый тип</returns>
            public static EnumUnit AnalogLogic(string id = null, bool isActive = true)
            {
                // The item order Max, then Min, is fixed. Anything that picks an item by position
                // depends on that order.
                return new EnumUnit(id ?? "AnalogLogic", LibraryLocalization.Common.Logic,
                    LibraryLocalization.Common.LogicExt, isActive, null, new[]
                    {
                        new EnumItem("Max", LibraryLocalization.Common.MaxExt, null),
                        new EnumItem("Min", LibraryLocalization.Common.MinExt, null),
                    });
            }

            /// <summary>
            /// Аналоговый режим проверки дифференциальных функций
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="items">Элементы</param>
            /// <returns>перечислимый тип</returns>
            public static EnumUnit AnalogType(string id = null, bool isActive = true, params EnumItem[] items)
            {
                // When items is omitted, an empty list is passed straight to EnumUnit. Unlike
                // TestAlgorithm, this method has no built-in list, so callers normally supply
                // their own items.
                return new EnumUnit(id ?? "AnalogType", LibraryLocalization.Common.Type,
                    LibraryLocalization.Common.TypeExt, isActive, null, items);
            }

            /// <summary>
            /// Тип тестирования
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="items">Элементы</param>
            /// <returns>перечислимый тип</returns>
            public static EnumUnit TestAlgorithm(string id = null, bool isActive = true, EnumItem[] items = null)
            {
                // A null items argument falls back to the two-item list Pause and NoPause. Passing
                // any array, even an empty one, replaces that list completely.
                return new EnumUnit(id ?? "TestAlgorithm", LibraryLocalization.Test.Algorithm,
                    null, isActive, null, items ?? new[]
                    {
                        new EnumItem("Pause", LibraryLocalization.Test.Pause, null),
                        new EnumItem("NoPause", LibraryLocalization.Test.NoPause, null)
                    });
            }
        }
        #endregion
        #region INPUT CONNECTORS
        /// <summary>
        /// Фабрика для создания стандартных классов для входных разъемов
        /// </summary>
        public static class InputConnector
        {
            #region COMMON
            /// <summary>
            /// Блокировка
            /// </summary>
            ///<param name="id">Идентификатор</param>
            ///<param name="isActive">Активация</param>
            ///<param name="data">Разъем</param>
            /// <param name="index">Номер</param>
            /// <returns>Вход</returns>
            public static BooleanInputUnit Block(string id = null, bool isActive = true, BooleanInput data = null,
                int index = 0)
            {
                // When no id is given, the identifier is "Block" followed by the index, so index 2
                // gives "Block2". The caption is copied with "{0}" plus the index, so each block
                // input gets its own caption.
                return new BooleanInputUnit(id ?? "Block" + index,
                    LibraryLocalization.InputConnector.Block.Copy("{0}" + index), null, isActive, data);
            }
            #endregion
            #region CONNECTION IA/UA
            /// <summary>
            /// Вход Ia
            /// </summary>
            /// <param name="id">Идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">Разъем</param>
            /// <returns>Вход</returns>
            public static AnalogIInputUnit IA(string id = null, bool isActive = true, AnalogIInput data = null)
            {
                // Phase current captions are built from literal text, not from
                // LibraryLocalization, so they stay the same in every language.
                return new AnalogIInputUnit(id ?? "IA", new LocalString("Ia"), null, isActive, data);
            }

            /// <summary>
            /// Вход Ib
            /// </summary>
            /// <param name="id">Идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">Разъем</param>
            /// <returns>Вход</returns>
            public static AnalogIInputUnit IB(string id = null, bool isActive = true, AnalogIInput data = null)
            {
                return new AnalogIInputUnit(id ?? "IB", new LocalString("Ib"), null, isActive, data);
            }

            /// <summary>
            /// Вход Ic
            /// </summary>
            /// <param name="id">Идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">Разъем</param>
            /// <returns>Вход</returns>
            public static AnalogIInputUnit IC(string id = null, bool isActive = true, AnalogIInput data = null)
            {
                return new AnalogIInputUnit(id ?? "IC", new LocalString("Ic"), null, isActive, data);
            }

            /// <summary>
            /// Вход Io
            /// </summary>
            /// <param name="id">Идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">Разъем</param>
            /// <returns>Вход</returns>
            public static AnalogIInputUnit I0(string id = null, bool isActive = true, AnalogIInput data = null)
            {
                // The method and the identifier use the digit zero ("I0"), but the caption uses
                // the letter o ("Io"). Any lookup by identifier must use the digit.
                return new AnalogIInputUnit(id ?? "I0", new LocalString("Io"), null, isActive, data);
            }

            /// <summary>
            /// Вход Ua
            /// </summary>
            /// <param name="id">Идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">Разъем</param>
            /// <returns>Вход</returns>
            public static AnalogUInputUnit UA(string id = null, bool isActive = true, AnalogUInput data = null)
            {
                // Phase voltage inputs follow the same pattern as the current inputs: a fixed
                // identifier, a literal caption and no description.
                return new AnalogUInputUnit(id ?? "UA", new LocalString("Ua"), null, isActive, data);
            }

            /// <summary>
            /// Вход Ub
            /// </summary>
            /// <param name="id">Идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">Разъем</param>
            /// <returns>Вход</returns>
            public static AnalogUInputUnit UB(string id = null, bool isActive = true, AnalogUInput data = null)
            {
                return new AnalogUInputUnit(id ?? "UB", new LocalString("Ub"), null, isActive, data);
            }

            /// <summary>
            /// Вход Uc
            /// </summary>
            /// <param name="id">Идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">Разъем</param>
            /// <returns>Вход</returns>
            public static AnalogUInputUnit UC(string id = null, bool isActive = true, AnalogUInput data = null)
            {
                return new AnalogUInputUnit(id ?? "UC", new LocalString("Uc"), null, isActive, data);
            }

            /// <summary>
            /// Вход Uo
            /// </summary>
            /// <param name="id">Идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">Разъем</param>
            /// <returns>Вход</returns>
            public static AnalogUInputUnit U0(string id = null, bool isActive = true, AnalogUInput data = null)
            {
                // As with I0, the identifier "U0" uses the digit zero and the caption "Uo" uses
                // the letter o.
                return new AnalogUInputUnit(id ?? "U0", new LocalString("Uo"), null, isActive, data);
            }
            #endregion
        }
        #endregion
        #region T
        /// <summary>
        /// Фабрика для создания стандартных классов для временных уставок
        /// <para>Тип параметра: T</para>
        /// </summary>
        public static class T
        {
            /// <summary>
            /// Уставка по времени
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по времени</returns>
            public static ToleranceUnit Tolerance(string id = null, bool isActive = true, Tolerance data = null)
            {
                // The default time tolerance is one item with a symmetrical band of 5 and the flag
                // set to true. The first argument is null, so this default item has no range of
                // its own.
                return new ToleranceUnit(id ?? "dT",
                    LibraryLocalization.T.Delta, LibraryLocalization.T.DeltaExt, Measure.Time, isActive,
                    data ?? new Tolerance {new ToleranceItem(null, Range.Symmetrical(5), true)});
            }

            /// <summary>
            /// Время срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <returns>Время срабатывания</returns>
            public static NumericUnit Operate(string id = null, bool isActive = true,
                double data = 0.05)
            {
                // All the time settings in this class default to 0.05 in Measure.Time, except NL,
                // Keep and Pause, which default to 1, and SC, which defaults to 0.
                return new NumericUnit(id ?? "Toperate", LibraryLocalization.T.Operate, LibraryLocalization.T.OperateExt, Measure.Time, isActive,
                    data);
            }

            /// <summary>
            /// Время проверки
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <returns>Время проверки</returns>
            public static NumericUnit Check(string id = null, bool isActive = true,
                double data = 0.05)
            {
                // The default identifier is "TC", not "Tcheck". Stored settings are keyed by this
                // identifier.
                return new NumericUnit(id ?? "TC",
                    LibraryLocalization.T.Check, LibraryLocalization.T.CheckExt, Measure.Time, isActive, data);
            }

            /// <summary>
            /// Время заведомо недолжного срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <returns>Время заведомо недолжного срабатывания</returns>
            public static NumericUnit Start(string id = null, bool isActive = true, double data = 0.05)
            {
                return new NumericUnit(id ?? "Tstart", LibraryLocalization.T.Start, LibraryLocalization.T.StartExt,
                    Measure.Time, isActive,
                    data);
            }

            /// <summary>
            /// Время заведомо должного срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <returns>Время заведомо должного срабатывания</returns>
            public static NumericUnit Finish(string id = null, bool isActive = true,
                double data = 0.05)
            {
                return new NumericUnit(id ?? "Tfinish",
                    LibraryLocalization.T.Finish, LibraryLocalization.T.FinishExt, Measure.Time, isActive, data);
            }

            /// <summary>
            /// Шаг срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <returns>Шаг срабатывания</returns>
            public static NumericUnit Step(string id = null, bool isActive = true, double data = 0.05)
            {
                return new NumericUnit(id ?? "Tstep",
                    LibraryLocalization.T.Step, LibraryLocalization.T.StepExt, Measure.Time, isActive, data);
            }

            /// <summary>
            /// Время ускорения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <returns>Время ускорения</returns>
            public static NumericUnit Accelerate(string id = null, bool isActive = true,
                double data = 0.05)
            {
                return new NumericUnit(id ?? "Tacc", LibraryLocalization.T.Accelerate, LibraryLocalization.T.AccelerateExt,
                    Measure.Time, isActive,
                    data);
            }

            /// <summary>
            /// Время АПВ
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <returns>Время АПВ</returns>
            public static NumericUnit APV(string id = null, bool isActive = true, double data = 0.05)
            {
                return new NumericUnit(id ?? "Tapv",
                    LibraryLocalization.T.APV, LibraryLocalization.T.APVExt, Measure.Time, isActive, data);
            }

            /// <summary>
            /// Время возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <returns>Время возврата</returns>
            public static NumericUnit Reset(string id = null, LocalString description = null, bool isActive = true,
                double data = 0.05)
            {
                // In this overload description is the second parameter, before isActive.
                // Positional calls written for the sibling methods would therefore put the
                // isActive value into description. Named arguments avoid this.
                return new NumericUnit(id ?? "Treset",
                    description ?? LibraryLocalization.T.Reset, LibraryLocalization.T.ResetExt, Measure.Time, isActive,
                    data);
            }
            
            /// <summary>
            /// Время возврата НЛ
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <param name="range">диапазон</param>
            /// <returns>Время возврата НЛ</returns>
            public static NumericUnit NL(string id = null, bool isActive = true, double data = 1, NumericRange range = null)
            {
                // The range is passed through as given. When it is null, NumericUnit receives null
                // and no range is supplied here.
                return new NumericUnit(id ?? "TNL", LibraryLocalization.T.NL, LibraryLocalization.T.NLExt, Measure.Time, isActive, data, range);
            }

            /// <summary>
            /// Время удержания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <param name="range">диапазон</param>
            /// <returns>Время удержания НЛ</returns>
            public static NumericUnit Keep(string id = null, bool isActive = true, double data = 1, NumericRange range = null)
            {
                // Keep has the same shape as NL: a default of 1 and an optional range passed
                // through unchanged.
                return new NumericUnit(id ?? "TKeep", LibraryLocalization.T.Keep, LibraryLocalization.T.KeepExt, Measure.Time, isActive, data, range);
            }

            /// <summary>
            /// Время отключения выключателя
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <param name="range">диапазон</param>
            /// <returns>Время отключения выключателя</returns>
            public static NumericUnit SC(string id = null, bool isActive = true, double data = 0, NumericRange range = null)
            {
                // SC is the only time setting here with a default of 0.
                return new NumericUnit(id ?? "TSC", LibraryLocalization.T.SC, LibraryLocalization.T.SCExt, Measure.Time, isActive, data, range);
            }

            /// <summary>
            /// Пауза между сбоями электропитания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <param name="range">диапазон</param>
            /// <returns>Пауза между сбоями электропитания</returns>
            public static NumericUnit Pause(string id = null, bool isActive = true, double data = 1, NumericRange range = null)
            {
                // Pause defaults to 1, and its range is passed through like the range in NL.
                return new NumericUnit(id ?? "TPause", LibraryLocalization.T.Pause, LibraryLocalization.T.PauseExt, Measure.Time, isActive, data, range);
            }

            /// <summary>
            /// Время переключения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">флаг активности</param>
            /// <param name="data">данные</param>
            /// <returns>Время переключения</returns>
            public static NumericUnit Switch(string id = null, bool isActive = true, double data = 0.05)
            {
                return new NumericUnit(id ?? "TSwitch", LibraryLocalization.T.Switch, LibraryLocalization.T.SwitchExt, Measure.Time, isActive, data);
            }
        }
        #endregion
        #region KR
        /// <summary>
        /// Фабрика для создания стандартных классов для коэффициентов возврата
        /// <para>Тип параметра: Kr</para>
        /// </summary>
        public static class Kr
        {
            /// <summary>
            /// Уставка по коэффицинту возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по коэффицинту возврата</returns>
            public static ToleranceUnit Tolerance(string id = null, bool isActive = true, Tolerance data = null)
            {
                // The return-ratio tolerance is a symmetrical band of 0.05 with the flag set to
                // false. The time, current and voltage tolerances use true instead.
                return new ToleranceUnit(id ?? "dK",
                    LibraryLocalization.Kr.Delta, LibraryLocalization.Kr.DeltaExt, Measure.None, isActive,
                    data ?? new Tolerance {new ToleranceItem(null, Range.Symmetrical(0.05), false)});
            }

            /// <summary>
            /// Коэффициент возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Коэффициент возврата</returns>
            public static NumericUnit Reset(string id = null, bool isActive = true,
                double data = 0.95)
            {
                // The return ratio defaults to 0.95 and is limited to the range 0 to 2, with
                // 0.0001 as the third range argument. That default lies well inside the range.
                return new NumericUnit(id ?? "Kreset",
                    LibraryLocalization.Kr.Base, LibraryLocalization.Kr.BaseExt, Measure.None, isActive, data,
                    new NumericRange(0, 2, 0.0001));
            }
        }
        #endregion
        #region F
        /// <summary>
        /// Фабрика для создания стандартных классов для уставок по частоте
        /// <para>Тип параметра: F</para>
        /// </summary>
        public static class F
        {
            /// <summary>
            /// Базовая частота
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Базовая частота</returns>
            public static NumericUnit Base(string id = null, bool isActive = true, double data = 50)
            {
                // The base frequency defaults to 50 and is limited to the range 1 to 2000. The
                // third range argument here is 0, while most other ranges in this file use a
                // fractional value.
                return new NumericUnit(id ?? "Freq",
                    LibraryLocalization.F.Base, LibraryLocalization.F.BaseExt, Measure.Frequency, isActive, data,
                    new NumericRange(1, 2000, 0));
            }

            /// <summary>
            /// Уставка по частоте
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по частоте</returns>
            public static ToleranceUnit Tolerance(string id = null, bool isActive = true, Tolerance data = null)
            {
                // The frequency tolerance is a symmetrical band of 0.01 with the flag set to
                // false.
                return new ToleranceUnit(id ?? "dF",
                    LibraryLocalization.F.Delta, LibraryLocalization.F.DeltaExt, Measure.Frequency, isActive,
                    data ?? new Tolerance { new ToleranceItem(null, Range.Symmetrical(0.01), false)});
            }

            /// <summary>
            /// Уставка по частоте срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по частоте срабатывания</returns>
            public static NumericUnit Operate(string id = null, bool isActive = true,
                double data = 52)
            {
                // The operate frequency and the reset frequency both default to 52, which is 2
                // above the base default of 50.
                return new NumericUnit(id ?? "Foperate", LibraryLocalization.F.Operate, LibraryLocalization.F.OperateExt,
                    Measure.Frequency, isActive, data);
            }

            /// <summary>
            /// Уставка по частоте возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по частоте возврата</returns>
            public static NumericUnit Reset(string id = null, LocalString description = null, bool isActive = true,
                double data = 52)
            {
                // As in T.Reset, description comes before isActive, so positional arguments shift
                // compared with the sibling methods.
                return new NumericUnit(id ?? "Freset", description ?? LibraryLocalization.F.Reset, LibraryLocalization.F.ResetExt,
                    Measure.Frequency,
                    isActive, data);
            }

            /// <summary>
            /// Уставка по частоте срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по частоте срабатывания</returns>
            public static NumericUnit ResetStart(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "FresetStart", LibraryLocalization.F.ResetStart, LibraryLocalization.F.ResetStartExt,
                    Measure.Frequency,
                    isActive, data);
            }

            /// <summary>
            /// Уставка по частоте возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по частоте возврата</returns>
            public static NumericUnit ResetFinish(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "FresetFinish", LibraryLocalization.F.ResetFinish, LibraryLocalization.F.ResetFinishExt,
                    Measure.Frequency,
                    isActive, data);
            }

            /// <summary>
            /// Уставка шага по частоте возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка шага по частоте возврата</returns>
            public static NumericUnit ResetStep(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "FresetStep", LibraryLocalization.F.ResetStep, LibraryLocalization.F.ResetStepExt,
                    Measure.Frequency, isActive, data);
            }

            /// <summary>
            /// Уставка по НЛ поведения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по НЛ поведения</returns>
            public static NumericUnit NL(string id = null, bool isActive = true, double data = 50)
            {
                return new NumericUnit(id ?? "FNL", LibraryLocalization.F.NL, LibraryLocalization.F.NLExt,
                    Measure.Frequency, isActive, data);
            }

            /// <summary>
            /// Уставка частоты проверки
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по частоте проверки</returns>
            public static NumericUnit Check(string id = null, bool isActive = true, double data = 0)
            {
                // The default identifier is "ITest", which is the same as the default of I.Check.
                // A routine that uses both factories without explicit ids gets two units with the
                // same identifier.
                return new NumericUnit(id ?? "ITest",
                    LibraryLocalization.F.Check, LibraryLocalization.F.CheckExt, Measure.Frequency, isActive, data);
            }

            /// <summary>
            /// Уставка по частоте проверки срабатывани
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по частоте проверки срабатывания</returns>
            public static NumericUnit CheckStart(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "FCstart",
                    LibraryLocalization.F.CheckStart, LibraryLocalization.F.CheckStartExt, Measure.Frequency, isActive, data);
            }

            /// <summary>
            /// Уставка по частоте проверки не срабатывани
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по частоте проверки не срабатывания</returns>
            public static NumericUnit CheckFinish(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "FCfinish", LibraryLocalization.F.CheckFinish, LibraryLocalization.F.CheckFinishExt,
                    Measure.Frequency, isActive, data);
            }

            /// <summary>
            /// Уставка по частоте проверки шаг
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по частоте проверки шаг</returns>
            public static NumericUnit CheckStep(string id = null, bool isActive = true,
                double data = 0.1)
            {
                // The frequency check step defaults to 0.1, while the check start and check finish
                // default to 0.
                return new NumericUnit(id ?? "FCstep", LibraryLocalization.F.CheckStep, LibraryLocalization.F.CheckStepExt,
                    Measure.Frequency, isActive, data);
            }

            /// <summary>
            /// Уставка по частоте изменения
            /// </summary>
            /// <param name="id">индетификатор</param>
            /// <param name="description">описание</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по частоте изменения</returns>
            public static NumericUnit SC(string id = null, LocalString description = null, bool isActive = true, double data = 50)
            {
                // In this overload description is the second parameter, and a null description
                // falls back to the localized SC caption.
                return new NumericUnit(id ?? "FSC", description ?? LibraryLocalization.F.SC, LibraryLocalization.F.SCExt,
                    Measure.Frequency, isActive, data);
            }

            /// <summary>
            /// Уставка по начальной частоте изменения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по начальной частоте изменения</returns>
            public static NumericUnit SCstart(string id = null, bool isActive = true,
                double data = 51)
            {
                // With the defaults for start (51), finish (53) and step (0.5, in SCstep), the
                // frequency runs through 51, 51.5, 52, 52.5 and 53, which is five points.
                return new NumericUnit(id ?? "FSCstart", LibraryLocalization.F.SCstart, LibraryLocalization.F.SCstartExt,
                    Measure.Frequency, isActive, data);
            }

            /// <summary>
            /// Уставка по конечной частоте изменения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по конечной частоте изменения</returns>
            public static NumericUnit SCfinish(string id = null, bool isActive = true,
                double data = 53)
            {
                return new NumericUnit(id ?? "FSCfinish", LibraryLocalization.F.SCfinish, LibraryLocalization.F.SCfinishExt,
                    Measure.Frequency, isActive, data);
            }

            /// <summary>
            /// Уставка по шагу изменения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по шагу изменения</returns>
            public static NumericUnit SCstep(string id = null, bool isActive = true, double data = 0.5)
            {
                return new NumericUnit(id ?? "FSCstep",
                    LibraryLocalization.F.SCstep, LibraryLocalization.F.SCstepExt, Measure.Frequency, isActive, data);
            }

        }

        #endregion
        #region I
        /// <summary>
        /// Фабрика для создания стандартных классов для тока
        /// <para>Тип: I</para>
        /// </summary>
        public static class I
        {
            /// <summary>
            /// Уставка по току
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по току</returns>
            public static ToleranceUnit Tolerance(string id = null, bool isActive = true, Tolerance data = null)
            {
                // The default current tolerance is a symmetrical band of 5 with the flag set to
                // true, the same as the time tolerance.
                return new ToleranceUnit(id ?? "dI", LibraryLocalization.I.Delta, LibraryLocalization.I.DeltaExt, Measure.Current, isActive,
                    data ?? new Tolerance { new ToleranceItem(null, Range.Symmetrical(5), true) });
            }

            /// <summary>
            /// Уставка по времени
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по времени</returns>
            public static ToleranceUnit ToleranceTI(string id = null, bool isActive = true, Tolerance data = null)
            {
                // Unlike the plain tolerances, this default item passes Range.Full() as its first
                // argument, so the band of 10 covers the whole range, not an unbounded null range.
                return new ToleranceUnit(id ?? "dTI",
                    LibraryLocalization.I.DeltaT, LibraryLocalization.I.DeltaTExt, Measure.Time, isActive,
                    data ?? new Tolerance { new ToleranceItem(Range.Full(), Range.Symmetrical(10), true) });
            }

            /// <summary>
            /// Базовый уровень тока
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Базовый уровень тока</returns>
            public static NumericUnit Base(string id = null, bool isActive = true, double data = 0)
            {
                // I.Base uses the caption LibraryLocalization.I.Base together with the extended
                // text I.CheckExt.
                return new NumericUnit(id ?? "I",
                    LibraryLocalization.I.Base, LibraryLocalization.I.CheckExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Ток проверки
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток проверки</returns>
            public static NumericUnit Check(string id = null, bool isActive = true, double data = 0)
            {
                // The defaults for the check current and the start current are 0. A routine that
                // relies on these defaults has to set real values before it runs.
                return new NumericUnit(id ?? "ITest",
                    LibraryLocalization.I.Check, LibraryLocalization.I.CheckExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Ток проверки срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток проверки срабатывания</returns>
            public static NumericUnit Start(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "Istart", LibraryLocalization.I.Start, LibraryLocalization.I.StartExt,
                    Measure.Current,
                    isActive, data);
            }

            /// <summary>
            /// Ток проверки возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток срабатывания</returns>
            public static NumericUnit Finish(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "Ifinish",
                    LibraryLocalization.I.Finish, LibraryLocalization.I.FinishExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Уставка срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка срабатывания</returns>
            public static NumericUnit Operate(string id = null, bool isActive = true,
                double data = 5)
            {
                // The operate current and the reset current both default to 5.
                return new NumericUnit(id ?? "Ioperate", LibraryLocalization.I.Operate, LibraryLocalization.I.OperateExt,
                    Measure.Current,
                    isActive, data);
            }

            /// <summary>
            /// Коэффициент начала диапазона тока срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="range">Диапазон</param>
            /// <returns>Коэффициент начала диапазона тока срабатывания</returns>
            public static NumericUnit kOperateMin(string id = "kIoperateMin", bool isActive = true,
                double data = 0.9, NumericRange range = null)
            {
                // The default identifier is given in the parameter list, not through ??. An
                // explicit null id is therefore passed on as null instead of falling back to
                // "kIoperateMin".
                return new NumericUnit(id, LibraryLocalization.I.kOperateMin, LibraryLocalization.I.kOperateMinExt, Measure.None,
                    isActive, data,
                    range ?? new NumericRange(0, 100, 0.001));
            }

            /// <summary>
            /// Коэффициент конца диапазона тока срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="range">Диапазон</param>
            /// <returns>Коэффициент конца диапазона тока срабатывания</returns>
            public static NumericUnit kOperateMax(string id = "kIoperateMax", bool isActive = true,
                double data = 1.1, NumericRange range = null)
            {
                // The same rule applies here: the "kIoperateMax" default covers only an omitted
                // argument, not an explicit null.
                return new NumericUnit(id, LibraryLocalization.I.kOperateMax, LibraryLocalization.I.kOperateMaxExt, Measure.None,
                    isActive, data,
                    range ?? new NumericRange(0, 100, 0.001));
            }

            /// <summary>
            /// Уставка возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="description">описание</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка возврата</returns>
            public static NumericUnit Reset(string id = null, LocalString description = null, bool isActive = true,
                double data = 5)
            {
                // description comes before isActive in this overload.
                return new NumericUnit(id ?? "Ireset",
                    description ?? LibraryLocalization.I.Reset, LibraryLocalization.I.ResetExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Ток проверки срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток срабатывания</returns>
            public static NumericUnit ResetStart(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "IresetStart", LibraryLocalization.I.ResetStart, LibraryLocalization.I.ResetStartExt,
                    Measure.Current,
                    isActive, data);
            }

            /// <summary>
            /// Ток проверки возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток срабатывания</returns>
            public static NumericUnit ResetFinish(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "IresetFinish",
                    LibraryLocalization.I.ResetFinish, LibraryLocalization.I.ResetFinishExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Ток уставки срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток уставки срабатывания</returns>
            public static NumericUnit ResetStep(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "IresetStep", LibraryLocalization.I.ResetStep, LibraryLocalization.I.ResetStepExt,
                    Measure.Current,
                    isActive, data);
            }

            /// <summary>
            /// Коэффициент начала диапазона тока возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="range">Диапазон</param>
            /// <returns>Коэффициент начала диапазона тока возврата</returns>
            public static NumericUnit kResetMin(string id = "kIresetMin", bool isActive = true,
                double data = 0.9, NumericRange range = null)
            {
                // The reset band uses the same coefficients as the operate band, 0.9 and 1.1. With
                // Ireset = 5 it spans 4.5 to 5.5.
                return new NumericUnit(id, LibraryLocalization.I.kResetMin, LibraryLocalization.I.kResetMinExt, Measure.None,
                    isActive, data,
                    range ?? new NumericRange(0, 100, 0.001));
            }

            /// <summary>
            /// Коэффициент конца диапазона тока возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="range">Диапазон</param>
            /// <returns>Коэффициент конца диапазона тока возврата</returns>
            public static NumericUnit kResetMax(string id = "kIresetMax", bool isActive = true,
                double data = 1.1, NumericRange range = null)
            {
                // The range 0 to 100 with 0.001 as the third argument is the same as the operate
                // coefficients. The voltage factory uses 0.0001 instead.
                return new NumericUnit(id, LibraryLocalization.I.kResetMax, LibraryLocalization.I.kResetMaxExt, Measure.None,
                    isActive, data,
                    range ?? new NumericRange(0, 100, 0.001));
            }

            /// <summary>
            /// Ток уставки НЛ
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток уставки НЛ</returns>
            public static NumericUnit NL(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "INL",
                    LibraryLocalization.I.NL, LibraryLocalization.I.NLExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Ток уставки изменения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток уставки изменения</returns>
            public static NumericUnit SC(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "ISC", LibraryLocalization.I.SC, LibraryLocalization.I.SCExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Начальный ток уставки изменения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток уставки изменения</returns>
            public static NumericUnit SCstart(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "ISCstart",
                    LibraryLocalization.I.SCstart, LibraryLocalization.I.SCstartExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Конечный ток уставки изменения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток уставки изменения</returns>
            public static NumericUnit SCfinish(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "ISCfinish", LibraryLocalization.I.SCfinish, LibraryLocalization.I.SCfinishExt,
                    Measure.Current, isActive, data);
            }

            /// <summary>
            /// Шаг тока уставки изменения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Шаг тока уставки изменения</returns>
            public static NumericUnit SCstep(string id = null, bool isActive = true, double data = 0.1)
            {
                // The current SC step defaults to 0.1, while the SC start and SC finish default to
                // 0.
                return new NumericUnit(id ?? "ISCstep",
                    LibraryLocalization.I.SCstep, LibraryLocalization.I.SCstepExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Ток проверки срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток срабатывания</returns>
            public static NumericUnit CheckStart(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "ICstart",
                    LibraryLocalization.I.CheckStart, LibraryLocalization.I.CheckStartExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Ток проверки возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток срабатывания</returns>
            public static NumericUnit CheckFinish(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "ICfinish",
                    LibraryLocalization.I.CheckFinish, LibraryLocalization.I.CheckFinishExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Ток уставки срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Ток уставки срабатывания</returns>
            public static NumericUnit CheckStep(string id = null, bool isActive = true,
                double data = 0.1)
            {
                return new NumericUnit(id ?? "ICstep",
                    LibraryLocalization.I.CheckStep, LibraryLocalization.I.CheckStepExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Порог точной работы
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Порог точной работы</returns>
            public static NumericUnit PreciseWork(string id = null, bool isActive = true,
                double data = 1)
            {
                // The precise-work threshold defaults to 1, and its tolerance below defaults to a
                // symmetrical band of 5 with the flag set to true.
                return new NumericUnit(id ?? "Itp",
                    LibraryLocalization.I.PreciseWork, LibraryLocalization.I.PreciseWorkExt, Measure.Current, isActive, data);
            }

            /// <summary>
            /// Уставка по порогу точной работы
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по порогу точной работы</returns>
            public static ToleranceUnit TolerancePreciseWork(string id = null, bool isActive = true, Tolerance data = null)
            {
                return new ToleranceUnit(id ?? "dItp",
                    LibraryLocalization.I.DeltaPreciseWork, LibraryLocalization.I.DeltaPreciseWorkExt, Measure.Current, isActive,
                    data ?? new Tolerance { new ToleranceItem(null, Range.Symmetrical(5), true) });
            }

            /// <summary>
            /// Ток ХХ
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="dmax">Верхняя допустимая граница данных</param>
            /// <returns>Ток ХХ</returns>
            public static NumericUnit Nom(string id = null, bool isActive = true,
                double data = 0, double dmax = 0)
            {
                // The stored value is data. dmax only sets the upper end of the range, and its
                // default of 0 gives a range from 0 to 0.
                return new NumericUnit(id ?? "Inom",
                    LibraryLocalization.I.Nom, LibraryLocalization.I.NomExt, Measure.Current, isActive, data, new NumericRange(0, dmax, 0));
            }

            /// <summary>
            /// Асинхронный ток
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="dmax">Верхняя допустимая граница данных</param>
            /// <returns>Асинхронный ток</returns>
            public static NumericUnit Sam(string id = null, bool isActive = true,
                double data = 0, double dmax = 0)
            {
                // As in Nom, the stored value is data, and dmax only sets the
                // upper end of the range.
                return new NumericUnit(id ?? "Isam",
                    LibraryLocalization.I.Sam, LibraryLocalization.I.SamExt, Measure.Current, isActive, data, new NumericRange(0, dmax, 0));
            }
        }

        #endregion
        #region U
        /// <summary>
        /// Фабрика для создания стандартных классов для напряжения
        /// <para>Тип: U</para>
        /// </summary>
        public static class U
        {
            /// <summary>
            /// Уставка по напряжению
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по напряжению</returns>
            public static ToleranceUnit Tolerance(string id = null, bool isActive = true, Tolerance data = null)
            {
                // The voltage tolerance uses the same default as the current tolerance: a
                // symmetrical band of 5 with the flag set to true.
                return new ToleranceUnit(id ?? "dU", LibraryLocalization.U.Delta, LibraryLocalization.U.DeltaExt, Measure.Voltage, isActive,
                    data ?? new Tolerance { new ToleranceItem(null, Range.Symmetrical(5), true) });
            }

            /// <summary>
            /// Уставка по времени
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по времени</returns>
            public static ToleranceUnit ToleranceTU(string id = null, bool isActive = true, Tolerance data = null)
            {
                // As in I.ToleranceTI, Range.Full() as the first argument applies the band of 10
                // to the whole range.
                return new ToleranceUnit(id ?? "dTU",
                    LibraryLocalization.U.DeltaT, LibraryLocalization.U.DeltaTExt, Measure.Time, isActive,
                    data ?? new Tolerance { new ToleranceItem(Range.Full(), Range.Symmetrical(10), true) });
            }

            /// <summary>
            /// Базовый уровень напряжения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Базовый уровень напряжения</returns>
            public static NumericUnit Base(string id = null, bool isActive = true, double data = 0)
            {
                // U.Base uses the caption U.Base together with the extended text U.CheckExt.
                return new NumericUnit(id ?? "U", LibraryLocalization.U.Base, LibraryLocalization.U.CheckExt, Measure.Voltage,
                    isActive, data);
            }

            /// <summary>
            /// Напряжение проверки
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение проверки</returns>
            public static NumericUnit Check(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "UTest",
                    LibraryLocalization.U.Check, LibraryLocalization.U.CheckExt, Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Уставка срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка срабатывания</returns>
            public static NumericUnit Operate(string id = null, bool isActive = true,
                double data = 5)
            {
                // The operate voltage and the reset voltage default to 5, the same numbers as in
                // the current factory.
                return new NumericUnit(id ?? "Uoperate", LibraryLocalization.U.Operate, LibraryLocalization.U.OperateExt,
                    Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Коэффициент начала диапазона напряжения срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="range">Диапазон</param>
            /// <returns>Коэффициент начала диапазона напряжения срабатывания</returns>
            public static NumericUnit kOperateMin(string id = "kUoperateMin", bool isActive = true,
                double data = 0.9, NumericRange range = null)
            {
                // The voltage coefficients use 0.0001 as the third range argument, while the
                // current coefficients use 0.001.
                return new NumericUnit(id, LibraryLocalization.U.kOperateMin, LibraryLocalization.U.kOperateMinExt, Measure.None,
                    isActive, data,
                    range ?? new NumericRange(0, 100, 0.0001));
            }

            /// <summary>
            /// Коэффициент конца диапазона напряжения срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="range">Диапазон</param>
            /// <returns>Коэффициент конца диапазона напряжения срабатывания</returns>
            public static NumericUnit kOperateMax(string id = "kUoperateMax", bool isActive = true,
                double data = 1.1, NumericRange range = null)
            {
                return new NumericUnit(id, LibraryLocalization.U.kOperateMax, LibraryLocalization.U.kOperateMaxExt, Measure.None,
                    isActive, data,
                    range ?? new NumericRange(0, 100, 0.0001));
            }

            /// <summary>
            /// Напряжение возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="description">описание</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение возврата</returns>
            public static NumericUnit Reset(string id = null, LocalString description = null, bool isActive = true,
                double data = 5)
            {
                // description comes before isActive in this overload.
                return new NumericUnit(id ?? "Ureset",
                    description ?? LibraryLocalization.U.Reset, LibraryLocalization.U.ResetExt, Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Напряжение проверки срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение срабатывания</returns>
            public static NumericUnit ResetStart(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "UresetStart", LibraryLocalization.U.ResetStart, LibraryLocalization.U.ResetStartExt,
                    Measure.Voltage,
                    isActive, data);
            }

            /// <summary>
            /// Напряжение проверки возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение срабатывания</returns>
            public static NumericUnit ResetFinish(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "UresetFinish",
                    LibraryLocalization.U.ResetFinish, LibraryLocalization.U.ResetFinishExt, Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Напряжение уставки срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение уставки срабатывания</returns>
            public static NumericUnit ResetStep(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "UresetStep", LibraryLocalization.U.ResetStep, LibraryLocalization.U.ResetStepExt,
                    Measure.Voltage,
                    isActive, data);
            }

            /// <summary>
            /// Коэффициент начала диапазона напряжения возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="range">Диапазон</param>
            /// <returns>Коэффициент начала диапазона напряжения возврата</returns>
            public static NumericUnit kResetMin(string id = "kUresetMin", bool isActive = true,
                double data = 0.9, NumericRange range = null)
            {
                // The default coefficients 0.9 and 1.1 around Ureset = 5 give a band from 4.5 to
                // 5.5.
                return new NumericUnit(id, LibraryLocalization.U.kResetMin, LibraryLocalization.U.kResetMinExt, Measure.None,
                    isActive, data,
                    range ?? new NumericRange(0, 100, 0.0001));
            }

            /// <summary>
            /// Коэффициент конца диапазона напряжения возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="range">Диапазон</param>
            /// <returns>Коэффициент конца диапазона напряжения возврата</returns>
            public static NumericUnit kResetMax(string id = "kUresetMax", bool isActive = true,
                double data = 1.1, NumericRange range = null)
            {
                return new NumericUnit(id, LibraryLocalization.U.kResetMax, LibraryLocalization.U.kResetMaxExt, Measure.None,
                    isActive, data,
                    range ?? new NumericRange(0, 100, 0.0001));
            }

            /// <summary>
            /// Напряжение уставки НЛ
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение уставки НЛ</returns>
            public static NumericUnit NL(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "UNL",
                    LibraryLocalization.U.NL, LibraryLocalization.U.NLExt, Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Напряжение уставки изменения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение уставки изменения</returns>
            public static NumericUnit SC(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "USC", LibraryLocalization.U.SC, LibraryLocalization.U.SCExt, Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Начальное напряжение уставки изменения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение уставки изменения</returns>
            public static NumericUnit SCstart(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "USCstart",
                    LibraryLocalization.U.SCstart, LibraryLocalization.U.SCstartExt, Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Конечное напряжение уставки изменения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение уставки изменения</returns>
            public static NumericUnit SCfinish(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "USCfinish", LibraryLocalization.U.SCfinish, LibraryLocalization.U.SCfinishExt,
                    Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Шаг напряжения уставки изменения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Шаг напряжения уставки изменения</returns>
            public static NumericUnit SCstep(string id = null, bool isActive = true, double data = 0.1)
            {
                return new NumericUnit(id ?? "USCstep",
                    LibraryLocalization.U.SCstep, LibraryLocalization.U.SCstepExt, Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Напряжение проверки срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение срабатывания</returns>
            public static NumericUnit CheckStart(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "UCstart",
                    LibraryLocalization.U.CheckStart, LibraryLocalization.U.CheckStartExt, Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Напряжение проверки возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение срабатывания</returns>
            public static NumericUnit CheckFinish(string id = null, bool isActive = true,
                double data = 0)
            {
                return new NumericUnit(id ?? "UCfinish",
                    LibraryLocalization.U.CheckFinish, LibraryLocalization.U.CheckFinishExt, Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Напряжение уставки срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение уставки срабатывания</returns>
            public static NumericUnit CheckStep(string id = null, bool isActive = true,
                double data = 0.1)
            {
                return new NumericUnit(id ?? "UCstep",
                    LibraryLocalization.U.CheckStep, LibraryLocalization.U.CheckStepExt, Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Напряжение сети
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение сети</returns>
            public static NumericUnit Power(string id = null, bool isActive = true,
                double data = 220)
            {
                // The mains voltage defaults to 220, which is also the upper end of its range (0
                // to 220), so the default sits exactly on the limit.
                return new NumericUnit(id ?? "Upower", LibraryLocalization.U.Power,
                    LibraryLocalization.U.PowerExt, Measure.Voltage, isActive, data, new NumericRange(0, 220, 0));
            }

            /// <summary>
            /// Напряжение 
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="dmax">Верхняя допустимая граница данных</param>
            /// <returns>Напряжение</returns>
            public static NumericUnit Nom(string id = null, bool isActive = true,
                double data = 0, double dmax = 0)
            {
                // The stored value is data. dmax sets only the
                // upper end of the range, and its default of 0 gives a range from 0 to 0.
                return new NumericUnit(id ?? "Unom", LibraryLocalization.U.Nom,
                    LibraryLocalization.U.NomExt, Measure.Voltage, isActive, data, new NumericRange(0, dmax, 0));
            }

            /// <summary>
            /// Напряжение направления мощности
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение направления мощности</returns>
            public static NumericUnit PowerDirection(string id = null, bool isActive = true,
                double data = 1)
            {
                // The power-direction voltage defaults to 1 and has no explicit range.
                return new NumericUnit(id ?? "Upd", LibraryLocalization.U.PowerDirection,
                    LibraryLocalization.U.PowerDirectionExt, Measure.Voltage, isActive, data);
            }

            /// <summary>
            /// Напряжение уставки минимального напряжения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Напряжение срабатывания с заведомо должными временами</returns>
            public static NumericUnit CheckMin(string id = null, bool isActive = true,
                double data = 0)
            {
                // CheckMin reuses the U.Base caption and the U.CheckExt text, so in the interface
                // it looks the same as U.Base and differs only in its identifier "Umin".
                return new NumericUnit(id ?? "Umin", LibraryLocalization.U.Base, LibraryLocalization.U.CheckExt, Measure.Voltage,
                    isActive, data);
            }
        }

        #endregion
        #region Z
        /// <summary>
        /// Фабрика для создания стандартных классов для полного сопротивления
        /// <para>Тип: Z</para>
        /// </summary>
        public static class Z
        {
            /// <summary>
            /// Уставка полного сопротивления
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="range">Диапазон</param>
            /// <returns>Уставка полного сопротивления</returns>
            public static NumericUnit Eccentricity(string id = null, bool isActive = true,
                double data = 1, NumericRange range = null)
            {
                // The caption and the extended text are both Z.Eccentricity. The range defaults to
                // 0 to 100 with 0.0001 as the third argument, and a range supplied by the caller
                // replaces it.
                return new NumericUnit(id ?? "Zeks", LibraryLocalization.Z.Eccentricity,
                    LibraryLocalization.Z.Eccentricity, Measure.None, isActive, data,
                    range ?? new NumericRange(0, 100, 0.0001));
            }

            /// <summary>
            /// Уставка полного сопротивления
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка полного сопротивления</returns>
            public static ToleranceUnit EccentricityTolerance(string id = null, bool isActive = true, Tolerance data = null)
            {
                // Eccentricity has no physical unit (Measure.None). Its tolerance defaults to a
                // symmetrical band of 10 with the flag set to true.
                return new ToleranceUnit(id ?? "dZeks", LibraryLocalization.Z.EccentricityDelta, LibraryLocalization.Z.EccentricityDeltaExt, Measure.None,
                    isActive, data ?? new Tolerance { new ToleranceItem(null, Range.Symmetrical(10), true) });
            }

            /// <summary>
            /// Уставка смещения полного сопротивления
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка смещения полного сопротивления</returns>
            public static ToleranceUnit OffsetTolerance(string id = null, bool isActive = true, Tolerance data = null)
            {
                // The default offset tolerance is a band of 10 with the flag set to false. The
                // initializer also sets IsRelative.Data to false after construction, so the unit
                // ends up non-relative even when the caller supplies their own Tolerance.
                return new ToleranceUnit(id ?? "dZoffs", LibraryLocalization.Z.OffsetDelta, LibraryLocalization.Z.OffsetDeltaExt, Measure.Length,
                    isActive, data ?? new Tolerance { new ToleranceItem(null, Range.Symmetrical(10), false) }) { IsRelative = { Data = false } };
            }

            /// <summary>
            /// Уставка по сопротивлению
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по сопротивлению</returns>
            public static ToleranceUnit Tolerance(string id = null, bool isActive = true, Tolerance data = null)
            {
                // The resistance tolerance is a symmetrical band of 5 with the flag set to true.
                return new ToleranceUnit(id ?? "dZ", LibraryLocalization.Z.Delta, LibraryLocalization.Z.DeltaExt, Measure.Resistance, isActive,
                    data ?? new Tolerance { new ToleranceItem(null, Range.Symmetrical(5), true) });
            }

            /// <summary>
            /// Точность уставки угла полного сопротивления
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Точность уставки угла полного сопротивления</returns>
            public static NumericUnit Accuracy(string id = null, bool isActive = true, double data = 1)
            {
                // Accuracy is measured in Measure.Length, not Measure.Resistance, and defaults to
                // 1.
                return new NumericUnit(id ?? "ZAccuracy",
                    LibraryLocalization.Z.Accuracy, LibraryLocalization.Z.AccuracyExt, Measure.Length, isActive, data);
            }

            /// <summary>
            /// Уставка по сопротивлению срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по сопротивлению срабатывания</returns>
            public static NumericUnit Operate(string id = null, bool isActive = true, double data = 1)
            {
                return new NumericUnit(id ?? "Zoperate", LibraryLocalization.Z.Operate, LibraryLocalization.Z.OperateExt,
                    Measure.Resistance, isActive, data);
            }  
            
            /// <summary>
            /// Уставка по сопротивлению 
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по сопротивлению</returns>
            public static NumericUnit SC(string id = null, bool isActive = true, double data = 1)
            {
                return new NumericUnit(id ?? "ZSC", LibraryLocalization.Z.SC, LibraryLocalization.Z.SCExt, Measure.Resistance, isActive, data);
            }

            /// <summary>
            /// Уставка по начальному сопротивлению 
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по начальному сопротивлению</returns>
            public static NumericUnit SCstart(string id = null, bool isActive = true, double data = 1.2)
            {
                // The default start is 1.2 and the default finish is 0.9, so the sweep goes
                // downward. That is why the step default below is negative.
                return new NumericUnit(id ?? "ZSCstart", LibraryLocalization.Z.SCstart, LibraryLocalization.Z.SCstartExt, Measure.Resistance, isActive, data);
            }

            /// <summary>
            /// Уставка по конечному сопротивлению 
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по конечному сопротивлению</returns>
            public static NumericUnit SCfinish(string id = null, bool isActive = true, double data = 0.9)
            {
                return new NumericUnit(id ?? "ZSCfinish",
                    LibraryLocalization.Z.SCfinish, LibraryLocalization.Z.SCfinishExt, Measure.Resistance, isActive, data);
            }

            /// <summary>
            /// Уставка по шагу сопротивленя
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по шагу сопротивленя</returns>
            public static NumericUnit SCstep(string id = null, bool isActive = true, double data = -0.5)
            {
                // The step defaults to -0.5. Starting from the default of 1.2, a single step
                // reaches 0.7.
                return new NumericUnit(id ?? "ZSCstep", LibraryLocalization.Z.SCstep, LibraryLocalization.Z.SCstepExt,
                    Measure.Resistance, isActive, data);
            }

            /// <summary>
            /// Значение смещения
            /// </summary>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <param name="range">Диапазон</param>
            /// <param name="id">идентификатор</param>
            /// <returns>Значение смещения</returns>
            public static NumericUnit Offs(string id = null, bool isActive = true, double data = 10, NumericRange range = null)
            {
                // The offset defaults to 10 in Measure.Length, with a range of 0 to 1000 and 0.01
                // as the third argument.
                return new NumericUnit(id ?? "Zoffs", LibraryLocalization.Z.Offset, LibraryLocalization.Z.OffsetExt,
                    Measure.Length, isActive, data, range ?? new NumericRange(0, 1000, 0.01));
            }

            /// <summary>
            /// Фабрика по созданию параметров земляной петли
            /// </summary>
            public static class EarthCoefficient
            {

                /// <summary>
                /// Амплитуда Z0/Z1
                /// </summary>
                /// <param name="id">идентификатор</param>
                /// <param name="isActive">Активация</param>
                /// <param name="data">данные</param>
                /// <param name="range">Диапазон</param>
                /// <returns>Амплитуда Z0/Z1</returns>
                public static NumericUnit Amplitude(string id = null, bool isActive = true, double data = 0,
                    NumericRange range = null)
                {
                    // The earth-loop amplitude ranges allow negative values, from -100 to 100,
                    // while the angle ranges run from 0 to 360.
                    return new NumericUnit(id ?? "EC_Amplitude", LibraryLocalization.Z.EarthCoefficient.Z0Z1Amplitude, null, Measure.None, isActive, data,
                        range ?? new NumericRange(-100, 100, 0.001));
                }

                /// <summary>
                /// Фаза Z0/Z1
                /// </summary>
                /// <param name="id">идентификатор</param>
                /// <param name="isActive">Активация</param>
                /// <param name="data">данные</param>
                /// <param name="range">Диапазон</param>
                /// <returns>Фаза Z0/Z1</returns>
                public static NumericUnit Angle(string id = null, bool isActive = true, double data = 0,
                    NumericRange range = null)
                {
                    // The angle is given in Measure.Angle within the range 0 to 360, with 0.001 as
                    // the third argument.
                    return new NumericUnit(id ?? "EC_Angle", LibraryLocalization.Z.EarthCoefficient.Z0Z1Angle, null, Measure.Angle, isActive, data,
                        range ?? new NumericRange(0, 360, 0.001));
                }

                /// <summary>
                /// ReRl
                /// </summary>
                /// <param name="id">идентификатор</param>
                /// <param name="isActive">Активация</param>
                /// <param name="data">данные</param>
                /// <param name="range">Диапазон</param>
                /// <returns>ReRl</returns>
                public static NumericUnit RERL(string id = null, bool isActive = true, double data = 0,
                    NumericRange range = null)
                {
                    // RERL and XEXL use the same range as the amplitudes, -100 to 100, and default
                    // to 0.
                    return new NumericUnit(id ?? "EC_RERL",
                        LibraryLocalization.Z.EarthCoefficient.ReRl, null, Measure.None, isActive, data, range ?? new NumericRange(-100, 100, 0.001));
                }

                /// <summary>
                /// XeXl
                /// </summary>
                /// <param name="id">идентификатор</param>
                /// <param name="isActive">Активация</param>
                /// <param name="data">данные</param>
                /// <param name="range">Диапазон</param>
                /// <returns>XeXl</returns>
                public static NumericUnit XEXL(string id = null, bool isActive = true, double data = 0,
                    NumericRange range = null)
                {
                    return new NumericUnit(id ?? "EC_XEXL",
                        LibraryLocalization.Z.EarthCoefficient.XeXl, null, Measure.None, isActive, data,
                        range ?? new NumericRange(-100, 100, 0.001));
                }

                /// <summary>
                /// Амплитуда Z0m/Z1
                /// </summary>
                /// <param name="id">идентификатор</param>
                /// <param name="isActive">Активация</param>
                /// <param name="data">данные</param>
                /// <param name="range">Диапазон</param>
                /// <returns>Амплитуда Z0m/Z1</returns>
                public static NumericUnit AmplitudeKL(string id = null, bool isActive = true, double data = 0,
                    NumericRange range = null)
                {
                    // The KL identifiers use the prefix "KL_", while the Z0/Z1 identifiers use
                    // "EC_". Stored data is keyed by these prefixes.
                    return new NumericUnit(id ?? "KL_Amplitude", LibraryLocalization.Z.EarthCoefficient.KLAmplitude, null, Measure.None, isActive, data,
                        range ?? new NumericRange(-100, 100, 0.001));
                }

                /// <summary>
                /// Фаза Z0m/Z1
                /// </summary>
                /// <param name="id">идентификатор</param>
                /// <param name="isActive">Активация</param>
                /// <param name="data">данные</param>
                /// <param name="range">Диапазон</param>
                /// <returns>Фаза Z0/Z1</returns>
                public static NumericUnit AngleKL(string id = null, bool isActive = true, double data = 0,
                    NumericRange range = null)
                {
                    // The KL angle uses the same 0 to 360 range as the Z0/Z1 angle.
                    return new NumericUnit(id ?? "KL_Angle", LibraryLocalization.Z.EarthCoefficient.KLAngle, null, Measure.Angle, isActive, data,
                        range ?? new NumericRange(0, 360, 0.001));
                }
            }
        }

        #endregion
        #region PHI
        /// <summary>
        /// Фабрика для создания стандартных классов для угла
        /// <para>Тип: Phi</para>
        /// </summary>
        public static class Phi
        {
            /// <summary>
            /// Угол начала диапазона
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Угол начала диапазона</returns>
            public static NumericUnit NL(string id = null, bool isActive = true, double data = 0)
            {
                // PhiNL defaults to 0 and has no explicit range, unlike the angles below, which
                // use 0 to 360.
                return new NumericUnit(id ?? "PhiNL", LibraryLocalization.Phi.NL, LibraryLocalization.Phi.NLExt,
                    Measure.Angle, isActive, data);
            }

            /// <summary>
            /// Угол проверки
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Фаза сигнала</returns>
            public static NumericUnit Check(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "PhiTest",
                    LibraryLocalization.Phi.Check, LibraryLocalization.Phi.CheckExt, Measure.Angle, isActive, data);
            }

            /// <summary>
            /// Угол возврата
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="description">описание</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Фаза возврата</returns>
            public static NumericUnit Reset(string id = null, LocalString description = null, bool isActive = true,
                double data = 5)
            {
                // description comes before isActive in this overload, and the reset angle defaults
                // to 5.
                return new NumericUnit(id ?? "PhiReset",
                    description ?? LibraryLocalization.Phi.Reset, LibraryLocalization.Phi.ResetExt, Measure.Angle, isActive,
                    data);
            }

            /// <summary>
            /// Угол изменения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Угол изменения</returns>
            public static NumericUnit SC(string id = null, bool isActive = true, double data = 5.2)
            {
                // The SC angle defaults to 5.2 and has no explicit range.
                return new NumericUnit(id ?? "PhiSC",
                    LibraryLocalization.Phi.SC, LibraryLocalization.Phi.SCExt, Measure.Angle, isActive, data);
            }

            /// <summary>
            /// Уставка по углу
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по углу</returns>
            public static ToleranceUnit Tolerance(string id = null, bool isActive = true, Tolerance data = null)
            {
                // The angle tolerance is a symmetrical band of 5 with the flag set to false.
                return new ToleranceUnit(id ?? "dPhi",
                    LibraryLocalization.Phi.Delta, LibraryLocalization.Phi.DeltaExt, Measure.Angle, isActive,
                    data ?? new Tolerance { new ToleranceItem(null, Range.Symmetrical(5), false) });
            }

            /// <summary>
            /// Доверительный интервал уставки
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Доверительный интервал уставки</returns>
            public static NumericUnit Accuracy(string id = null, bool isActive = true, double data = 1)
            {
                return new NumericUnit(id ?? "PhiAccuracy",
                    LibraryLocalization.Phi.Accuracy, LibraryLocalization.Phi.AccuracyExt, Measure.Angle, isActive, data);
            }

            /// <summary>
            /// Начальный угол фазы линейного напряжения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Начальный угол фазы линейного напряжения</returns>
            public static NumericUnit UI(string id = null, bool isActive = true, double data = 0)
            {
                // UI, MCh and Line all use the default identifier "Phi". If a routine uses more
                // than one of them, each needs an explicit id to keep the identifiers apart.
                return new NumericUnit(id ?? "Phi",
                    LibraryLocalization.Phi.Base, LibraryLocalization.Phi.UIExt, Measure.Angle,
                    isActive, data, new NumericRange(0, 360, 0.001));
            }

            /// <summary>
            /// Максимальный угол чувствительности
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Максимальный угол чувствительности</returns>
            public static NumericUnit MCh(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "Phi",
                    LibraryLocalization.Phi.MCh, LibraryLocalization.Phi.MChExt, Measure.Angle,
                    isActive, data, new NumericRange(0, 360, 0.001));
            }

            /// <summary>
            /// Угол вектора разделения
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Угол вектора разделения</returns>
            public static NumericUnit Line(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "Phi",
                    LibraryLocalization.Phi.Line, LibraryLocalization.Phi.LineExt, Measure.Angle,
                    isActive, data, new NumericRange(0, 360, 0.001));
            }

            /// <summary>
            /// Угол сектора чувствительности
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Угол сектора чувствительности</returns>
            public static NumericUnit Sector(string id = null, bool isActive = true, double data = 180)
            {
                // The sector defaults to 180, which is half of its 0 to 360 range.
                return new NumericUnit(id ?? "PhiSector",
                    LibraryLocalization.Phi.Sector, LibraryLocalization.Phi.SectorExt, Measure.Angle,
                    isActive, data, new NumericRange(0, 360, 0.001));
            }

            /// <summary>
            /// Угол начала диапазона
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Угол начала диапазона</returns>
            public static NumericUnit Begin(string id = null, bool isActive = true, double data = 0)
            {
                // Begin, End and Step all use the 0 to 360 range. With the defaults Begin = 0 and
                // End = 0, the sweep is empty until the caller sets an end value.
                return new NumericUnit(id ?? "PhiBegin", LibraryLocalization.Phi.Begin, LibraryLocalization.Phi.BeginExt,
                    Measure.Angle, isActive, data, new NumericRange(0, 360, 0.001));
            }

            /// <summary>
            /// Угол окончания диапазона
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Угол окончания диапазона</returns>
            public static NumericUnit End(string id = null, bool isActive = true, double data = 0)
            {
                return new NumericUnit(id ?? "PhiEnd", LibraryLocalization.Phi.End, LibraryLocalization.Phi.EndExt,
                    Measure.Angle, isActive, data, new NumericRange(0, 360, 0.001));
            }

            /// <summary>
            /// Шаг диапазона
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Шаг диапазона</returns>
            public static NumericUnit Step(string id = null, bool isActive = true, double data = 1)
            {
                // The step defaults to 1. From Begin = 0 to End = 360 that gives 361 points,
                // counting both ends.
                return new NumericUnit(id ?? "PhiStep", LibraryLocalization.Phi.Step, LibraryLocalization.Phi.StepExt,
                    Measure.Angle, isActive, data, new NumericRange(0, 360, 0.001));
            }
        }
        #endregion
        #region P
        /// <summary>
        /// Фабрика для создания стандартных классов для активной мощности
        /// <para>Тип: P</para>
        /// </summary>
        public static class P
        {
            /// <summary>
            /// Уставка по активной мощности
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по активной мощности</returns>
            public static ToleranceUnit Tolerance(string id = null, bool isActive = true, Tolerance data = null)
            {
                // The active-power tolerance is a symmetrical band of 5 with the flag set to true.
                return new ToleranceUnit(id ?? "dP",
                    LibraryLocalization.P.Delta, LibraryLocalization.P.DeltaExt, Measure.Power, isActive,
                    data ?? new Tolerance { new ToleranceItem(null, Range.Symmetrical(5), true) });
            }

            /// <summary>
            /// Коэффициент трансформации тока по активной мощности
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Коэффициент трансформации тока по активной мощности</returns>
            public static AnalogTransformerUnit Transformer(string id = null, bool isActive = true,
                AnalogTransformer data = null)
            {
                // When data is null, a new AnalogTransformer("P", 1000, 1, false) is created for
                // each call, so separate units never share a transformer object.
                return new AnalogTransformerUnit(id ?? "TransformerP",
                    LibraryLocalization.P.Transformer, null, Measure.Power, isActive, data ?? new AnalogTransformer("P", 1000, 1, false));
            }

            /// <summary>
            /// Уставка по активной мощности срабатывания
            /// </summary>
            /// <param name="id">идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">данные</param>
            /// <returns>Уставка по активной мощности срабатывания</returns>
            public static NumericUnit Operate(string id = null, bool isActive = true, double data = 3)
            {
                // The active-power operate setting defaults to 3.
                return new NumericUnit(id ?? "Poperate", LibraryLocalization.P.Operate, LibraryLocalization.P.OperateExt,
                    Measure.Power, isActive, data);
            }
        }
        #endregion
        #region CONTACTS
        /// <summary>
        /// Фабрика по созданию стандартных типов контактов
        /// </summary>
        public static class Contacts
        {
            /// <summary>
            /// Выходной контакт
            /// </summary>
            /// <param name="id">Идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">Данные контакта</param>
            /// <returns>контакт</returns>
            public static OutContactUnit Out(string id = null, bool isActive = true, OutContact data = null)
            {
                // The caption and the description are null, so an output contact is identified
                // only by its id, which defaults to "OutContact".
                return new OutContactUnit(id ?? "OutContact", null, null, isActive, data);
            }

            /// <summary>
            /// Коллекция входных контактов
            /// </summary>
            /// <param name="id">Идентификатор</param>
            /// <param name="isActive">Активация</param>
            /// <param name="data">Данные контакта</param>
            /// <returns>контакт</returns>
            public static InContactCollectionUnit InCollection(string id = null, bool isActive = true, InContactCollection data = null)
            {
                // The input contact collection passes data through as given, and no collection is
                // created when data is null.
                return new InContactCollectionUnit(id ?? "InContacts", null, null, isActive, data);
            }
        }
        #endregion
        #endregion
    }
}

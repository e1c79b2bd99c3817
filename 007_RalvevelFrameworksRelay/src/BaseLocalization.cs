
/*
 * Holds the framework's bilingual display texts as static methods, grouped into nested static
 * classes by subject: relay parts, contacts, axes, units, tests and quantities. Each method either
 * passes an English text and then its Russian counterpart to LocalString.Create, or returns
 * another method in this class so that two labels share one source. There are no fields and no
 * state, so the methods can be called in any order and any number of times. When a text is edited,
 * it is worth checking which other methods return the same method, because every label that
 * delegates to it changes as well.
 */
namespace Ralvevel.Frameworks.Relay
{
    /// <summary>
    /// Локализация [от] базового.
    /// </summary>
    public static class BaseLocalization
    {
        /// <summary>
        /// Общие.
        /// </summary>
        public static class Common
        {
            /// <summary>
            /// Common holds general words reused elsewhere. Containers.ElementCollection returns
            /// Elements, Unit.Separate returns Header, and Groups.Description returns Description,
            /// so editing those three pairs here also changes the labels that delegate to them.
            /// </summary>
            public static LocalString Object()
            {
                return LocalString.Create("Object", "Объект");
            }

            public static LocalString Logic()
            {
                return LocalString.Create("Logic", "Логика");
            }

            /// <summary>
            /// MaxLogic builds its own pair and does not call Logic(), so editing either text
            /// leaves the other unchanged.
            /// </summary>
            public static LocalString MaxLogic()
            {
                return LocalString.Create("Maximul logic", "Максимальная логика");
            }

            public static LocalString Type()
            {
                return LocalString.Create("Type", "Тип");
            }

            public static LocalString Description()
            {
                return LocalString.Create("Description", "Описание");
            }

            /// <summary>
            /// DescriptionExtended and DescriptionComplex are separate pairs and are not derived
            /// from Description(). Each keeps its own wording, so changing the base Description
            /// text does not affect them.
            /// </summary>
            public static LocalString DescriptionExtended()
            {
                return LocalString.Create("Description extended", "Описание расширенное");
            }

            public static LocalString DescriptionComplex()
            {
                return LocalString.Create("Description complex", "Описание комплексное");
            }

            /// <summary>
            /// Descriptor is a separate pair from Measures.DescriptorExt, which writes out its own
            /// longer phrase instead of calling this method.
            /// </summary>
            public static LocalString Descriptor()
            {
                return LocalString.Create("Descriptor", "Обозначение");
            }

            public static LocalString Range()
            {
                return LocalString.Create("Range", "Диапазон");
            }

            public static LocalString Elements()
            {
                return LocalString.Create("Elements", "Элементы");
            }

            /// <summary>
            /// The enum item word is separate from Unit.Enum, which names the enum unit itself
            /// rather than one of its items.
            /// </summary>
            public static LocalString EnumItem()
            {
                return LocalString.Create("Enum item", "Элемент перечисления");
            }

            public static LocalString Header()
            {
                return LocalString.Create("Header", "Заголовок");
            }

            /// <summary>
            /// The Russian texts of Enabled and Editable are masculine singular adjectives, so each
            /// pair reads as a label on a single item rather than on a group.
            /// </summary>
            public static LocalString Enabled()
            {
                return LocalString.Create("Enabled", "Разрешен");
            }

            public static LocalString Editable()
            {
                return LocalString.Create("Editable", "Редактируемый");
            }

            public static LocalString Tuning()
            {
                return LocalString.Create("Tuning", "Настройки");
            }

            /// <summary>
            /// Root and Value are bare nouns with no qualifier. Longer phrases such as
            /// Unit.Numeric's 'Numeric value' are built as their own pairs and do not call Value().
            /// </summary>
            public static LocalString Root()
            {
                return LocalString.Create("Root", "Корень");
            }

            public static LocalString Value()
            {
                return LocalString.Create("Value", "Значение");
            }

            public static LocalString Block()
            {
                return LocalString.Create("Block", "Блок");
            }

            /// <summary>
            /// Hidden's Russian text is plural, while Enabled and Editable above are singular.
            /// </summary>
            public static LocalString Hidden()
            {
                return LocalString.Create("Hidden", "Скрытые");
            }
        }

        /// <summary>
        /// Генератор последовательностей.
        /// </summary>
        public static class Sequencer
        {
            /// <summary>
            /// The two sequencer texts name the assessment of states and the assessment of times.
            /// Unit.Result.SequencerState and SequencerTime build their own 'Result (...)' labels
            /// for the same pair of ideas rather than calling these methods.
            /// </summary>
            public static LocalString States()
            {
                return LocalString.Create("State assessments", "Оценка состояний");
            }

            public static LocalString Times()
            {
                return LocalString.Create("Time assessments", "Оценка времен");
            }
        }

        /// <summary>
        /// Схема.
        /// </summary>
        public static class Scheme
        {
            /// <summary>
            /// Unit.Scheme returns this pair, so the scheme label and the scheme unit label always
            /// show the same text.
            /// </summary>
            public static LocalString Default()
            {
                return LocalString.Create("Scheme", "Схема");
            }

            public static LocalString Standart()
            {
                return LocalString.Create("Standart", "Стандартная");
            }

            /// <summary>
            /// StandartExt holds the long form of Standart(). The same pattern of a short label
            /// plus an Ext method with a full sentence recurs through the file, for example
            /// DefendON and DefendONExt, or Kt and KtExt.
            /// </summary>
            public static LocalString StandartExt()
            {
                return LocalString.Create("Standard connection scheme form device to the test equipment", "Стандартная схема подключения проверяемого устройства к испытательному оборудованию");
            }
        }

        /// <summary>
        /// Протокол.
        /// </summary>
        public static class Protocol
        {
            /// <summary>
            /// This header titles a test report. It is created independently of Common.Header, so
            /// the two headers can be edited separately.
            /// </summary>
            public static LocalString Header()
            {
                return LocalString.Create("Tests report", "Протокол проверки");
            }

            /// <summary>
            /// The Russian text labels the person who carried out the test, and it is followed in a
            /// report by that person's name.
            /// </summary>
            public static LocalString TestMade()
            {
                return LocalString.Create("Test made", "Проверку произвел");
            }
        }

        /// <summary>
        /// Терминал.
        /// </summary>
        public static class Relay
        {
            /// <summary>
            /// Relay is the single source for several shared texts. Containers.Terminal returns
            /// Terminal; Node.Group returns Terminals, Defends and DefendGroups;
            /// Containers.DefendCollection returns Defends; Unit.Transformer returns Transformer;
            /// and Groups.Transformers returns Transformers. Singular Defend is not reused:
            /// Mapping.Defend builds its own pair with the same words.
            /// </summary>
            public static LocalString Terminal()
            {
                return LocalString.Create("Terminal", "Терминал");
            }

            public static LocalString Terminals()
            {
                return LocalString.Create("Terminals", "Терминалы");
            }

            public static LocalString Defend()
            {
                return LocalString.Create("Defend", "Защита");
            }

            public static LocalString Defends()
            {
                return LocalString.Create("Defends", "Защиты");
            }

            /// <summary>
            /// DefendON gives the short state word, and DefendONExt the full sentence saying that
            /// the defend is enabled.
            /// </summary>
            public static LocalString DefendON()
            {
                return LocalString.Create("ON", "Введена");
            }

            public static LocalString DefendONExt()
            {
                return LocalString.Create("Defend is enabled", "Работа защиты разрешена");
            }

            /// <summary>
            /// DefendGroups is the plural of DefendGroup. Containers.DefendGroupCollection does not
            /// call it; it uses the bare word 'Groups' instead.
            /// </summary>
            public static LocalString DefendGroup()
            {
                return LocalString.Create("Defend group", "Группа защит");
            }

            public static LocalString DefendGroups()
            {
                return LocalString.Create("Defend groups", "Группы защит");
            }

            public static LocalString Transformer()
            {
                return LocalString.Create("Transformer", "Трансформатор");
            }

            public static LocalString Transformers()
            {
                return LocalString.Create("Transformers", "Трансформаторы");
            }

            /// <summary>
            /// KtExt spells out what the short symbol Kt stands for: the transformation ratio. The
            /// Russian symbol pairs a Latin K with a Cyrillic subscript letter.
            /// </summary>
            public static LocalString Kt()
            {
                return LocalString.Create("Kt", "Kт");
            }

            public static LocalString KtExt()
            {
                return LocalString.Create("Transformation ratio", "Коэффициент трансформации");
            }
        }

        /// <summary>
        /// Выключатель.
        /// </summary>
        public static class Switch
        {
            /// <summary>
            /// On and Off give compact symbols for the switch's own on and off times, and OnExt and
            /// OffExt give the full descriptions. Groups.Switch titles the switch parameter group
            /// with a separate pair of its own.
            /// </summary>
            public static LocalString On()
            {
                return LocalString.Create("Tsw.on", "Tвыкл.вкл");
            }

            public static LocalString OnExt()
            {
                return LocalString.Create("Own time of of the switch on", "Собственное время включения выключателя");
            }

            public static LocalString Off()
            {
                return LocalString.Create("Tsw.off", "Tвыкл.откл");
            }

            public static LocalString OffExt()
            {
                return LocalString.Create("Own time of of the switch off", "Собственное время отключения выключателя");
            }
        }

        /// <summary>
        /// Контакты терминала (дискретные сигналы).
        /// </summary>
        public static class Contacts
        {
            /// <summary>
            /// Входы.
            /// </summary>
            public static class Input
            {
                /// <summary>
                /// Base is the singular word and Collection the plural. Unit.Input.Base returns
                /// Base, while Unit.InContactCollection and Containers.Inputs return Collection, so
                /// this class supplies every input contact label built from the bare word.
                /// </summary>
                public static LocalString Base()
                {
                    return LocalString.Create("Input", "Вход");
                }

                public static LocalString Collection()
                {
                    return LocalString.Create("Inputs", "Входы");
                }
            }

            /// <summary>
            /// Выходы.
            /// </summary>
            public static class Output
            {
                /// <summary>
                /// Output has the same Base and Collection split as Input. Unit.OutContact and
                /// Unit.Output.Base return Base, and Containers.Outputs returns Collection.
                /// </summary>
                public static LocalString Base()
                {
                    return LocalString.Create("Output", "Выход");
                }

                public static LocalString Collection()
                {
                    return LocalString.Create("Outputs", "Выходы");
                }
            }
        }

        /// <summary>
        /// Единицы измерений.
        /// </summary>
        public static class Measures
        {
            /// <summary>
            /// Base and BaseExt are the short and long forms of the measure unit label.
            /// </summary>
            public static LocalString Base()
            {
                return LocalString.Create("Measure", "Единица");
            }

            /// <summary>
            /// Unlike Common.Description, these texts end in a comma followed by a short unit
            /// marker in each language.
            /// </summary>
            public static LocalString Description()
            {
                return LocalString.Create("Description, m", "Описание, ед");
            }

            public static LocalString BaseExt()
            {
                return LocalString.Create("Measure unit", "Единица измерения");
            }

            /// <summary>
            /// DescriptorExt is the long form naming the unit's descriptor. It is written out in
            /// full rather than built from Common.Descriptor.
            /// </summary>
            public static LocalString DescriptorExt()
            {
                return LocalString.Create("Measure unit description", "Обозначение единицы измерения");
            }
        }

        /// <summary>
        /// Допуск.
        /// </summary>
        public static class Tolerance
        {
            /// <summary>
            /// Tolerance gives the bilingual word for tolerance and deviation, plus the two kinds,
            /// absolute and relative. FunctionLocalization.Tolerance.Absolute and Relative describe
            /// functions that return those two kinds of deviation.
            /// </summary>
            public static LocalString Base()
            {
                return LocalString.Create("Tolerance", "Допуск");
            }

            public static LocalString Deviation()
            {
                return LocalString.Create("Deviation", "Отклонение");
            }

            /// <summary>
            /// The Russian texts of Absolute and Relative are feminine adjectives, matching
            /// Unit.Tolerance's noun 'Погрешность' rather than Base's 'Допуск'.
            /// </summary>
            public static LocalString Absolute()
            {
                return LocalString.Create("Absolute", "Абсолютная");
            }

            public static LocalString Relative()
            {
                return LocalString.Create("Relative", "Относительная");
            }
        }

        /// <summary>
        /// Декартова ось.
        /// </summary>
        public static class Cartesian
        {
            /// <summary>
            /// Точка X.
            /// </summary>
            public static class X
            {
                /// <summary>
                /// Null is passed as the Russian text, so only the English 'X' is supplied. What
                /// LocalString.Create does with the missing translation is decided there, not here.
                /// The Y class mirrors X member for member.
                /// </summary>
                public static LocalString Base()
                {
                    return LocalString.Create("X", null);
                }

                /// <summary>
                /// Min and Max give compact symbols with the axis letter first, such as 'Xmin'. The
                /// GExt methods put the axis in square brackets before a word, such as '[X] Min',
                /// and Russian replaces only the word.
                /// </summary>
                public static LocalString Min()
                {
                    return LocalString.Create("Xmin", "Xмин");
                }

                public static LocalString MinGExt()
                {
                    return LocalString.Create("[X] Min", "[X] Минимум");
                }

                public static LocalString Max()
                {
                    return LocalString.Create("Xmax", "Xмакс");
                }

                public static LocalString MaxGExt()
                {
                    return LocalString.Create("[X] Max", "[X] Максимум");
                }

                /// <summary>
                /// ConstanceGExt and ValueGExt follow the same bracketed pattern, marking an axis
                /// held at a constant and an axis value.
                /// </summary>
                public static LocalString ConstanceGExt()
                {
                    return LocalString.Create("[X] Constance", "[X] Константа");
                }

                public static LocalString ValueGExt()
                {
                    return LocalString.Create("[X] Value", "[X] Значение");
                }
            }

            /// <summary>
            /// Точка Y.
            /// </summary>
            public static class Y
            {
                /// <summary>
                /// As with X.Base, null is passed for the Russian text, so the bare axis letter is
                /// the only text given.
                /// </summary>
                public static LocalString Base()
                {
                    return LocalString.Create("Y", null);
                }

                /// <summary>
                /// Y's Min, Max and GExt texts differ from X's only in the axis letter. An edit to
                /// one axis's wording usually needs the same edit in the other.
                /// </summary>
                public static LocalString Min()
                {
                    return LocalString.Create("Ymin", "Yмин");
                }

                public static LocalString MinGExt()
                {
                    return LocalString.Create("[Y] Min", "[Y] Минимум");
                }

                public static LocalString Max()
                {
                    return LocalString.Create("Ymax", "Yмакс");
                }

                public static LocalString MaxGExt()
                {
                    return LocalString.Create("[Y] Max", "[Y] Максимум");
                }

                public static LocalString ConstanceGExt()
                {
                    return LocalString.Create("[Y] Constance", "[Y] Константа");
                }

                public static LocalString ValueGExt()
                {
                    return LocalString.Create("[Y] Value", "[Y] Значение");
                }
            }
        }

        /// <summary>
        /// Характеристика.
        /// </summary>
        public static class Characteristic
        {
            /// <summary>
            /// Unit.Characteristic and Unit.CharacteristicGroup both return this pair, so both unit
            /// kinds carry the same characteristic label.
            /// </summary>
            public static LocalString Base()
            {
                return LocalString.Create("Characteristic", "Характеристика");
            }

            /// <summary>
            /// Independent and User are Russian feminine adjectives, agreeing with Base's noun
            /// 'Характеристика'.
            /// </summary>
            public static LocalString Independent()
            {
                return LocalString.Create("Independent", "Независимая");
            }

            /// <summary>
            /// The English text is the same as Mapping.User, but the Russian word differs. The two
            /// methods are created separately.
            /// </summary>
            public static LocalString User()
            {
                return LocalString.Create("User", "Пользовательская");
            }

            /// <summary>
            /// Complex writes the noun out in full instead of combining Base() with
            /// Common.DescriptionComplex.
            /// </summary>
            public static LocalString Complex()
            {
                return LocalString.Create("Complex characteristic", "Комплексная характеристика");
            }
        }

        /// <summary>
        /// Узлы.
        /// </summary>
        public static class Node
        {
            /// <summary>
            /// Группа.
            /// </summary>
            public static class Group
            {
                /// <summary>
                /// Primitives is the only group name here with its own text. The other three return
                /// Relay's methods, so node groups for defends, defend groups and terminals carry
                /// exactly Relay's texts.
                /// </summary>
                public static LocalString Primitives()
                {
                    return LocalString.Create("Primitives", "Примитивы");
                }

                public static LocalString Defends()
                {
                    return BaseLocalization.Relay.Defends();
                }

                public static LocalString DefendGroups()
                {
                    return BaseLocalization.Relay.DefendGroups();
                }

                public static LocalString Terminals()
                {
                    return BaseLocalization.Relay.Terminals();
                }
            }
        }

        /// <summary>
        /// Контейнеры узлов.
        /// </summary>
        public static class Containers
        {
            /// <summary>
            /// Containers mixes delegated labels (defends, elements, inputs, outputs, results,
            /// terminal and tests) with pairs of its own. DefendCollection returns Relay.Defends,
            /// the same method Node.Group.Defends returns.
            /// </summary>
            public static LocalString DefendCollection()
            {
                return BaseLocalization.Relay.Defends();
            }

            /// <summary>
            /// This uses the bare word 'Groups' and not Relay.DefendGroups, so the container title
            /// stays shorter than the node group title.
            /// </summary>
            public static LocalString DefendGroupCollection()
            {
                return LocalString.Create("Groups", "Группы");
            }

            public static LocalString ElementCollection()
            {
                return BaseLocalization.Common.Elements();
            }

            public static LocalString Inputs()
            {
                return BaseLocalization.Contacts.Input.Collection();
            }

            public static LocalString Outputs()
            {
                return BaseLocalization.Contacts.Output.Collection();
            }

            /// <summary>
            /// The method name is plural, but its texts are the singular phrase 'object
            /// description'.
            /// </summary>
            public static LocalString Descriptors()
            {
                return LocalString.Create("Object description", "Описание объекта");
            }

            public static LocalString Parameters()
            {
                return LocalString.Create("Parameters", "Параметры");
            }

            /// <summary>
            /// Settings and Parameters are distinct words in Russian. CommonSettings and
            /// CommonParameters write out 'common' before each as separate pairs instead of
            /// combining texts.
            /// </summary>
            public static LocalString Settings()
            {
                return LocalString.Create("Settings", "Уставки");
            }

            public static LocalString CommonSettings()
            {
                return LocalString.Create("Common settings", "Общие уставки");
            }

            public static LocalString CommonParameters()
            {
                return LocalString.Create("Common parameters", "Общие параметры");
            }

            /// <summary>
            /// Tests is declared further down the file. C# resolves calls between nested static
            /// classes regardless of declaration order, so this call works as written.
            /// </summary>
            public static LocalString ResultsCollection()
            {
                return BaseLocalization.Tests.Results();
            }

            public static LocalString Terminal()
            {
                return BaseLocalization.Relay.Terminal();
            }

            /// <summary>
            /// This returns the plural 'Tests' pair, not Tests.Base, which is the singular 'Test'.
            /// </summary>
            public static LocalString TestCollection()
            {
                return BaseLocalization.Tests.Collection();
            }
        }

        /// <summary>
        /// Юниты (блоки данных).
        /// </summary>
        public static class Unit
        {
            /// <summary>
            /// Отдельный.
            /// </summary>
            public static LocalString Separate()
            {
                // Returns Common.Header, so a separate unit is labelled simply as a header.
                return BaseLocalization.Common.Header();
            }

            /// <summary>
            /// Информация для трансформатора.
            /// </summary>
            public static LocalString Transformer()
            {
                return BaseLocalization.Relay.Transformer();
            }

            /// <summary>
            /// Перечисление.
            /// </summary>
            public static LocalString Enum()
            {
                // Action() in this class returns this method, so action units are labelled with
                // the enum texts too.
                return LocalString.Create("Enum", "Перечисление");
            }

            /// <summary>
            /// Перечисляемое.
            /// </summary>
            public static LocalString EnumCollection()
            {
                // Despite the method name EnumCollection, the texts it returns name a flag.
                return LocalString.Create("Flag", "Флаг");
            }

            /// <summary>
            /// Логическое значение.
            /// </summary>
            public static LocalString Boolean()
            {
                return LocalString.Create("Boolean value", "Логическое значение");
            }

            /// <summary>
            /// Логическое обнуляемое значение.
            /// </summary>
            public static LocalString NullableBoolean()
            {
                // NullableBoolean is a separate pair from Boolean. It is not built from Boolean(),
                // so the two wordings can be edited independently.
                return LocalString.Create("Nullable boolean value", "Логическое обнуляемое значение");
            }

            /// <summary>
            /// Характеристика группы.
            /// </summary>
            public static LocalString CharacteristicGroup()
            {
                // CharacteristicGroup and Characteristic both return Characteristic.Base, so
                // callers cannot tell these two unit kinds apart by label.
                return BaseLocalization.Characteristic.Base();
            }

            /// <summary>
            /// Характеристика.
            /// </summary>
            public static LocalString Characteristic()
            {
                return BaseLocalization.Characteristic.Base();
            }

            /// <summary>
            /// Контакты входные.
            /// </summary>
            public static LocalString InContactCollection()
            {
                // The input side uses the plural collection text, while OutContact below uses the
                // singular output text.
                return BaseLocalization.Contacts.Input.Collection();
            }

            /// <summary>
            /// Контакт исходящий.
            /// </summary>
            public static LocalString OutContact()
            {
                return BaseLocalization.Contacts.Output.Base();
            }

            /// <summary>
            /// Действие.
            /// </summary>
            public static LocalString Action()
            {
                // Calls Enum() in this class, not Tests.Action, so the result is the enum pair
                // 'Enum' / 'Перечисление'.
                return Enum();
            }

            /// <summary>
            /// Схема.
            /// </summary>
            public static LocalString Scheme()
            {
                return BaseLocalization.Scheme.Default();
            }

            /// <summary>
            /// Числовой диапазон.
            /// </summary>
            public static LocalString NumericRange()
            {
                // NumericRange and Numeric are both full phrases, not built from Common.Range or
                // Common.Value.
                return LocalString.Create("Numeric range", "Числовой диапазон");
            }

            /// <summary>
            /// Число.
            /// </summary>
            public static LocalString Numeric()
            {
                return LocalString.Create("Numeric value", "Числовое значение");
            }

            /// <summary>
            /// Строка.
            /// </summary>
            public static LocalString String()
            {
                return LocalString.Create("String value", "Строковое значение");
            }

            /// <summary>
            /// Допуск.
            /// </summary>
            public static LocalString Tolerance()
            {
                // The English text matches BaseLocalization.Tolerance.Base, but the Russian word
                // differs ('Погрешность' against 'Допуск'). This method does not call that one.
                return LocalString.Create("Tolerance", "Погрешность");
            }

            /// <summary>
            /// Date time.
            /// </summary>
            public static LocalString DateTime()
            {
                // Both texts say only 'Date'. Tests.DateTime has its own 'Test date' pair.
                return LocalString.Create("Date", "Дата");
            }

            /// <summary>
            /// Информация.
            /// </summary>
            public static LocalString Info()
            {
                return LocalString.Create("Information", "Информация");
            }

            /// <summary>
            /// Результат (группа выводимых значений измерений и проверок).
            /// </summary>
            public static class Result
            {
                /// <summary>
                /// График.
                /// </summary>
                public static LocalString Graph()
                {
                    // Every result label has the form 'Result (kind)' with the kind in
                    // parentheses. The Multi methods mirror the single ones for graph, number and
                    // string.
                    return LocalString.Create("Result (graph)", "Результат (график)");
                }

                /// <summary>
                /// Мультиграфик.
                /// </summary>
                public static LocalString MultiGraph()
                {
                    return LocalString.Create("Result (multigraph)", "Результат (мультиграфик)");
                }

                /// <summary>
                /// Число.
                /// </summary>
                public static LocalString Numeric()
                {
                    return LocalString.Create("Result (number)", "Результат (число)");
                }

                /// <summary>
                /// Мультичисло.
                /// </summary>
                public static LocalString MultiNumeric()
                {
                    return LocalString.Create("Result (multinumber)", "Результат (мультичисло)");
                }

                /// <summary>
                /// Строка.
                /// </summary>
                public static LocalString String()
                {
                    return LocalString.Create("Result (string)", "Результат (строка)");
                }

                /// <summary>
                /// Мультистрока.
                /// </summary>
                public static LocalString MultiString()
                {
                    return LocalString.Create("Result (multistring)", "Результат (мультистрока)");
                }

                /// <summary>
                /// Базовый результат генератора последовательностей.
                /// </summary>
                public static LocalString SequencerBase()
                {
                    // The three sequencer results use a short Russian abbreviation in parentheses
                    // where Tests.SequencerExt writes the sequencer generator out in full.
                    return LocalString.Create("Result (seqencer - base)", "Результат (ГП - база)");
                }

                /// <summary>
                /// Результат графика состояний.
                /// </summary>
                public static LocalString SequencerState()
                {
                    return LocalString.Create("Result (seqencer - states)", "Результат (ГП - состояния)");
                }

                /// <summary>
                /// Результат графика времен.
                /// </summary>
                public static LocalString SequencerTime()
                {
                    return LocalString.Create("Result (seqencer - times)", "Результат (ГП - времена)");
                }
            }

            /// <summary>
            /// Контакт входящий.
            /// </summary>
            public static class Input
            {
                /// <summary>
                /// Base returns Contacts.Input.Base. The other members each name an input by its
                /// kind in parentheses: I, U, boolean, characteristic, enum or numeric.
                /// </summary>
                public static LocalString Base()
                {
                    return BaseLocalization.Contacts.Input.Base();
                }

                public static LocalString I()
                {
                    return LocalString.Create("Input (I)", "Вход (I)");
                }

                public static LocalString U()
                {
                    return LocalString.Create("Input (U)", "Вход (U)");
                }

                public static LocalString Boolean()
                {
                    return LocalString.Create("Input (boolean)", "Вход (логический)");
                }

                public static LocalString Characteristic()
                {
                    return LocalString.Create("Input (characteristic)", "Вход (характеристика)");
                }

                public static LocalString Enum()
                {
                    return LocalString.Create("Input (enum)", "Вход (перечисление)");
                }

                /// <summary>
                /// The method is called Numeric, but its texts describe the input as 'digit' /
                /// 'цифровой'.
                /// </summary>
                public static LocalString Numeric()
                {
                    return LocalString.Create("Input (digit)", "Вход (цифровой)");
                }
            }

            /// <summary>
            /// Контакт исходящий.
            /// </summary>
            public static class Output
            {
                /// <summary>
                /// Output mirrors Unit.Input member for member, with 'Output' in place of 'Input'.
                /// Base returns Contacts.Output.Base.
                /// </summary>
                public static LocalString Base()
                {
                    return BaseLocalization.Contacts.Output.Base();
                }

                public static LocalString I()
                {
                    return LocalString.Create("Output (I)", "Выход (I)");
                }

                public static LocalString U()
                {
                    return LocalString.Create("Output (U)", "Выход (U)");
                }

                public static LocalString Boolean()
                {
                    return LocalString.Create("Output (boolean)", "Выход (логический)");
                }

                public static LocalString Characteristic()
                {
                    return LocalString.Create("Output (characteristic)", "Выход (характеристика)");
                }

                public static LocalString Enum()
                {
                    return LocalString.Create("Output (enum)", "Выход (перечисление)");
                }

                public static LocalString Numeric()
                {
                    return LocalString.Create("Output (digit)", "Выход (цифровой)");
                }
            }

            /// <summary>
            /// Элемент.
            /// </summary>
            public static class Element
            {
                /// <summary>
                /// Элемент.
                /// </summary>
                public static LocalString AND()
                {
                    // AND and OR give the bare operator word, which is 'И' or 'ИЛИ' in Russian.
                    // ANDExt and ORExt put the word 'Element' before it.
                    return LocalString.Create("AND", "И");
                }

                /// <summary>
                /// Элемент.
                /// </summary>
                public static LocalString ANDExt()
                {
                    return LocalString.Create("Element AND", "Элемент И");
                }

                /// <summary>
                /// Элемент.
                /// </summary>
                public static LocalString OR()
                {
                    return LocalString.Create("OR", "ИЛИ");
                }

                /// <summary>
                /// Элемент.
                /// </summary>
                public static LocalString ORExt()
                {
                    return LocalString.Create("Element OR", "Элемент ИЛИ");
                }
            }
        }

        /// <summary>
        /// РЕТОМ.
        /// </summary>
        public static class Retom
        {
            /// <summary>
            /// РЕТОМ выходы.
            /// </summary>
            public static LocalString Outputs()
            {
                // Outputs is plural and Input singular. Each has an Ext method that names the
                // parameters of the output or input contacts in a full phrase.
                return LocalString.Create("RETOM outputs", "Выходы РЕТОМ");
            }

            /// <summary>
            /// РЕТОМ выходы.
            /// </summary>
            public static LocalString OutputsExt()
            {
                return LocalString.Create("Parameters of RETOM output contacts", "Параметры выходных контактов РЕТОМ");
            }

            /// <summary>
            /// РЕТОМ вход.
            /// </summary>
            public static LocalString Input()
            {
                return LocalString.Create("RETOM input", "Вход РЕТОМ");
            }

            /// <summary>
            /// РЕТОМ вход.
            /// </summary>
            public static LocalString InputExt()
            {
                return LocalString.Create("Parameters of RETOM input contact", "Параметры входного контакта РЕТОМ");
            }
        }

        /// <summary>
        /// Карта привязки.
        /// </summary>
        public static class Mapping
        {
            /// <summary>
            /// Mapping's texts name the levels of a binding map: company, station, cell, defend and
            /// user.
            /// </summary>
            public static LocalString Company()
            {
                return LocalString.Create("Company", "Предприятие");
            }

            public static LocalString Station()
            {
                return LocalString.Create("Station", "Подстанция");
            }

            public static LocalString Cell()
            {
                return LocalString.Create("Cell", "Ячейка");
            }

            /// <summary>
            /// Builds its own pair with the same words as Relay.Defend rather than calling it, so
            /// editing one does not change the other.
            /// </summary>
            public static LocalString Defend()
            {
                return LocalString.Create("Defend", "Защита");
            }

            /// <summary>
            /// The Russian text names the person doing the check. It differs from
            /// Characteristic.User, which uses another Russian word for the same English 'User'.
            /// </summary>
            public static LocalString User()
            {
                return LocalString.Create("User", "Проверяющий");
            }
        }

        /// <summary>
        /// Groups titles groupings of settings. Description and Transformers return the Common and
        /// Relay texts; the other four members have pairs of their own.
        /// </summary>
        public static class Groups
        {
            public static LocalString TestsSettings()
            {
                return LocalString.Create("Test settings", "Настройки проверок");
            }

            public static LocalString Description()
            {
                return BaseLocalization.Common.Description();
            }

            public static LocalString Transformers()
            {
                return BaseLocalization.Relay.Transformers();
            }

            public static LocalString WorkingRanges()
            {
                return LocalString.Create("Working ranges", "Рабочие диапазоны");
            }

            public static LocalString Configuration()
            {
                return LocalString.Create("Configuration", "Конфигурация");
            }

            /// <summary>
            /// This is only the title for the switch parameter group. The individual switch time
            /// labels are in the Switch class above.
            /// </summary>
            public static LocalString Switch()
            {
                return LocalString.Create("Parameters of switch", "Параметры выключателя");
            }
        }

        /// <summary>
        /// Tests supplies the texts for tests, their outcomes, dates and actions.
        /// Containers.ResultsCollection returns Results from this class, and
        /// Containers.TestCollection returns Collection.
        /// </summary>
        public static class Tests
        {
            /// <summary>
            /// Проверка.
            /// </summary>
            public static LocalString Base()
            {
                return LocalString.Create("Test", "Проверка");
            }

            /// <summary>
            /// Комплексные.
            /// </summary>
            public static LocalString Complex()
            {
                return LocalString.Create("Complex tests", "Комплексные проверки");
            }

            /// <summary>
            /// Универсальные.
            /// </summary>
            public static LocalString Universal()
            {
                return LocalString.Create("Universal test", "Универсальная проверка");
            }

            /// <summary>
            /// Универсальные.
            /// </summary>
            public static LocalString SequencerExt()
            {
                // SequencerExt is the long form describing a universal test built on the sequencer
                // generator. Universal is its short counterpart.
                return LocalString.Create("Universal test based on sequencer generator", "Универсальная проверка на основе генератора последовательностей");
            }

            /// <summary>
            /// Проверки.
            /// </summary>
            public static LocalString Collection()
            {
                return LocalString.Create("Tests", "Проверки");
            }

            /// <summary>
            /// Результаты.
            /// </summary>
            public static LocalString Results()
            {
                return LocalString.Create("Results", "Результаты");
            }

            /// <summary>
            /// Менеджер проверок.
            /// </summary>
            public static LocalString Manager()
            {
                return LocalString.Create("Test manager", "Менеджер проверок");
            }

            /// <summary>
            /// Количество проверок.
            /// </summary>
            public static LocalString RunCount()
            {
                // RunCount is the short label, and RunCountExt explains that the count is the
                // number of starts made for each test.
                return LocalString.Create("Test count", "Количество проверок");
            }

            /// <summary>
            /// Количество проверок.
            /// </summary>
            public static LocalString RunCountExt()
            {
                return LocalString.Create("The number of starts made for each test", "Количество производимых пусков для каждого из тестов");
            }

            /// <summary>
            /// Проверка успешно.
            /// </summary>
            public static LocalString Valid()
            {
                // Valid, Invalid and Empty name the three outcome states. ValidSym, ErrorSym and
                // EmptySym give matching compact headers marked with +, - and ?.
                return LocalString.Create("Successfully", "Успешо");
            }

            /// <summary>
            /// Проверка в ошибку.
            /// </summary>
            public static LocalString Invalid()
            {
                return LocalString.Create("Errors", "Ошибки");
            }

            /// <summary>
            /// Проверка отсутствует.
            /// </summary>
            public static LocalString Empty()
            {
                return LocalString.Create("Not tested", "Не проведено");
            }

            /// <summary>
            /// Уставка.
            /// </summary>
            public static LocalString Setting()
            {
                // Setting, Measurment and Result are separate pairs, not the Containers.Settings
                // or Unit.Result texts.
                return LocalString.Create("Setting", "Уставка");
            }

            /// <summary>
            /// Измерение.
            /// </summary>
            public static LocalString Measurment()
            {
                return LocalString.Create("Measure", "Измерение");
            }

            /// <summary>
            /// Результат.
            /// </summary>
            public static LocalString Result()
            {
                return LocalString.Create("Result", "Результат");
            }

            /// <summary>
            /// Дата/время проверки.
            /// </summary>
            public static LocalString DateTime()
            {
                return LocalString.Create("Test date", "Дата проверки");
            }

            /// <summary>
            /// Дата проверки.
            /// </summary>
            public static LocalString DateHM()
            {
                // The hh:mm and dd.mm.yyyy parts are only visible format hints. Nothing in this
                // file formats a date.
                return LocalString.Create("Test date (hh:mm)", "Дата проверки (чч:мм)");
            }

            /// <summary>
            /// Дата проверки.
            /// </summary>
            public static LocalString DateDMY()
            {
                return LocalString.Create("Test date (dd.mm.yyyy)", "Дата проверки (дд.мм.гггг)");
            }

            /// <summary>
            /// Проверки 'Проверка успешно'.
            /// </summary>
            public static LocalString ValidSym()
            {
                // The + mark matches Valid, the - mark matches Invalid, and the ? mark matches
                // Empty.
                return LocalString.Create("Tests(+)", "Проверки(+)");
            }

            /// <summary>
            /// Проверки 'Проверка в ошибку'.
            /// </summary>
            public static LocalString ErrorSym()
            {
                return LocalString.Create("Tests(-)", "Проверки(-)");
            }

            /// <summary>
            /// Проверки 'Проверка отсутствует'.
            /// </summary>
            public static LocalString EmptySym()
            {
                return LocalString.Create("Tests(?)", "Проверки(?)");
            }

            /// <summary>
            /// Действие.
            /// </summary>
            public static class Action
            {
                /// <summary>
                /// Действие до начала проверки.
                /// </summary>
                public static LocalString Before()
                {
                    // Before and After are short labels with the position in parentheses.
                    // BeforeExt and AfterExt hold the full sentences about an action at the start
                    // or end of a test.
                    return LocalString.Create("Action (begin)", "Действие (нач)");
                }

                /// <summary>
                /// Действие до начала проверки.
                /// </summary>
                public static LocalString BeforeExt()
                {
                    return LocalString.Create("The action at the begin of test", "Действие до начала проверки");
                }

                /// <summary>
                /// Действие по окончании проверки.
                /// </summary>
                public static LocalString After()
                {
                    return LocalString.Create("Action (after)", "Действие (кон)");
                }

                /// <summary>
                /// Действие по окончании проверки.
                /// </summary>
                public static LocalString AfterExt()
                {
                    return LocalString.Create("The action at the end of test", "Действие по окончании проверки");
                }
            }
        }

        /// <summary>
        /// F, I, U, P, Z and T share one pattern: Rating passes the quantity symbol with a trailing
        /// star and null for the Russian text, and RatingExt passes the bilingual description of
        /// that quantity's measurement range as min/max/step.
        /// </summary>
        public static class F
        {
            /// <summary>
            /// F*.
            /// </summary>
            public static LocalString Rating()
            {
                // Null goes in the Russian slot, so 'F*' is the only text supplied for this label.
                return LocalString.Create("F*", null);
            }

            /// <summary>
            /// Диапазон измерений частоты (мин/макс/шаг).
            /// </summary>
            public static LocalString RatingExt()
            {
                return LocalString.Create("The measurement range of frequency (min/max/step)", "Диапазон измерений частоты (мин/макс/шаг)");
            }
        }

        public static class I
        {
            /// <summary>
            /// Трансформатор I.
            /// </summary>
            public static LocalString Transformer()
            {
                return LocalString.Create("Transformer I", "Трансформатор I");
            }

            /// <summary>
            /// Трансформатор I.
            /// </summary>
            public static LocalString TransformerExt()
            {
                return LocalString.Create("Parameters of the current transformer", "Параметры трансформатора тока");
            }

            /// <summary>
            /// I*.
            /// </summary>
            public static LocalString Rating()
            {
                // As in F, only the starred symbol is passed, with null for the Russian text.
                return LocalString.Create("I*", null);
            }

            /// <summary>
            /// Диапазон измерений тока (мин/макс/шаг).
            /// </summary>
            public static LocalString RatingExt()
            {
                return LocalString.Create("The measurement range of current (min/max/step)", "Диапазон измерений тока (мин/макс/шаг)");
            }
        }

        public static class U
        {
            /// <summary>
            /// Трансформатор U.
            /// </summary>
            public static LocalString Transformer()
            {
                return LocalString.Create("Transformer U", "Трансформатор U");
            }

            /// <summary>
            /// Трансформатор U.
            /// </summary>
            public static LocalString TransformerExt()
            {
                return LocalString.Create("Parameters of the voltage transformer", "Параметры трансформатора напряжения");
            }

            /// <summary>
            /// U*.
            /// </summary>
            public static LocalString Rating()
            {
                return LocalString.Create("U*", null);
            }

            /// <summary>
            /// Диапазон измерений напряжения (мин/макс/шаг).
            /// </summary>
            public static LocalString RatingExt()
            {
                return LocalString.Create("The measurement range of voltage (min/max/step)", "Диапазон измерений напряжения (мин/макс/шаг)");
            }
        }

        /// <summary>
        /// P and Z add reduced transformer pairs instead, marked with the same starred symbol that
        /// their Rating texts use.
        /// </summary>
        public static class P
        {
            /// <summary>
            /// Трансформатор P*.
            /// </summary>
            public static LocalString TransformerReduced()
            {
                return LocalString.Create("Transformer P*", "Трансформатор P*");
            }

            /// <summary>
            /// Трансформатор P*.
            /// </summary>
            public static LocalString TransformerReducedExt()
            {
                return LocalString.Create("Parameters of reduced power transformer", "Параметры приведенного трансформатора мощности");
            }

            /// <summary>
            /// P*.
            /// </summary>
            public static LocalString Rating()
            {
                return LocalString.Create("P*", null);
            }

            /// <summary>
            /// Диапазон измерений мощности (мин/макс/шаг).
            /// </summary>
            public static LocalString RatingExt()
            {
                return LocalString.Create("The measurement range of power (min/max/step)", "Диапазон измерений мощности (мин/макс/шаг)");
            }
        }

        /// <summary>
        /// Z's members follow P's exactly, with resistance in place of power.
        /// </summary>
        public static class Z
        {
            /// <summary>
            /// Трансформатор Z*.
            /// </summary>
            public static LocalString TransformerReduced()
            {
                return LocalString.Create("Transformer Z*", "Трансформатор Z*");
            }

            /// <summary>
            /// Трансформатор Z*.
            /// </summary>
            public static LocalString TransformerReducedExt()
            {
                return LocalString.Create("Parameters of reduced resistance transformer", "Параметры приведенного трансформатора сопротивления");
            }

            /// <summary>
            /// Z*.
            /// </summary>
            public static LocalString Rating()
            {
                return LocalString.Create("Z*", null);
            }

            /// <summary>
            /// Диапазон измерений сопротивления (мин/макс/шаг).
            /// </summary>
            public static LocalString RatingExt()
            {
                return LocalString.Create("The measurement range of resistance (min/max/step)", "Диапазон измерений сопротивления (мин/макс/шаг)");
            }
        }

        /// <summary>
        /// T has no transformer members, only the starred time symbol and the description of its
        /// measurement range.
        /// </summary>
        public static class T
        {
            /// <summary>
            /// T*.
            /// </summary>
            public static LocalString Rating()
            {
                return LocalString.Create("T*", null);
            }

            /// <summary>
            /// Диапазон измерений времени (мин/макс/шаг).
            /// </summary>
            public static LocalString RatingExt()
            {
                return LocalString.Create("The measurement range of time (min/max/step)", "Диапазон измерений времени (мин/макс/шаг)");
            }
        }
    }
}

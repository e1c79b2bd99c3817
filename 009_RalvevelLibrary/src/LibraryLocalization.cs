/*
 * Supplies display labels for test settings and results, covering currents, voltages, frequencies,
 * times, resistances, angles and power, grouped into nested static classes by topic or quantity.
 * Each label is a read-only static property. Most getters pass English text to the LocalString
 * constructor and then use a collection initializer to attach Russian text under the culture name
 * "ru-RU". Some getters call the two-argument LocalString.Create factory instead, and some pass
 * only the constructor text. The getters keep no state of their own, so they can be read in any
 * order, and callers reach a label by its full path, such as LibraryLocalization.I.Operate.
 */
namespace Ralvevel.Library
{
    /// <summary>
    /// Static container only: it has no instance members and no fields, and every label lives in a
    /// nested static class, so the class path picks the topic and the property name picks the
    /// label. Because the nested classes are static, they cannot be instantiated and cannot be
    /// passed as values. Code that wants to select a label at run time has to read the property and
    /// pass on the LocalString it returns.
    /// </summary>
    public static class LibraryLocalization
    {
		//---------- Input Connector ----------
		public static class InputConnector
		{
			/// <summary>
			/// The braces after the constructor call form a C# collection initializer. The compiler
			/// turns it into a call to LocalString's two-argument Add with "ru-RU" and the Russian
			/// text, and it accepts that only because LocalString implements IEnumerable and has
			/// such an Add. Since the getter uses new, every read builds a separate instance. Code
			/// that adds to one returned LocalString does not change what the next read of Block
			/// returns.
			/// </summary>
			public static LocalString Block { get { return new LocalString("Block")	{ { "ru-RU", "Блок." } }; } }
		}

		//---------- Contact ----------
		public static class Contact
		{
			/// <summary>
			/// Contact labels. Base gives the general heading, and the two Block entries give a
			/// short name and a longer one that adds "from input". The Russian texts match the
			/// English in meaning, and each property builds its own LocalString, so editing one
			/// label's text cannot affect the other two.
			/// </summary>
			public static LocalString Base { get { return new LocalString("Contact")		{ { "ru-RU", "Контакт" } }; } }
			public static LocalString Block { get { return new LocalString("Block")		{ { "ru-RU", "Блокировка" } }; } }
			/// <summary>
			/// Longer wording of Contact.Block. The "ru-RU" key is a plain string literal, so the
			/// compiler does not check it. Every entry in this file spells the key the same way,
			/// and a misspelled key here would become a separate entry instead of causing a build
			/// error.
			/// </summary>
			public static LocalString BlockExt { get { return new LocalString("Block from input")		{ { "ru-RU", "Блокировка по входу" } }; } }
		}

		//---------- Group ----------
		public static class Group
		{
			/// <summary>
			/// Section headings, such as mode, configuration, times, contacts and tolerances, for
			/// grouping settings in a form or report. Inside LibraryLocalization, the simple name
			/// Group refers to this nested class. Common.Group further down is a property with the
			/// same name, and it is reached only through its own class path.
			/// </summary>
			public static LocalString Mode { get { return new LocalString("Mode")		{ { "ru-RU", "Режим" } }; } }
			public static LocalString Config { get { return new LocalString("Configuration") { { "ru-RU", "Конфигурация" } }; } }
			public static LocalString AnalogValues { get { return new LocalString("Analog values") { { "ru-RU", "Аналоговые величины" } }; } }
			public static LocalString Times { get { return new LocalString("Times") { { "ru-RU", "Выдержки времени" } }; } }
			public static LocalString OutContacts { get { return new LocalString("Output contacts") { { "ru-RU", "Выходные контакты" } }; } }
			public static LocalString InContact { get { return new LocalString("Input contact") { { "ru-RU", "Входной контакт" } }; } }
			/// <summary>
			/// The property name and its English text share the spelling "Measurment". Renaming
			/// either one has no effect on the other, because the property name only matters to
			/// callers, while the literal is what gets displayed.
			/// </summary>
			public static LocalString Measurment { get { return new LocalString("Measurment") { { "ru-RU", "Оценка" } }; } }
			public static LocalString Tolerances { get { return new LocalString("Tolerances") { { "ru-RU", "Погрешности" } }; } }
			public static LocalString WorkingRanges { get { return new LocalString("Working ranges") { { "ru-RU", "Рабочие диапазоны" } }; } }
			public static LocalString PrimaryValues { get { return new LocalString("Primary values") { { "ru-RU", "Первичные величины" } }; } }
			/// <summary>
			/// A heading-level label whose English text reads "Coefficient of earth". It is
			/// separate from the nested class Z.EarthCoefficient, which holds the individual
			/// earth-coefficient modes and parameters. The two share a name, but neither one refers
			/// to the other.
			/// </summary>
			public static LocalString EarthCoefficient { get { return new LocalString("Coefficient of earth") { { "ru-RU", "Коэффициент заземления" } }; } }
		}

		//---------- Test ----------
		public static class Test
		{
			/// <summary>
			/// Labels for how a test sequence runs, either with or without a pause step. Pause here
			/// is a different property from the F.Pause, I.Pause, U.Pause and T.Pause labels
			/// further down, which name the quantity values used during that pause.
			/// </summary>
			public static LocalString Algorithm { get { return new LocalString("Algorithm")		{ { "ru-RU", "Алгоритм" } }; } }
			public static LocalString NoPause { get { return new LocalString("Without pause")		{ { "ru-RU", "Без паузы" } }; } }
			public static LocalString Pause { get { return new LocalString("With pause")		{ { "ru-RU", "С паузой" } }; } }
		}

		//---------- Scheme -----
		public static class Scheme
		{
			/// <summary>
			/// Connection-scheme names. The property names do not always match the English text:
			/// U_DC_Uab shows "Scheme RP", and ACUab180 shows "Scheme ~Uab". A caller that picks a
			/// scheme label by property name should check the literal to see what will be
			/// displayed.
			/// </summary>
			public static LocalString Standart { get { return new LocalString("Standart")	{ { "ru-RU", "Стандартная" } }; } }
			public static LocalString U_DC_Uab { get { return new LocalString("Scheme RP") { { "ru-RU", "Схема РП" } }; } }
			public static LocalString ACUab180 { get { return new LocalString("Scheme ~Uab") { { "ru-RU", "Схема ~Uab" } }; } }
			public static LocalString P_power { get { return new LocalString("Scheme RP with power") { { "ru-RU", "Схема РМ с питанием" } }; } }
			/// <summary>
			/// Like I_Inphase below, this label names a way of connecting the test outputs. Its
			/// Russian text uses the same phrase structure as the English, with the adjective
			/// followed by the words for connection scheme.
			/// </summary>
			public static LocalString I_Phase { get { return new LocalString("Single-phase connection scheme") { { "ru-RU", "Однофазная схема подключения" } }; } }
			public static LocalString I_Inphase { get { return new LocalString("In-phase connection scheme") { { "ru-RU", "Синфазная схема подключения" } }; } }
		}

		//---------- Common ----------
		public static class Common
		{
			/// <summary>
			/// General-purpose words. Short forms such as Min and Max are paired with longer forms
			/// whose names end in Ext. The short form suits column headers, and the Ext form gives
			/// the fuller wording. Each member of a pair is a separate property, so changing one
			/// text leaves its partner unchanged.
			/// </summary>
			public static LocalString Min { get { return new LocalString("min")				{ { "ru-RU", "мин" } }; } }
			public static LocalString MinExt { get { return new LocalString("Minimum")			{ { "ru-RU", "Минимальная" } }; } }
            public static LocalString Max { get { return new LocalString("max")				{ { "ru-RU", "макс" } }; } }
			public static LocalString MaxExt { get { return new LocalString("Maximum")			{ { "ru-RU", "Максимальная" } }; } }
            public static LocalString Logic { get { return new LocalString("Operating principle")		{ { "ru-RU", "Принцип действия" } }; } }
			/// <summary>
			/// LogicExt carries exactly the same English and Russian texts as Logic. Either
			/// property therefore displays identical wording, although each read still builds its
			/// own object.
			/// </summary>
			public static LocalString LogicExt { get { return new LocalString("Operating principle")		{ { "ru-RU", "Принцип действия" } }; } }            
			public static LocalString Type { get { return new LocalString("Controlled value")		{ { "ru-RU", "Контролируемая величина" } }; } }
			public static LocalString TypeExt { get { return new LocalString("Controlled analog value")		{ { "ru-RU", "Контролируемая аналоговая величина" } }; } }			
			/// <summary>
			/// Points is short text for a count of points, and PointsExt spells out that the points
			/// are checked on a characteristic. Only the label text lives here; the count itself is
			/// held elsewhere.
			/// </summary>
			public static LocalString Points { get { return new LocalString("Number of points")		{ { "ru-RU", "Количество точек" } }; } }
			public static LocalString PointsExt { get { return new LocalString("The number of checked points on the characteristic")		{ { "ru-RU", "Количество проверяемых точек на характеристике" } }; } }
			/// <summary>
			/// Common.Group is a property, while LibraryLocalization.Group is a nested class of
			/// headings. Callers must use the full path to get the one they want, because the two
			/// names alone do not tell them apart.
			/// </summary>
			public static LocalString Group { get { return new LocalString("Group")		{ { "ru-RU", "Группа" } }; } }
			public static LocalString Defend { get { return new LocalString("Defend")		{ { "ru-RU", "Защита" } }; } }
			public static LocalString Defends { get { return new LocalString("Defends")		{ { "ru-RU", "Защиты" } }; } }
			public static LocalString ChangingOption { get { return new LocalString("Changing Option")		{ { "ru-RU", "Изменяемая величина" } }; } }
			/// <summary>
			/// The English text is "RC", while the Russian text is the Cyrillic pair of letters
			/// shown. The two literals are independent, so each language's abbreviation can be
			/// edited without touching the other.
			/// </summary>
			public static LocalString RC { get { return new LocalString("RC")		{ { "ru-RU", "РП" } }; } }
            /// <summary>
            /// Imperative wording meant for a prompt or button, unlike the noun labels around it.
            /// Its Russian text is likewise phrased as an instruction.
            /// </summary>
            public static LocalString PowerOn { get { return new LocalString("Switch on power")		{ { "ru-RU", "Включить питание" } }; } }
        }

		//---------- AnalogLogic ----------
		public static class AnalogLogic
		{
			/// <summary>
			/// Names for the kind of analog value a check works with: phase, in-phase, three-phase
			/// or line. The Russian text for Inphase adds an abbreviation in parentheses to the
			/// word used for Phase, so the two labels read alike in Russian but differ in English.
			/// </summary>
			public static LocalString Phase { get { return new LocalString("Phase")				{ { "ru-RU", "Фазная" } }; } }
			public static LocalString Inphase { get { return new LocalString("In-phase")			{ { "ru-RU", "Фазная (синф)" } }; } }
			public static LocalString Phase3 { get { return new LocalString("Threephase")			{ { "ru-RU", "Трехфазная" } }; } }
            public static LocalString Line { get { return new LocalString("Line")			{ { "ru-RU", "Линейная" } }; } }
        }

		//---------- FaultLogic ----------
		public static class Fault
		{
			/// <summary>
			/// Fault-type labels. Type and TypeExt give the column caption, and the entries after
			/// them name fault loops and sequence or sum quantities. Most of those entries pass
			/// only the constructor text, so no Russian text is added to them.
			/// </summary>
			public static LocalString Type { get { return new LocalString("SC")						{ { "ru-RU", "КЗ" } }; } }
			public static LocalString TypeExt { get { return new LocalString("SC type")			    { { "ru-RU", "Вид КЗ" } }; } }

			/// <summary>
			/// A single-argument constructor with no initializer, so Add is never called and the
			/// object carries only "ABC". Many symbol-like entries in this class and the ones below
			/// follow the same form.
			/// </summary>
			public static LocalString ABC { get { return new LocalString("ABC"); } }
			public static LocalString ABC_Line { get { return new LocalString("ABC line")				    { { "ru-RU", "ABC лин." } }; } }
			public static LocalString ABC_Phase { get { return new LocalString("ABC phase")				    { { "ru-RU", "ABC фазн." } }; } }
			/// <summary>
			/// Unlike ABC, this entry adds a "ru-RU" text that equals the English one. The Russian
			/// entry is therefore present but displays the same characters.
			/// </summary>
			public static LocalString ABC_P { get { return new LocalString("UIabc")				    { { "ru-RU", "UIabc" } }; } }
			/// <summary>
			/// The text contains a formula, Z=U/I, that is shown to the user as written. Nothing
			/// here evaluates it; any calculation of Z happens in code outside this class.
			/// </summary>
			public static LocalString ABC_Z { get { return new LocalString("ABC Z=U/I"); } }
			public static LocalString ABN { get { return new LocalString("ABN"); } }
			public static LocalString BCN { get { return new LocalString("BCN"); } }
			public static LocalString CAN { get { return new LocalString("CAN"); } }
			public static LocalString AN { get { return new LocalString("AN"); } }
			public static LocalString BN { get { return new LocalString("BN"); } }
			public static LocalString CN { get { return new LocalString("CN"); } }
			public static LocalString CN_DC { get { return new LocalString("=CN"); } }
			public static LocalString AB { get { return new LocalString("AB"); } }
			public static LocalString AB_Z { get { return new LocalString("AB Z=U/(2*I)"); } }
			public static LocalString BC { get { return new LocalString("BC"); } }
			public static LocalString BC_Z { get { return new LocalString("BC Z=U/(2*I)"); } }
			/// <summary>
			/// DC_Uab and ACUab180 show "=Uab" and "~Uab". The leading = or ~ is part of the text,
			/// and the matching Scheme entries above use the same marks in their names.
			/// </summary>
			public static LocalString DC_Uab { get { return new LocalString("=Uab"); } }
			public static LocalString ACUab180 { get { return new LocalString("~Uab"); } }
			public static LocalString CA { get { return new LocalString("CA"); } }
			public static LocalString CA_Z { get { return new LocalString("CA Z=U/(2*I)"); } }

			/// <summary>
			/// Calls the static LocalString.Create with two strings, the English "Iinp" and a
			/// Cyrillic form as the second argument, instead of using a collection initializer. The
			/// object returned is whatever Create produces.
			/// </summary>
			public static LocalString I216A { get { return LocalString.Create("Iinp", "Iсинф"); } }
			public static LocalString I1 { get { return new LocalString("I1"); } }
			public static LocalString I2 { get { return new LocalString("I2"); } }
			public static LocalString I0 { get { return new LocalString("I0"); } }
			public static LocalString I30 { get { return new LocalString("3I0"); } }
			/// <summary>
			/// The literal contains the Greek letter Σ. The C# source must keep an encoding that
			/// preserves this non-ASCII character, or the label will display incorrectly.
			/// </summary>
			public static LocalString I0Sum { get { return new LocalString("I0Σ"); } }
			public static LocalString U1 { get { return new LocalString("U1"); } }
			/// <summary>
			/// U1lin adds a Russian text, while its neighbours U1, U0 and U0Sum pass only the
			/// constructor text. Under "ru-RU", then, this entry alone has a second text attached.
			/// </summary>
			public static LocalString U1lin { get { return new LocalString("U1 line") { { "ru-RU", "U1 лин." } }; } }
			public static LocalString U2 { get { return new LocalString("U2") { { "ru-RU", "U2" } }; } }
			public static LocalString U0 { get { return new LocalString("U0"); } }
			public static LocalString U0Sum { get { return new LocalString("3U0"); } }

			/// <summary>
			/// Phase and Line read "Phase value" and "Line value" in this class. They are separate
			/// from AnalogLogic.Phase and AnalogLogic.Line, which have their own, shorter texts.
			/// </summary>
			public static LocalString Phase { get { return new LocalString("Phase value")				    { { "ru-RU", "Фазное значение" } }; } }
			public static LocalString Phase3 { get { return new LocalString("Threephase")			    { { "ru-RU", "Трехфазная" } }; } }
			public static LocalString Line { get { return new LocalString("Line value")				    { { "ru-RU", "Линейное значение" } }; } }

			/// <summary>
			/// Three labels that combine a voltage and a current name, plus two DC-supply labels
			/// below. The English and Russian texts are identical character for character, so the
			/// "ru-RU" entry repeats the English text.
			/// </summary>
			public static LocalString PowerUabOutUcIa_P { get { return new LocalString("UcIa")				    { { "ru-RU", "UcIa" } }; } }
			public static LocalString PowerUabOutUcIb_P { get { return new LocalString("UcIb")				    { { "ru-RU", "UcIb" } }; } }
			public static LocalString PowerUabOutUcIc_P { get { return new LocalString("UcIc")				    { { "ru-RU", "UcIc" } }; } }
			public static LocalString PowerDC_Uab { get { return new LocalString("=Uab")				    { { "ru-RU", "=Uab" } }; } }
			public static LocalString PowerDC_Uab_varUc { get { return new LocalString("=Uab, ~Uc")				    { { "ru-RU", "=Uab, ~Uc" } }; } }
        }

		//---------- Direction ----------
		public static class Direction
		{
			/// <summary>
			/// Direction choices: none, forward and back. The Russian texts for Forward and Back
			/// are phrases rather than single words, which matters if a layout sizes its columns to
			/// the English text.
			/// </summary>
			public static LocalString None { get { return new LocalString("none")			{ { "ru-RU", "Нет" } }; } }
			public static LocalString Forward { get { return new LocalString("forward")			{ { "ru-RU", "В зону" } }; } }
			public static LocalString Back { get { return new LocalString("back")				{ { "ru-RU", "За спину" } }; } }
			/// <summary>
			/// Base is the heading for the direction choices listed above it. BasePExt gives the
			/// longer power-direction wording.
			/// </summary>
			public static LocalString Base { get { return new LocalString("Direction")			{ { "ru-RU", "Направление" } }; } }
			public static LocalString BasePExt { get { return new LocalString("The logic of power direction")			{ { "ru-RU", "Логика направления мощности" } }; } }
		}

		//---------- Characteristic ----------
		public static class Characteristic
		{
			/// <summary>
			/// Captions for tripping-characteristic settings: the characteristic itself, its
			/// formula and its type. The labels for the graphs themselves sit with their quantity,
			/// in I.Characteristic and Z.Characteristic.
			/// </summary>
			public static LocalString Base { get { return new LocalString("Characteristic")		{ { "ru-RU", "Характеристика" } }; } }
			public static LocalString Formula { get { return new LocalString("Formula")			{ { "ru-RU", "Формула" } }; } }
			public static LocalString OperateEx { get { return new LocalString("Type of tripping characteristics")			{ { "ru-RU", "Тип характеристики срабатывания" } }; } }
		}

		//---------- F ----------
		public static class F
		{
			/// <summary>
			/// Frequency labels. Base uses LocalString.Create with "Freq" and a Cyrillic word, and
			/// the remaining entries use the constructor with an initializer. Most short symbols
			/// are followed by a matching Ext property with a fuller sentence.
			/// </summary>
			public static LocalString Base { get { return LocalString.Create("Freq", "Частота"); } }
			public static LocalString BaseExt { get { return new LocalString("Frequency")			{ { "ru-RU", "Частота" } }; } }
			public static LocalString Check { get { return new LocalString("F​check")				{ { "ru-RU", "F​проверки" } }; } }
			public static LocalString CheckExt { get { return new LocalString("Check frequency")		{ { "ru-RU", "Частота проверки" } }; } }
			/// <summary>
			/// CheckStart, CheckFinish and CheckStep label a start, an end and a step. The Russian
			/// texts follow the English pattern, with a base symbol, a dot and an abbreviation for
			/// start, finish or step, so users who switch languages see parallel forms.
			/// </summary>
			public static LocalString CheckStart { get { return new LocalString("Fcheck.s")			{ { "ru-RU", "Fпроверки.нач" } }; } }
			public static LocalString CheckStartExt { get { return new LocalString("Test frequency start")			{ { "ru-RU", "Начальная частота проверки" } }; } }
			public static LocalString CheckFinish { get { return new LocalString("Fcheck.f")		{ { "ru-RU", "Fпроверки.кон" } }; } }
			public static LocalString CheckFinishExt { get { return new LocalString("Test frequency finish")			{ { "ru-RU", "Конечная частота проверки" } }; } }
			public static LocalString CheckStep { get { return new LocalString("Fcheck.step")		{ { "ru-RU", "Fпроверки.шаг" } }; } }
			public static LocalString CheckStepExt { get { return new LocalString("Test frequency step")			{ { "ru-RU", "Шаг частоты проверки" } }; } }
			/// <summary>
			/// NL and SC pairs label the values for the no-load state and the short-circuit state.
			/// SCstart, SCfinish and SCstep below add range settings for the short-circuit value,
			/// following the same naming as the Check range.
			/// </summary>
			public static LocalString NL { get { return new LocalString("F​nl")					{ { "ru-RU", "F​xx" } }; } }
			public static LocalString NLExt { get { return new LocalString("Frequency NL")		{ { "ru-RU", "Частота ХХ" } }; } }
			public static LocalString SC { get { return new LocalString("F​sc")					{ { "ru-RU", "F​кз" } }; } }
			public static LocalString SCExt { get { return new LocalString("Frequency SC")			{ { "ru-RU", "Частота КЗ" } }; } }
			public static LocalString SCstart { get { return new LocalString("Fsc.s")			{ { "ru-RU", "Fкз.нач" } }; } }
			public static LocalString SCstartExt { get { return new LocalString("Frequency SC start")			{ { "ru-RU", "Начальная частота КЗ" } }; } }
			public static LocalString SCfinish { get { return new LocalString("Fsc.f")			{ { "ru-RU", "Fкз.кон" } }; } }
			public static LocalString SCfinishExt { get { return new LocalString("Frequency SC finish")			{ { "ru-RU", "Конечная частота КЗ" } }; } }
			public static LocalString SCstep { get { return new LocalString("Fsc.step")			{ { "ru-RU", "Fкз.шаг" } }; } }
			public static LocalString SCstepExt { get { return new LocalString("Frequency SC step")			{ { "ru-RU", "Шаг частоты КЗ" } }; } }
			/// <summary>
			/// Pause labels the frequency value held during a pause step, which ties it to the
			/// "With pause" option in Test.
			/// </summary>
			public static LocalString Pause { get { return new LocalString("F​pause")				    { { "ru-RU", "F​паузы" } }; } }
			public static LocalString PauseExt { get { return new LocalString("Frequency pause")		{ { "ru-RU", "Частота паузы" } }; } }
			/// <summary>
			/// Operate and Reset label the operate value and the reset value. ResetFull below gives
			/// a longer, unabbreviated symbol for the same quantity, and ResetExt gives the
			/// descriptive phrase.
			/// </summary>
			public static LocalString Operate { get { return new LocalString("Fop")				    { { "ru-RU", "Fср" } }; } }
			public static LocalString OperateExt { get { return new LocalString("Operate frequency")		{ { "ru-RU", "Частота срабатывания" } }; } }
			public static LocalString Reset { get { return new LocalString("Fr")					{ { "ru-RU", "Fв" } }; } }
			public static LocalString ResetExt { get { return new LocalString("Reset frequency")		{ { "ru-RU", "Частота возврата" } }; } }
			public static LocalString ResetFull { get { return new LocalString("Freset")				{ { "ru-RU", "Fвозврата" } }; } }
			/// <summary>
			/// The ResetStart, ResetFinish and ResetStep labels describe the range used to search
			/// for the reset value, as their Ext texts state.
			/// </summary>
			public static LocalString ResetStart { get { return new LocalString("Fr.s")			    { { "ru-RU", "Fв.нач" } }; } }
			public static LocalString ResetStartExt { get { return new LocalString("The initial frequency search return")			    { { "ru-RU", "Начальная частота поиска возврата" } }; } }
			public static LocalString ResetFinish { get { return new LocalString("Fr.f")			    { { "ru-RU", "Fв.кон" } }; } }
			public static LocalString ResetFinishExt { get { return new LocalString("The final frequency search return")			    { { "ru-RU", "Конечная частота поиска возврата" } }; } }
			public static LocalString ResetStep { get { return new LocalString("Fr.step")			    { { "ru-RU", "Fв.шаг" } }; } }
			public static LocalString ResetStepExt { get { return new LocalString("Step search return frequency")			    { { "ru-RU", "Шаг поиска частоты возврата" } }; } }
			/// <summary>
			/// Delta and Rating pass only the constructor text. Delta uses the Greek Δ and Rating
			/// uses an asterisk, while their Ext counterparts add Russian wording.
			/// </summary>
			public static LocalString Delta { get { return new LocalString("ΔF"); } }
			public static LocalString DeltaExt { get { return new LocalString("Frequency tolerance")			    { { "ru-RU", "Допуск по частоте" } }; } }
			public static LocalString Rating { get { return new LocalString("F*"); } }
			/// <summary>
			/// The text describes a range given as min/max/step. The slash-separated order is part
			/// of the label only; the values themselves are not kept here.
			/// </summary>
			public static LocalString RatingExt { get { return new LocalString("The measurement range of frequency (min/max/step)")			    { { "ru-RU", "Диапазон измерений частоты (мин/макс/шаг)" } }; } }
        }

		//---------- I ----------
		public static class I
		{
			/// <summary>
			/// Current labels. Group calls LocalString.Create with "RI" and a Cyrillic pair of
			/// letters, and the class then follows the same check, no-load, short-circuit, pause,
			/// operate and reset pattern as the frequency class above.
			/// </summary>
			public static LocalString Group { get { return LocalString.Create("RI", "РТ"); } }
			public static LocalString Base { get { return new LocalString("I"); } }
			public static LocalString BaseExt { get { return new LocalString("Current")			    { { "ru-RU", "Ток" } }; } }
			public static LocalString Check { get { return new LocalString("I​check")				{ { "ru-RU", "I​проверки" } }; } }
			public static LocalString CheckExt { get { return new LocalString("Check current")		{ { "ru-RU", "Ток проверки" } }; } }
			public static LocalString CheckStart { get { return new LocalString("Icheck.s")			{ { "ru-RU", "Iпроверки.нач" } }; } }
			public static LocalString CheckStartExt { get { return new LocalString("Test current start")			{ { "ru-RU", "Начальный ток проверки" } }; } }
			public static LocalString CheckFinish { get { return new LocalString("Icheck.f")		{ { "ru-RU", "Iпроверки.кон" } }; } }
			public static LocalString CheckFinishExt { get { return new LocalString("Test current finish")			{ { "ru-RU", "Конечный ток проверки" } }; } }
			public static LocalString CheckStep { get { return new LocalString("Icheck.step")		{ { "ru-RU", "Iпроверки.шаг" } }; } }
			public static LocalString CheckStepExt { get { return new LocalString("Test current step")			    { { "ru-RU", "Шаг тока проверки" } }; } }
			/// <summary>
			/// Start and Finish are separate properties from CheckStart and CheckFinish, with
			/// different short texts. Their Ext texts, however, match CheckStartExt and
			/// CheckFinishExt in Russian, and FinishExt matches CheckFinishExt in English too.
			/// </summary>
			public static LocalString Start { get { return new LocalString("I​s")				    { { "ru-RU", "I​нач" } }; } }
			public static LocalString StartExt { get { return new LocalString("Test current begin")			    { { "ru-RU", "Начальный ток проверки" } }; } }
			public static LocalString Finish { get { return new LocalString("I​f")				    { { "ru-RU", "I​кон" } }; } }
			public static LocalString FinishExt { get { return new LocalString("Test current finish")		{ { "ru-RU", "Конечный ток проверки" } }; } }
			public static LocalString NL { get { return new LocalString("I​nl")					{ { "ru-RU", "I​xx" } }; } }
			public static LocalString NLExt { get { return new LocalString("Current NL")			{ { "ru-RU", "Ток ХХ" } }; } }
			public static LocalString SC { get { return new LocalString("I​sc")					{ { "ru-RU", "I​кз" } }; } }
			public static LocalString SCExt { get { return new LocalString("Current SC")			{ { "ru-RU", "Ток КЗ" } }; } }
			public static LocalString SCstart { get { return new LocalString("Isc.s")			    { { "ru-RU", "Iкз.нач" } }; } }
			public static LocalString SCstartExt { get { return new LocalString("Current SC start")			{ { "ru-RU", "Начальный ток КЗ" } }; } }
			public static LocalString SCfinish { get { return new LocalString("Isc.f")			    { { "ru-RU", "Iкз.кон" } }; } }
			public static LocalString SCfinishExt { get { return new LocalString("Current SC finish")			{ { "ru-RU", "Конечный ток КЗ" } }; } }
			public static LocalString SCstep { get { return new LocalString("Isc.step")			    { { "ru-RU", "Iкз.шаг" } }; } }
			public static LocalString SCstepExt { get { return new LocalString("Current SC step")			    { { "ru-RU", "Шаг тока КЗ" } }; } }
			public static LocalString Pause { get { return new LocalString("I​pause")				{ { "ru-RU", "I​паузы" } }; } }
			public static LocalString PauseExt { get { return new LocalString("Current pause")		{ { "ru-RU", "Ток паузы" } }; } }
			public static LocalString Operate { get { return new LocalString("Iop")				    { { "ru-RU", "Iср" } }; } }
			public static LocalString OperateExt { get { return new LocalString("Operate current")		{ { "ru-RU", "Ток срабатывания" } }; } }
			/// <summary>
			/// The kOperate and kReset entries all use LocalString.Create, passing an English text
			/// and a Russian text. Their Ext forms state that the multiplicities are used for
			/// searching.
			/// </summary>
			public static LocalString kOperateMin { get { return LocalString.Create("kIop.​min", "kIср.​мин"); } }
			public static LocalString kOperateMinExt { get { return LocalString.Create("Minimum operating current multiplicity (for finding)", "Минимальная кратность тока срабатывания (для поиска)"); } }
			public static LocalString kOperateMax { get { return LocalString.Create("kIop.max", "kIср.макс"); } }
			public static LocalString kOperateMaxExt { get { return LocalString.Create("Maximum operating current multiplicity (for finding)", "Максимальная кратность тока срабатывания (для поиска)"); } }
			public static LocalString kResetMin { get { return LocalString.Create("kIr.​min", "kIв.​мин"); } }
			public static LocalString kResetMinExt { get { return LocalString.Create("Minimum reseting current multiplicity (for finding)", "Минимальная кратность тока возврата (для поиска)"); } }
			public static LocalString kResetMax { get { return LocalString.Create("kIr.max", "kIв.макс"); } }
			public static LocalString kResetMaxExt { get { return LocalString.Create("Maximum reseting current multiplicity (for finding)", "Максимальная кратность тока возврата (для поиска)"); } }
			public static LocalString Reset { get { return new LocalString("Ir")					{ { "ru-RU", "Iв" } }; } }
			/// <summary>
			/// ResetFull is declared before ResetExt here, while the voltage class declares them in
			/// the opposite order. Declaration order has no effect on lookups, because callers
			/// reach each property by name.
			/// </summary>
			public static LocalString ResetFull { get { return new LocalString("Ireset")			    { { "ru-RU", "Iвозврата" } }; } }
			public static LocalString ResetExt { get { return new LocalString("Reset current")		{ { "ru-RU", "Ток возврата" } }; } }
			public static LocalString ResetStart { get { return new LocalString("Ir.s")			    { { "ru-RU", "Iв.нач" } }; } }
			public static LocalString ResetStartExt { get { return new LocalString("The initial current search return")			    { { "ru-RU", "Начальный ток поиска возврата" } }; } }
			public static LocalString ResetFinish { get { return new LocalString("Ir.f")			    { { "ru-RU", "Iв.кон" } }; } }
			public static LocalString ResetFinishExt { get { return new LocalString("The final current search return")			    { { "ru-RU", "Конечный ток поиска возврата" } }; } }
			public static LocalString ResetStep { get { return new LocalString("Ir.step")			    { { "ru-RU", "Iв.шаг" } }; } }
			public static LocalString ResetStepExt { get { return new LocalString("Step search return current")			    { { "ru-RU", "Шаг поиска тока возврата" } }; } }
			/// <summary>
			/// PreciseWork and DeltaPreciseWork label a precise-work current and its tolerance. The
			/// Δ prefix is the same convention used by the other Delta labels in this file.
			/// </summary>
			public static LocalString PreciseWork { get { return new LocalString("Ipw")				    { { "ru-RU", "Iтр" } }; } }
			public static LocalString PreciseWorkExt { get { return new LocalString("Current precise work")			    { { "ru-RU", "Ток точной работы" } }; } }
			public static LocalString DeltaPreciseWork { get { return new LocalString("ΔIpw")			    { { "ru-RU", "ΔIтр" } }; } }
			public static LocalString DeltaPreciseWorkExt { get { return new LocalString("Tolerance of precise work current")		{ { "ru-RU", "Погрешность по току точной работы" } }; } }
			public static LocalString Delta { get { return new LocalString("ΔI"); } }
			public static LocalString DeltaExt { get { return new LocalString("Current tolerance")		{ { "ru-RU", "Допуск по току" } }; } }
			/// <summary>
			/// The symbol inside the parentheses gives the ratio I/Iop in English and the same
			/// ratio with the Russian operate symbol in Russian. Each language therefore shows the
			/// operate-current symbol it uses elsewhere, such as the I.Operate label.
			/// </summary>
			public static LocalString DeltaT { get { return new LocalString("ΔT(I/Iop)")			    { { "ru-RU", "ΔT(I/Iср)" } }; } }
			public static LocalString DeltaTExt { get { return new LocalString("Admission time of inrush current")			    { { "ru-RU", "Допуск по времени от кратности тока" } }; } }
			public static LocalString Primary { get { return new LocalString("Iprim")				    { { "ru-RU", "Iперв" } }; } }
			public static LocalString PrimaryExt { get { return new LocalString("Primary current")			    { { "ru-RU", "Первичный ток" } }; } }
			/// <summary>
			/// Transformer and TransformerAdvanced are labels only. The "(I)" in the text marks
			/// them as the current-side entries, and P.Transformer has its own separate text.
			/// </summary>
			public static LocalString Transformer { get { return new LocalString("Transformer(I)")				    { { "ru-RU", "Трансформатор(I)" } }; } }
			public static LocalString TransformerAdvanced { get { return new LocalString("Transformer adv.(I)")				    { { "ru-RU", "Трансформатор доп.(I)" } }; } }
			/// <summary>
			/// The English and Russian texts here are identical ("I*"), whereas F.Rating and
			/// T.Rating pass only the constructor text.
			/// </summary>
			public static LocalString Rating { get { return new LocalString("I*")					{ { "ru-RU", "I*" } }; } }
			public static LocalString RatingExt { get { return new LocalString("The measurement range of current (min/max/step)")			    { { "ru-RU", "Диапазон измерений тока (мин/макс/шаг)" } }; } }
			/// <summary>
			/// In Nom and Sam, the short and Ext forms share the English text ("Inom" and "Isam").
			/// Only the Russian Ext texts give the longer wording.
			/// </summary>
			public static LocalString Nom { get { return new LocalString("Inom")					{ { "ru-RU", "Iном" } }; } }
			public static LocalString NomExt { get { return new LocalString("Inom")			    { { "ru-RU", "Номинальное ток" } }; } }
			public static LocalString Sam { get { return new LocalString("Isam")					{ { "ru-RU", "I сам." } }; } }
			public static LocalString SamExt { get { return new LocalString("Isam")			    { { "ru-RU", "Самоходный ток" } }; } }
			/// <summary>
			/// Characteristic and CharacteristicComplex label the time-versus-current graph, with
			/// the second one marked "(complex)". The formula "T=f(I)" is display text and is not
			/// parsed.
			/// </summary>
			public static LocalString Characteristic { get { return new LocalString("T=f(I)")		{ { "ru-RU", "T=f(I)" } }; } }
			public static LocalString CharacteristicComplex { get { return new LocalString("T=f(I) (complex)")		{ { "ru-RU", "T=f(I) (компл.)" } }; } }
        }

		//---------- U ----------
		public static class U
		{
			public static LocalString Base { get { return new LocalString("U")						{ { "ru-RU", "U" } }; } }
			public static LocalString BaseExt { get { return new LocalString("Voltage")			    { { "ru-RU", "Напряжение" } }; } }
			public static LocalString Check { get { return new LocalString("U​check")				{ { "ru-RU", "U​проверки" } }; } }
			public static LocalString CheckExt { get { return new LocalString("Check voltage")		{ { "ru-RU", "Напряжение проверки" } }; } }
			public static LocalString CheckStart { get { return new LocalString("Ucheck.s")			{ { "ru-RU", "Uпроверки.нач" } }; } }
			public static LocalString CheckStartExt { get { return new LocalString("Test voltage start")			{ { "ru-RU", "Начальное напряжение проверки" } }; } }
			public static LocalString CheckFinish { get { return new LocalString("Ucheck.f")		    { { "ru-RU", "Uпроверки.кон" } }; } }
			public static LocalString CheckFinishExt { get { return new LocalString("Test voltage finish")			{ { "ru-RU", "Конечное напряжение проверки" } }; } }
			public static LocalString CheckStep { get { return new LocalString("Ucheck.step")		{ { "ru-RU", "Uпроверки.шаг" } }; } }
			public static LocalString CheckStepExt { get { return new LocalString("Test voltage step")			    { { "ru-RU", "Шаг напряжения проверки" } }; } }
			/// <summary>
			/// Min is paired with CheckMinExt rather than a property named MinExt. A caller looking
			/// for the longer form has to use that name.
			/// </summary>
			public static LocalString Min { get { return new LocalString("Umin")					{ { "ru-RU", "Uмин" } }; } }
			public static LocalString CheckMinExt { get { return new LocalString("Minimal check voltage")			    { { "ru-RU", "Минимальное напряжение проверки" } }; } }
			public static LocalString NL { get { return new LocalString("U​nl")					{ { "ru-RU", "U​xx" } }; } }
			public static LocalString NLExt { get { return new LocalString("Voltage NL")			{ { "ru-RU", "Напряжение XX" } }; } }
			public static LocalString SC { get { return new LocalString("U​sc")					{ { "ru-RU", "U​кз" } }; } }
			public static LocalString SCExt { get { return new LocalString("Voltage SC")			{ { "ru-RU", "Напряжение КЗ" } }; } }
			public static LocalString SCstart { get { return new LocalString("Usc.s")			    { { "ru-RU", "Uкз.нач" } }; } }
			public static LocalString SCstartExt { get { return new LocalString("Voltage SC start")			{ { "ru-RU", "Начальное напряжение КЗ" } }; } }
			public static LocalString SCfinish { get { return new LocalString("Usc.f")			    { { "ru-RU", "Uкз.кон" } }; } }
			public static LocalString SCfinishExt { get { return new LocalString("Voltage SC finish")			{ { "ru-RU", "Конечное напряжение КЗ" } }; } }
			public static LocalString SCstep { get { return new LocalString("Usc.step")			    { { "ru-RU", "Uкз.шаг" } }; } }
			public static LocalString SCstepExt { get { return new LocalString("Voltage SC step")			    { { "ru-RU", "Шаг напряжения КЗ" } }; } }
			public static LocalString Pause { get { return new LocalString("U​pause")				{ { "ru-RU", "U​паузы" } }; } }
			public static LocalString PauseExt { get { return new LocalString("Voltage pause")		{ { "ru-RU", "Напряжение паузы" } }; } }
			public static LocalString Operate { get { return new LocalString("Uop")				    { { "ru-RU", "Uср" } }; } }
			public static LocalString OperateExt { get { return new LocalString("Operate voltage")		{ { "ru-RU", "Напряжение срабатывания" } }; } }
			/// <summary>
			/// These multiplicity labels match the current ones, but their Ext texts do not include
			/// the "(for finding)" note that the current versions carry.
			/// </summary>
			public static LocalString kOperateMin { get { return LocalString.Create("kUop.​min", "kUср.​мин"); } }
			public static LocalString kOperateMinExt { get { return LocalString.Create("Minimum operating voltage multiplicity", "Минимальная кратность напряжения срабатывания"); } }
			public static LocalString kOperateMax { get { return LocalString.Create("kUop.max", "kUср.макс"); } }
			public static LocalString kOperateMaxExt { get { return LocalString.Create("Maximum operating voltage multiplicity", "Максимальная кратность напряжения срабатывания"); } }
			public static LocalString kResetMin { get { return LocalString.Create("kUr.​min", "kUв.​мин"); } }
			public static LocalString kResetMinExt { get { return LocalString.Create("Minimum reseting voltage multiplicity", "Минимальная кратность напряжения возврата"); } }
			public static LocalString kResetMax { get { return LocalString.Create("kUr.max", "kUв.макс"); } }
			public static LocalString kResetMaxExt { get { return LocalString.Create("Maximum reseting voltage multiplicity", "Максимальная кратность напряжения возврата"); } }
			public static LocalString Reset { get { return new LocalString("Ur")					{ { "ru-RU", "Uв" } }; } }
			public static LocalString ResetExt { get { return new LocalString("Reset voltage")		{ { "ru-RU", "Напряжение возврата" } }; } }
			public static LocalString ResetFull { get { return new LocalString("Ureset")			{ { "ru-RU", "Uвозврата" } }; } }
			public static LocalString ResetStart { get { return new LocalString("Ur.s")			    { { "ru-RU", "Uв.нач" } }; } }
			public static LocalString ResetStartExt { get { return new LocalString("The initial voltage search return")			{ { "ru-RU", "Начальное напряжение поиска возврата" } }; } }
			public static LocalString ResetFinish { get { return new LocalString("Ur.f")			    { { "ru-RU", "Uв.кон" } }; } }
			public static LocalString ResetFinishExt { get { return new LocalString("The final voltage search return")			{ { "ru-RU", "Конечное напряжение поиска возврата" } }; } }
			public static LocalString ResetStep { get { return new LocalString("Ur.step")		    { { "ru-RU", "Uв.шаг" } }; } }
			public static LocalString ResetStepExt { get { return new LocalString("Step search return voltage")			{ { "ru-RU", "Шаг поиска напряжения возврата" } }; } }
			public static LocalString Delta { get { return new LocalString("ΔU"); } }
			public static LocalString DeltaExt { get { return new LocalString("Voltage tolerance")	{ { "ru-RU", "Допуск по напряжению" } }; } }
			/// <summary>
			/// Uses the same pattern as I.DeltaT, with the ratio U/Uop inside the parentheses and
			/// the Russian operate symbol in the Russian text.
			/// </summary>
			public static LocalString DeltaT { get { return new LocalString("ΔT(U/Uop)")			{ { "ru-RU", "ΔT(U/Uср)" } }; } }
			public static LocalString DeltaTExt { get { return new LocalString("Admission time of inrush voltage")			{ { "ru-RU", "Допуск по времени от кратности напряжения" } }; } }
			public static LocalString Primary { get { return new LocalString("Uprim")				{ { "ru-RU", "Uперв" } }; } }
			public static LocalString PrimaryExt { get { return new LocalString("Primary voltage")			{ { "ru-RU", "Первичное напряжение" } }; } }
			public static LocalString Rating { get { return new LocalString("U*"); } }
			public static LocalString RatingExt { get { return new LocalString("The measurement range of voltage (min/max/step)")			{ { "ru-RU", "Диапазон измерений напряжения (мин/макс/шаг)" } }; } }
			/// <summary>
			/// Power and PowerExt share the English "Power Uab=". The = sign is part of the text
			/// and leads into a value shown after it.
			/// </summary>
			public static LocalString Power { get { return new LocalString("Power Uab=")			    { { "ru-RU", "Питание Uab= " } }; } }
			public static LocalString PowerExt { get { return new LocalString("Power Uab=")			    { { "ru-RU", "Питание Uab=" } }; } }
			public static LocalString Nom { get { return new LocalString("Unom")					    { { "ru-RU", "Uном" } }; } }
			public static LocalString NomExt { get { return new LocalString("Unom")			    { { "ru-RU", "Номинальное напряжение" } }; } }
			public static LocalString Sam { get { return new LocalString("Usam")					    { { "ru-RU", "U сам." } }; } }
			public static LocalString SamExt { get { return new LocalString("Usam")			    { { "ru-RU", "Напряжение самохода" } }; } }
			/// <summary>
			/// PowerDirection is a short symbol, and PowerDirectionExt spells out the quantity it
			/// stands for.
			/// </summary>
			public static LocalString PowerDirection { get { return new LocalString("Ubpd")			    { { "ru-RU", "Uонм" } }; } }
			public static LocalString PowerDirectionExt { get { return new LocalString("Voltage operation body power direction")		{ { "ru-RU", "Напряжение срабатывания органа направления мощности" } }; } }
        }

		//---------- Z ----------
		public static class Z
		{
			/// <summary>
			/// Resistance labels. ShapeType and the ShapeType* entries give the shape of the
			/// characteristic, the *Test entries name test kinds, and the remaining entries follow
			/// the short-plus-Ext pattern for operate, short-circuit, offset, accuracy and
			/// tolerance.
			/// </summary>
			public static LocalString ShapeType { get { return new LocalString("ShapeType")			    { { "ru-RU", "Тип характеристики" } }; } }
			public static LocalString Operate { get { return new LocalString("Zop")				    { { "ru-RU", "Zср" } }; } }
			/// <summary>
			/// In these test-name entries, the Russian text is the English name with a leading Z,
			/// such as "ZPhiTest" for "PhiTest". The English and Russian texts therefore differ
			/// even though neither is translated.
			/// </summary>
			public static LocalString PhiTest { get { return new LocalString("PhiTest")				    { { "ru-RU", "ZPhiTest" } }; } }
			public static LocalString OperateTest { get { return new LocalString("OperateTest")				    { { "ru-RU", "ZOperateTest" } }; } }
			public static LocalString TOperateTest { get { return new LocalString("TOperateTest")				    { { "ru-RU", "ZTOperateTest" } }; } }
			public static LocalString ItpTest { get { return new LocalString("ItpTest")				    { { "ru-RU", "ZItpTest" } }; } }
			public static LocalString GraphTest { get { return new LocalString("GraphTest")				    { { "ru-RU", "ZGraphTest" } }; } }
			public static LocalString GraphSideLineTest { get { return new LocalString("GraphSideLineTest")				    { { "ru-RU", "ZGraphSideLineTest" } }; } }
			public static LocalString GraphFromPointsTest { get { return new LocalString("GraphFromPointsTest")				    { { "ru-RU", "ZGraphFromPointsTest" } }; } }
			public static LocalString EksTest { get { return new LocalString("EksTest")				    { { "ru-RU", "ZEksTest" } }; } }
			/// <summary>
			/// The property name begins with a lowercase o, while its English text begins with an
			/// uppercase "OffTest". Callers must use the property name exactly as declared.
			/// </summary>
			public static LocalString offTest { get { return new LocalString("OffTest")				    { { "ru-RU", "ZOffTest" } }; } }
			public static LocalString OperateExt { get { return new LocalString("Operate resistance")		{ { "ru-RU", "Сопротивление срабатывания" } }; } }
			public static LocalString SC { get { return new LocalString("Zsc")						{ { "ru-RU", "Zкз" } }; } }
			public static LocalString SCExt { get { return new LocalString("Resistance SC")			{ { "ru-RU", "Сопротивление КЗ" } }; } }
			public static LocalString SCstart { get { return new LocalString("Zsc.s")				{ { "ru-RU", "Zкз.нач" } }; } }
			public static LocalString SCstartExt { get { return new LocalString("Resistance SC start")			{ { "ru-RU", "Начальное сопротивление КЗ" } }; } }
			public static LocalString SCfinish { get { return new LocalString("Zsc.f")				{ { "ru-RU", "Zкз.кон" } }; } }
			public static LocalString SCfinishExt { get { return new LocalString("Resistance SC finish")			    { { "ru-RU", "Конечное сопротивление КЗ" } }; } }
			public static LocalString SCstep { get { return new LocalString("Zsc.step")				{ { "ru-RU", "Zкз.шаг" } }; } }
			public static LocalString SCstepExt { get { return new LocalString("Resistance SC step")			    { { "ru-RU", "Шаг сопротивления КЗ" } }; } }
			/// <summary>
			/// Offset is the short symbol, and OffsetType labels the choice of how the offset is
			/// applied. OffsetDelta further down is the tolerance on the offset.
			/// </summary>
			public static LocalString Offset { get { return new LocalString("Zoffs")				    { { "ru-RU", "Zсм" } }; } }
			public static LocalString OffsetExt { get { return new LocalString("Offset of resistance carachteristic")		    { { "ru-RU", "Смещение характеристики сопротивления" } }; } }
			public static LocalString OffsetType { get { return new LocalString("Type Zoffs")			    { { "ru-RU", "Тип Zсм" } }; } }
			public static LocalString OffsetTypeExt { get { return new LocalString("Type of resistance carachteristic offset")		    { { "ru-RU", "Тип смещения характеристики сопротивления" } }; } }
			public static LocalString Accuracy { get { return new LocalString("Accuracy Z")			{ { "ru-RU", "Точность по Z" } }; } }
			public static LocalString AccuracyExt { get { return new LocalString("Accuracy of Z find")	{ { "ru-RU", "Точность поиска по Z" } }; } }
			public static LocalString Delta { get { return new LocalString("ΔZ"); } }
			public static LocalString DeltaExt { get { return new LocalString("Resistance tolerance")		{ { "ru-RU", "Допуск по сопротивлению" } }; } }
			/// <summary>
			/// The extra space before the closing semicolon in these Eccentricity entries does not
			/// change the code; they compile the same as the other entries.
			/// </summary>
			public static LocalString Eccentricity { get { return new LocalString("Zeks")			{ { "ru-RU", "Zэксц" } } ; } }
			public static LocalString EccentricityExt { get { return new LocalString("Eccentricity of the circular characteristics")			{ { "ru-RU", "Эксцентриситет круговой характеристики" } } ; } }
			public static LocalString EccentricityDelta { get { return new LocalString("ΔZeks")			{ { "ru-RU", "ΔZэксц" } } ; } }
			public static LocalString EccentricityDeltaExt { get { return new LocalString("Eccentricity tolerance")			{ { "ru-RU", "Допуск по эксцентриситету" } } ; } }
			public static LocalString OffsetDelta { get { return new LocalString("ΔZoffs")			{ { "ru-RU", "ΔZсм" } }; } }
			public static LocalString OffsetDeltaExt { get { return new LocalString("Characteristic offset tolerance")			{ { "ru-RU", "Допуск по смещению характеристики" } }; } }
			/// <summary>
			/// The three shape choices that fit under the ShapeType heading. Each one builds its
			/// own LocalString, so a list of shapes needs all three properties to be read.
			/// </summary>
			public static LocalString ShapeTypeCircle { get { return new LocalString("Circle")			{ { "ru-RU", "Круговая" } }; } }
			public static LocalString ShapeTypePolygone { get { return new LocalString("Polygone")		{ { "ru-RU", "Полигон" } }; } }
			public static LocalString ShapeTypeEllipse { get { return new LocalString("Ellipse")			{ { "ru-RU", "Эллипс" } }; } }
			/// <summary>
			/// Three forms of the impedance-versus-angle graph label: the plain one, a "(fast)"
			/// variant from points, and a "(side)" variant. The Russian text for the side variant
			/// uses a phrase instead of the formula.
			/// </summary>
			public static LocalString Characteristic { get { return new LocalString("Z=f(φ)")			{ { "ru-RU", "Z=f(φ)" } }; } }
			public static LocalString CharacteristicExt { get { return new LocalString("Tripping characteristic Z = f (φ)")			{ { "ru-RU", "Xарактеристики срабатывания Z=f(φ)" } }; } }
			public static LocalString CharacteristicFromPoints { get { return new LocalString("Z=f(φ) (fast)")			{ { "ru-RU", "Z=f(φ) (быстр)" } }; } }
			/// <summary>
			/// CharacteristicFromPointsExt has the same English text as CharacteristicExt. The
			/// Russian texts differ only in grammatical number.
			/// </summary>
			public static LocalString CharacteristicFromPointsExt { get { return new LocalString("Tripping characteristic Z = f (φ)")	{ { "ru-RU", "Xарактеристика срабатывания Z=f(φ)" } }; } }
			public static LocalString CharacteristicFromSideLine { get { return new LocalString("Z=f(φ) (side)")			{ { "ru-RU", "Наклон сторон" } }; } }
			public static LocalString CharacteristicFromSideLineExt { get { return new LocalString("Tripping characteristic Z=f(φ) (side)")	{ { "ru-RU", "Xарактеристика срабатывания Наклон сторон" } }; } }

			/// <summary>
			/// Nested inside Z, so these labels are reached as
			/// LibraryLocalization.Z.EarthCoefficient.Mode and so on. Mode and ModeExt label the
			/// setting itself, and the remaining entries name its options and parameters.
			/// </summary>
			public static class EarthCoefficient
			{
				public static LocalString Mode { get { return new LocalString("Mode Ke")		        { { "ru-RU", "Коэффициент заземления" } }; } }
				public static LocalString ModeExt { get { return new LocalString("Mode of earth coefficient") { { "ru-RU", "Режим коэффициента заземления" } }; } }

				public static LocalString ModeOff { get { return new LocalString("Off")					{ { "ru-RU", "Отключен" } }; } }
				/// <summary>
				/// Ratio symbols such as Z0/Z1, RE/RL, XE/XL and kL pass only the constructor text.
				/// RX joins two of them with a comma in a single label.
				/// </summary>
				public static LocalString Z0Z1 { get { return new LocalString("Z0/Z1"); } }
				public static LocalString Z0Z1Amplitude { get { return new LocalString("Amplitude Z0/Z1")	{ { "ru-RU", "Амплитуда Z0/Z1" } }; } }
				public static LocalString Z0Z1Angle { get { return new LocalString("Angle Z0/Z1")	        { { "ru-RU", "Угол Z0/Z1" } }; } }
				/// <summary>
				/// In the Russian texts of KLAmplitude and KLAngle the symbol is written in
				/// lowercase ("kL"), while the English texts write "KL".
				/// </summary>
				public static LocalString KLAmplitude { get { return new LocalString("Amplitude KL")	    { { "ru-RU", "Амплитуда kL" } }; } }
				public static LocalString KLAngle { get { return new LocalString("Angle KL")				{ { "ru-RU", "Угол kL" } }; } }
				public static LocalString RX { get { return new LocalString("RE/RL, XE/XL"); } }
				public static LocalString ReRl { get { return new LocalString("RE/RL"); } }
				public static LocalString XeXl { get { return new LocalString("XE/XL"); } }
				public static LocalString KL { get { return new LocalString("kL"); } }
			}
		}

		//---------- P ----------
		public static class P
		{
			/// <summary>
			/// Power labels: tolerance, transformer, operate and reset values, plus the inverse and
			/// vibration entries below. Delta passes only the Δ symbol, and the other entries add
			/// Russian text.
			/// </summary>
			public static LocalString Delta { get { return new LocalString("ΔP"); } }
			public static LocalString DeltaExt { get { return new LocalString("Power tolerance")		            { { "ru-RU", "Погрешность по мощности" } }; } }
			public static LocalString Transformer { get { return new LocalString("Transformer P*")	                { { "ru-RU", "Трансформатор P*" } }; } }
			public static LocalString Operate { get { return new LocalString("Pop")					                { { "ru-RU", "Pср" } }; } }
			public static LocalString OperateExt { get { return new LocalString("Operate power")		            { { "ru-RU", "Мощность срабатывания" } }; } }
			public static LocalString Reset { get { return new LocalString("Pr")						            { { "ru-RU", "Pв" } }; } }
			public static LocalString ResetExt { get { return new LocalString("Reset power")			            { { "ru-RU", "Мощность возврата" } }; } }
			/// <summary>
			/// Obr and ResetInv are paired: the Russian text of ResetInv combines a word for reset
			/// with the symbol shown by Obr, while its English text uses "Pr inv".
			/// </summary>
			public static LocalString Obr { get { return new LocalString("Sobr")						            { { "ru-RU", "Sобр" } }; } }
			public static LocalString ResetInv { get { return new LocalString("Pr inv")				                { { "ru-RU", "Сброс Sобр" } }; } }
			public static LocalString ResetInvExt { get { return new LocalString("Reset power inv")		            { { "ru-RU", "Сброс обратной мощности" } }; } }
			/// <summary>
			/// Vibr, VibrExt and NoVibr label a no-vibration condition. NoVibr is the short symbol
			/// form, and Vibr is a short abbreviated phrase.
			/// </summary>
			public static LocalString Vibr { get { return new LocalString("No vibr.")				                { { "ru-RU", "Отс.вибр." } }; } }
			public static LocalString VibrExt { get { return new LocalString("No vibration")            { { "ru-RU", "Отсутствие вибрации" } }; } } 
			public static LocalString NoVibr { get { return new LocalString("Pnv")					                { { "ru-RU", "Pов" } }; } }
        }

		//---------- T ----------
		public static class T
		{
			/// <summary>
			/// Time labels. They follow the same check, no-load, short-circuit, pause, operate and
			/// reset pattern as the quantity classes, and add entries for keep, accelerated
			/// operation, reclosing, switching and the time named Reor.
			/// </summary>
			public static LocalString Base { get { return new LocalString("T"); } }
			public static LocalString BaseExt { get { return new LocalString("Time")		            { { "ru-RU", "Время" } }; } }
			public static LocalString Keep { get { return new LocalString("T keep")				    { { "ru-RU", "T удерж." } }; } }
			public static LocalString KeepExt { get { return new LocalString("Time keep")	            { { "ru-RU", "Время удержания" } }; } }
			public static LocalString Check { get { return new LocalString("T​check")				    { { "ru-RU", "T​проверки" } }; } }
			/// <summary>
			/// The English CheckExt reads "Check time", while its Russian text matches StepExt
			/// below. Both labels therefore read identically in Russian.
			/// </summary>
			public static LocalString CheckExt { get { return new LocalString("Check time")		    { { "ru-RU", "Время шага проверки" } }; } }
			public static LocalString Start { get { return new LocalString("T​s")					    { { "ru-RU", "T​нач" } }; } }
			public static LocalString StartExt { get { return new LocalString("Test time begin") { { "ru-RU", "Время начального режима проверки" } }; } }
			public static LocalString Finish { get { return new LocalString("T​f")				        { { "ru-RU", "T​кон" } }; } }
			public static LocalString FinishExt { get { return new LocalString("Test time finish")    { { "ru-RU", "Время конечного режима проверки" } }; } }
			public static LocalString Step { get { return new LocalString("T​step")				    { { "ru-RU", "T​шага" } }; } }
			public static LocalString StepExt { get { return new LocalString("Test time step")		{ { "ru-RU", "Время шага проверки" } }; } }
			public static LocalString NL { get { return new LocalString("T​nl")					    { { "ru-RU", "T​хх" } }; } }
			public static LocalString NLExt { get { return new LocalString("Time NL")		            { { "ru-RU", "Время ХХ" } }; } }
			public static LocalString SC { get { return new LocalString("T​sc")						{ { "ru-RU", "T​кз" } }; } }
			public static LocalString SCExt { get { return new LocalString("Time SC")			        { { "ru-RU", "Время КЗ" } }; } }
			public static LocalString SCstart { get { return new LocalString("Tsc.s")				{ { "ru-RU", "Tкз.нач" } }; } }
			public static LocalString SCstartExt { get { return new LocalString("Time SC start")	    { { "ru-RU", "Начальное время КЗ" } }; } }
			public static LocalString SCfinish { get { return new LocalString("Tsc.f")				{ { "ru-RU", "Tкз.кон" } }; } }
			public static LocalString SCfinishExt { get { return new LocalString("Time SC finish")	{ { "ru-RU", "Конечное время КЗ" } }; } }
			public static LocalString SCstep { get { return new LocalString("Tsc.step")			        { { "ru-RU", "Tкз.шаг" } }; } }
			public static LocalString SCstepExt { get { return new LocalString("Time SC step")    { { "ru-RU", "Шаг времени КЗ" } }; } }
			public static LocalString Pause { get { return new LocalString("T​pause")					{ { "ru-RU", "T​паузы" } }; } }
			public static LocalString PauseExt { get { return new LocalString("Time pause")		    { { "ru-RU", "Время паузы" } }; } }
			public static LocalString Operate { get { return new LocalString("Top")				        { { "ru-RU", "Tср" } }; } }
			public static LocalString OperateExt { get { return new LocalString("Operate time")    { { "ru-RU", "Время срабатывания" } }; } }
			/// <summary>
			/// Accelerate pairs a short symbol with an Ext text stating that the operate time is
			/// measured with acceleration. APV below uses the same short-plus-Ext form.
			/// </summary>
			public static LocalString Accelerate { get { return new LocalString("Tacc")			            { { "ru-RU", "Tуск" } }; } }
			public static LocalString AccelerateExt { get { return new LocalString("Operate time with accelerate")   { { "ru-RU", "Время срабатывания с ускорением" } }; } }
			public static LocalString APV { get { return new LocalString("Tapv")				            { { "ru-RU", "Tапв" } }; } }
			public static LocalString APVExt { get { return new LocalString("Automatic reclosing time")            { { "ru-RU", "Время автоматического повторного включения" } }; } }
			public static LocalString Reset { get { return new LocalString("Tr")					        { { "ru-RU", "Tв" } }; } }
            public static LocalString ResetFull { get { return new LocalString("Treset")					        { { "ru-RU", "Tвозврата" } }; } }
            public static LocalString ResetExt { get { return new LocalString("Reset time")        { { "ru-RU", "Время возврата" } }; } }
			public static LocalString Switch { get { return new LocalString("Tsw")					        { { "ru-RU", "Tперекл" } }; } }
			public static LocalString SwitchExt { get { return new LocalString("Switch time")	            { { "ru-RU", "Время переключения" } }; } }
			public static LocalString Delta { get { return new LocalString("ΔT"); } }
			public static LocalString DeltaExt { get { return new LocalString("Time tolerance")     { { "ru-RU", "Допуск по времени" } }; } }
			public static LocalString Rating { get { return new LocalString("T*"); } }
			public static LocalString RatingExt { get { return new LocalString("The measurement range of time (min/max/step)")     { { "ru-RU", "Диапазон измерений времени (мин/макс/шаг)" } }; } }
			/// <summary>
			/// Reor and ReorExt keep the Reor spelling in English, while the Russian texts use full
			/// words.
			/// </summary>
			public static LocalString Reor { get { return new LocalString("Treor")					        { { "ru-RU", "Треор" } }; } }
			public static LocalString ReorExt { get { return new LocalString("Reor time")                { { "ru-RU", "Время переориентации" } }; } }
        }

		//---------- Kr ----------
		public static class Kr
		{
			/// <summary>
			/// Return-coefficient labels: Base with its descriptive Ext, and Delta for the
			/// tolerance. Each has Russian text using the Cyrillic short symbol.
			/// </summary>
			public static LocalString Base { get { return new LocalString("Kr")						{ { "ru-RU", "Кв" } }; } }
			public static LocalString BaseExt { get { return new LocalString("Return coefficient")		            { { "ru-RU", "Коэффициент возврата" } }; } }
			public static LocalString Delta { get { return new LocalString("ΔKr")					{ { "ru-RU", "ΔКв" } }; } }
			public static LocalString DeltaExt { get { return new LocalString("Tolerance on the return coefficient")            { { "ru-RU", "Допуск по коэффициенту возврата" } }; } }
		}

		//---------- Phi ----------
		public static class Phi
		{
			public static LocalString NL { get { return new LocalString("φ\u200A\u200Bnl")				            { { "ru-RU", "φ\u200A\u200Bхх" } }; } }
			public static LocalString NLExt { get { return new LocalString("Angle NL")              { { "ru-RU", "Угол ХХ" } }; } }
			public static LocalString Check { get { return new LocalString("φ\u200A\u200Bcheck")			        { { "ru-RU", "φ\u200A\u200Bпроверки" } }; } }
			public static LocalString CheckExt { get { return new LocalString("Check Angle")    { { "ru-RU", "Угол проверки" } }; } }
			/// <summary>
			/// Reset uses only the hair space, without the zero-width space found in NL, Check and
			/// SC. MCh, Line, Sector, Begin, End and Step follow the same hair-space-only form.
			/// </summary>
			public static LocalString Reset { get { return new LocalString("φ\u200Ar")					            { { "ru-RU", "φ\u200Aв" } }; } }
			public static LocalString ResetExt { get { return new LocalString("Reset angle")              { { "ru-RU", "Угол возврата" } }; } }
			/// <summary>
			/// ResetFull uses an ordinary space between φ and the word, unlike the hair-space
			/// escapes in the short forms. Its width therefore follows the normal spacing of the
			/// font.
			/// </summary>
			public static LocalString ResetFull { get { return new LocalString("φ reset")					            { { "ru-RU", "φ возврата" } }; } }
			public static LocalString SC { get { return new LocalString("φ\u200A\u200Bsc")				            { { "ru-RU", "φ\u200A\u200Bкз" } }; } }
			public static LocalString SCExt { get { return new LocalString("Angle SC")              { { "ru-RU", "Угол КЗ" } }; } }
			/// <summary>
			/// Base and Delta pass only the constructor text, which is the bare Greek letter,
			/// prefixed with Δ in the case of Delta.
			/// </summary>
			public static LocalString Base { get { return new LocalString("φ"); } }
			public static LocalString Accuracy { get { return new LocalString("Accuracy φ")					        { { "ru-RU", "Точность по φ" } }; } }
			public static LocalString AccuracyExt { get { return new LocalString("Accuracy of φ find")           { { "ru-RU", "Точность поиска по φ" } }; } }
			public static LocalString Delta { get { return new LocalString("Δφ"); } }
			public static LocalString DeltaExt { get { return new LocalString("Angle tolerance")             { { "ru-RU", "Допуск по углу" } }; } }
			public static LocalString MCh { get { return new LocalString("φ\u200Ams")				    { { "ru-RU", "φ\u200Aмч" } }; } }
			public static LocalString MChExt { get { return new LocalString("The angle of maximum sensitivity")           { { "ru-RU", "Угол максимальной чувствительности" } }; } }
			public static LocalString Line { get { return new LocalString("φ\u200Aline")				    { { "ru-RU", "φ\u200Aлинии" } }; } }
			public static LocalString LineExt { get { return new LocalString("Angle of line")           { { "ru-RU", "Угол линии" } }; } }
			/// <summary>
			/// UIExt has no short partner in this class; only the longer description of the angle
			/// between current and voltage is provided.
			/// </summary>
			public static LocalString UIExt { get { return new LocalString("The angle between current and voltage")           { { "ru-RU", "Угол между током и напряжением" } }; } }
			public static LocalString Sector { get { return new LocalString("φ\u200Asector")				    { { "ru-RU", "φ\u200Aсектор" } }; } }
			public static LocalString SectorExt { get { return new LocalString("The width of the zone of operation")           { { "ru-RU", "Ширина зоны срабатывания" } }; } }
			public static LocalString Begin { get { return new LocalString("φ\u200Abegin")				    { { "ru-RU", "φ\u200Aнач" } }; } }
			/// <summary>
			/// BeginExt and EndExt repeat the exact texts of Begin and End, including the
			/// hair-space escape. Reading either member of each pair therefore displays the same
			/// label.
			/// </summary>
			public static LocalString BeginExt { get { return new LocalString("φ\u200Abegin")				    { { "ru-RU", "φ\u200Aнач" } }; } }
			public static LocalString End { get { return new LocalString("φ\u200Aend")					        { { "ru-RU", "φ\u200Aкон" } }; } }
			public static LocalString EndExt { get { return new LocalString("φ\u200Aend")					        { { "ru-RU", "φ\u200Aкон" } }; } }
			public static LocalString Step { get { return new LocalString("φ\u200Astep")				    { { "ru-RU", "φ\u200Aшаг" } }; } }
			/// <summary>
			/// StepExt gives a full phrase, while Step uses the φ-plus-hair-space form shared by
			/// the short labels above it.
			/// </summary>
			public static LocalString StepExt { get { return new LocalString("Step changes in the angle")	    { { "ru-RU", "Шаг изменения угла" } }; } }
		}
    }
}

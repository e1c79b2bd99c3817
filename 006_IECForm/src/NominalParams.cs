using System;
using System.Xml.Linq;
using System.Windows.Forms;

namespace IECForm
{
    /// <summary>
    /// Основные значения напряжения и тока
    /// </summary>
    public class NominalParams
    {
        #region Поля
        /// <summary>
        /// Флаг, для всех функциональных блоков одни номинальные параметры
        /// </summary>
        private bool useForAll;
        /// <summary>
        /// Частота
        /// </summary>
        private decimal freq;
        /// <summary>
        /// Первичное линейное напряжение
        /// </summary>
        private decimal uPhNomPrim;
        /// <summary>
        /// Вторичное линейное напряжение
        /// </summary>
        private decimal uPhNomSec;
        /// <summary>
        /// Первичное фазное напряжение
        /// </summary>
        private decimal uLnNomPrim;
        /// <summary>
        /// Вторичное фазное напряжение
        /// </summary>
        private decimal uLnNomSec;
        /// <summary>
        /// Первичный фазный ток
        /// </summary>
        private decimal iNomPrim;
        /// <summary>
        /// Вторичный фазный ток
        /// </summary>
        private decimal iNomSec;
        /// <summary>
        /// Коэффициент для напряжения нулевой последовательности
        /// </summary>
		private decimal uLnNomU0;
        /// <summary>
        /// Коэффициент для тока нулевой последовательности
        /// </summary>
		private decimal iLnNomI0;
        #endregion
        #region Конструкторы
        /// <summary>
        /// Базовый конструктор
        /// </summary>
        public NominalParams()
            : this(true, 50, 100E+3M, 100, 57735, 5773E-2M, 1E+3M, 1, 173E-2M, 1)
        {
        }
        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="forAll">Флаг, для всех функциональных блоков одни номинальные параметры</param>
        /// <param name="freq">Частота</param>
        /// <param name="priUll">Линейное напряжение на первичной стороне</param>
        /// <param name="secUll">Линейное напряжение на вторичной стороне</param>
        /// <param name="priUln">Фазное напряжение на первичной стороне</param>
        /// <param name="secUln">Фазное напряжение на вторичной стороне</param>
        /// <param name="priInom">Номинальный ток на первичной стороне</param>
        /// <param name="secInom">Номинальный ток на вторичной стороне</param>
        /// <param name="kUlnU0">Коэффициент для напряжения нулевой последовательности</param>
        /// <param name="kIlnI0">Коэффициент для тока нулевой последовательности</param>
		public NominalParams(bool forAll, decimal freq, decimal priUll, decimal secUll, decimal priUln,
            decimal secUln, decimal priInom, decimal secInom, decimal kUlnU0,decimal kIlnI0)
        {
            // Arguments come in pairs: the primary and secondary line voltages first, then the
            // primary and secondary phase voltages. The parameterless constructor passes 100000
            // and 100 as line voltages and 57735 and 57.73 as phase voltages. Each phase value is
            // about the line value divided by √3, for example 100000 / 1.732 ≈ 57735.
            UseForAll = forAll;
            Freq = freq;
            PriUll = priUll;
            SecUll = secUll;
            PriUln = priUln;
            SecUln = secUln;
            PriInom = priInom;
            SecInom = secInom;
            KUlnU0 = kUlnU0;
            KIlnI0 = kIlnI0;
        }
        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="val">Значения</param>
        public NominalParams(NominalParams val)
        {
            // A null val throws NullReferenceException on the first read. All fields are bool or
            // decimal value types, so the copy shares no state with val.
            UseForAll = val.UseForAll;
            Freq = val.Freq;
            PriUll = val.PriUll;
            SecUll = val.SecUll;
            PriUln = val.PriUln;
            SecUln = val.SecUln;
            PriInom = val.PriInom;
            SecInom = val.SecInom;
            KUlnU0 = val.KUlnU0;
            KIlnI0 = val.KIlnI0;
        }
        /// <summary>
        /// Устанавливает значения по умолчанию
        /// </summary>
        public void SetDefaultValues()
        {
            // 577375E-1M is 57737.5, 577375E-4M is 57.7375 and 1732E-3M is 1.732.
            UseForAll = true;
            Freq = 50;
            PriUll = 100E+3M;
            SecUll = 100;
            PriUln = 577375E-1M;
            SecUln = 577375E-4M;
            PriInom = 1E+3M;
            SecInom = 1;
            KUlnU0 = 1732E-3M;
            KIlnI0 = 1;
        }
        private void SetPrimaryParamsFromXml(XElement el)
        {
            try
            {
                if (el != null)
                {
                    XAttribute attr = el.Attribute("Ull");
                    decimal val;
                    // A missing or unparsable attribute falls back to its own default, so one bad
                    // attribute does not discard the others.
                    PriUll = attr != null && decimal.TryParse(attr.Value, out val) ? val : 100E+3M;
                    attr = el.Attribute("Uln");
                    PriUln = attr != null && decimal.TryParse(attr.Value, out val) ? val : 57735;
                    attr = el.Attribute("Inom");
                    PriInom = attr != null && decimal.TryParse(attr.Value, out val) ? val : 1E+3M;
                }
                else
                {
                    PriUll = 100E+3M;
                    // Without a Pri element the phase voltage is derived from the line voltage:
                    // 100000 / √3 ≈ 57735.03.
                    PriUln = PriUll / (decimal)Math.Sqrt(3);
                    PriInom = 1000;
                }
            }
            catch
            {
                // Values assigned before the failure are kept, and the remaining values keep what
                // they held before.
                MessageBox.Show("Ошибка чтения номинальных значений!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void SetSecondaryParamsFromXml(XElement el)
        {
            try
            {
                if (el != null)
                {
                    XAttribute attr = el.Attribute("Ull");
                    decimal val;
                    SecUll = attr != null && decimal.TryParse(attr.Value, out val) ? val : 100;
                    attr = el.Attribute("Uln");
                    SecUln = attr != null && decimal.TryParse(attr.Value, out val) ? val : 57735E-3M;
                    attr = el.Attribute("Inom");
                    SecInom = attr != null && decimal.TryParse(attr.Value, out val) ? val : 1;
                }
                else
                {
                    SecUll = 100;
                    // Derived the same way: 100 / √3 ≈ 57.735.
                    SecUln = SecUll / (decimal)Math.Sqrt(3);
                    SecInom = 1;
                }
            }
            catch
            {
                MessageBox.Show("Ошибка чтения номинальных значений!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
		private void SetK0ParamsFromXml(XElement el)
        {
            try
            {
                if (el != null)
                {
                    XAttribute attr = el.Attribute("UlnU0");
                    decimal val;
                    KUlnU0 = attr != null && decimal.TryParse(attr.Value, out val) ? val : 173E-2M;
                    attr = el.Attribute("IlnI0");
                    KIlnI0 = attr != null && decimal.TryParse(attr.Value, out val) ? val : 1;
                }
                else
                {
					KUlnU0 = 173E-2M;
					KIlnI0 = 1;
                }
            }
            catch
            {
                MessageBox.Show("Ошибка чтения номинальных значений!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Конструктор из XML элемента
        /// </summary>
        /// <param name="el">XML-элемент с номинальными параметрами</param>
        public NominalParams(XElement el)
        {
            try
            {
                if (el != null)
                {
                    XAttribute attr = el.Attribute("UseForAll");
                    bool useFromAll;
                    // bool.TryParse ignores case, so it reads both the lowercase text written here
                    // and "True"/"False". A missing or unreadable attribute gives true.
                    UseForAll = attr != null && bool.TryParse(attr.Value, out useFromAll) ? useFromAll : true;
                    attr = el.Attribute("Freq");
                    decimal freq;
                    Freq = attr != null && decimal.TryParse(attr.Value, out freq) ? freq : 50;
                    // Each helper catches its own errors and shows its own message, so a failure
                    // in one block does not stop the later blocks from being read. A missing child
                    // element gives that block its default values.
                    SetPrimaryParamsFromXml(el.Element("Pri"));
                    SetSecondaryParamsFromXml(el.Element("Sec"));
					SetK0ParamsFromXml(el.Element("K"));
                }
                else
                    SetDefaultValues();
            }
            catch
            {
                // Fields not assigned before the failure keep their initial zero values, and the
                // flag stays false.
                MessageBox.Show("Ошибка чтения номинальных значений!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
        #region Работа с XML
        /// <summary>
        /// Возвращает данные в XML формате
        /// </summary>
        /// <returns>XML-элемент с параметрами для класса</returns>
        public XElement GetXElement()
        {
            try
            {
                // Freq is written with two decimals and all other values with three, so 57.73
                // becomes "57.730". Formatting uses the current culture, the same culture that
                // decimal.TryParse reads with.
                return new XElement("NominalValues",
                    new XAttribute("UseForAll", Convert.ToString(UseForAll).ToLower()),
                    new XAttribute("Freq", Freq.ToString("0.00")),
                    new XElement("Pri",
                        new XAttribute("Ull", PriUll.ToString("0.000")),
                        new XAttribute("Uln", PriUln.ToString("0.000")),
                        new XAttribute("Inom", PriInom.ToString("0.000"))),
                    new XElement("Sec",
                        new XAttribute("Ull", SecUll.ToString("0.000")),
                        new XAttribute("Uln", SecUln.ToString("0.000")),
                        new XAttribute("Inom", SecInom.ToString("0.000"))),
					new XElement("K",
                        new XAttribute("UlnU0", KUlnU0.ToString("0.000")),
                        new XAttribute("IlnI0", KIlnI0.ToString("0.000"))));
            }
            catch
            {
                // Callers get null instead of an exception and must check for it.
                return null;
            }
        }
        /// <summary>
        /// Устанавливает значение в XML-элемент
        /// </summary>
        /// <param name="el">XML-элемент для сериализации</param>
        public void SetXml(XElement el)
        {
            try
            {
                // A null element leaves everything unchanged. Existing attributes are overwritten
                // and any other content of el is kept. Missing Pri, Sec or K elements are appended
                // at the end.
                if (el == null) return;
                el.SetAttributeValue("UseForAll", Convert.ToString(UseForAll).ToLower());
                el.SetAttributeValue("Freq", Freq.ToString("0.00"));
                XElement pri = el.Element("Pri");
                if (pri == null)
                {
                    pri = new XElement("Pri");
                    el.Add(pri);
                }
                pri.SetAttributeValue("Ull", PriUll.ToString("0.000"));
                pri.SetAttributeValue("Uln", PriUln.ToString("0.000"));
                pri.SetAttributeValue("Inom", PriInom.ToString("0.000"));
                XElement sec = el.Element("Sec");
                if (sec == null)
                {
                    sec = new XElement("Sec");
                    el.Add(sec);
                }
                sec.SetAttributeValue("Ull", SecUll.ToString("0.000"));
                sec.SetAttributeValue("Uln", SecUln.ToString("0.000"));
                sec.SetAttributeValue("Inom", SecInom.ToString("0.000"));
                XElement kElem = el.Element("K");
				if (kElem == null)
				{
					kElem = new XElement("K");
					el.Add(kElem);
				}
				kElem.SetAttributeValue("UlnU0", KUlnU0.ToString("0.000"));
				kElem.SetAttributeValue("IlnI0", KIlnI0.ToString("0.000"));
            }
            catch
            {
                MessageBox.Show("Ошибка формирования данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
        #region Свойства
        /// <summary>
        /// Флаг, для всех функциональных блоков одни номинальные параметры
        /// </summary>
        public bool UseForAll
        {
            get { return useForAll; }
            set { useForAll = value; }
        }
        /// <summary>
        /// Частота
        /// </summary>
        public decimal Freq
        {
            get { return freq; }
            set { freq = value; }
        }
        /// <summary>
        /// Первичное линейное напряжение
        /// </summary>
        public decimal PriUll
        {
            get { return uPhNomPrim; }
            set { uPhNomPrim = value; }
        }
        /// <summary>
        /// Вторичное линейное напряжение
        /// </summary>
        public decimal SecUll
        {
            get { return uPhNomSec; }
            set { uPhNomSec = value; }
        }
        /// <summary>
        /// Первичное фазное напряжение
        /// </summary>
        public decimal PriUln
        {
            get { return uLnNomPrim; }
            set { uLnNomPrim = value; }
        }
        /// <summary>
        /// Вторичное фазное напряжение
        /// </summary>
        public decimal SecUln
        {
            get { return uLnNomSec; }
            set { uLnNomSec = value; }
        }
        /// <summary>
        /// Номинальный фазный ток на первичной стороне
        /// </summary>
        public decimal PriInom
        {
            get { return iNomPrim; }
            set { iNomPrim = value; }
        }
        /// <summary>
        /// Номинальный фазный ток на вторичной стороне
        /// </summary>
        public decimal SecInom
        {
            get { return iNomSec; }
            set { iNomSec = value; }
        }
        /// <summary>
        /// Коэффициент для напряжения нулевой последовательности
        /// </summary>
		public decimal KUlnU0
		{
			get { return uLnNomU0; }
			set { uLnNomU0 = value; }
		}
		/// <summary>
		/// Коэффициент для тока нулевой последовательности
		/// </summary>
		public decimal KIlnI0
		{
			get { return iLnNomI0; }
			set { iLnNomI0 = value; }
		}
        #endregion
        #region Члены Object
		/// <summary>
		/// Проверяет на равенство номинальных параметров
		/// </summary>
		/// <param name="obj">Объект на сравнение</param>
		/// <returns>true - если равны, false - если не равны</returns>
		public override bool Equals(object obj)
		{
			// Freq is compared within 0.01 and every other value within 0.001, matching the two
			// and three decimals that GetXElement and SetXml write. A set that is written and read
			// back therefore still equals its source. The tolerance is not transitive: 0.000
			// equals 0.001 and 0.001 equals 0.002, yet 0.000 and 0.002 are not equal.
			if (obj == null)
				return false;
			else if (!(obj is NominalParams))
				return false;
			else if (((NominalParams)obj).UseForAll != UseForAll)
				return false;
			else if (Math.Abs(((NominalParams)obj).Freq - Freq) > 0.01M)
				return false;
			else if (Math.Abs(((NominalParams)obj).PriUll - PriUll) > 0.001M)
				return false;
			else if (Math.Abs(((NominalParams)obj).SecUll - SecUll) > 0.001M)
				return false;
			else if (Math.Abs(((NominalParams)obj).PriUln - PriUln) > 0.001M)
				return false;
			else if (Math.Abs(((NominalParams)obj).SecUln - SecUln) > 0.001M)
				return false;
			else if (Math.Abs(((NominalParams)obj).PriInom - PriInom) > 0.001M)
				return false;
			else if (Math.Abs(((NominalParams)obj).SecInom - SecInom) > 0.001M)
				return false;
			else if (Math.Abs(((NominalParams)obj).KUlnU0 - KUlnU0) > 0.001M)
				return false;
			else if (Math.Abs(((NominalParams)obj).KIlnI0 - KIlnI0) > 0.001M)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Создает HashCode для объекта
		/// </summary>
		/// <returns>Хэш-код объекта</returns>
		public override int GetHashCode()
		{
			// Only the flag is hashed because Equals accepts small differences in every decimal
			// field. Hashing those values could give different codes to two objects that Equals
			// calls equal.
			return UseForAll.GetHashCode();
		}

        /// <summary>
        /// Равно
        /// </summary>
        /// <param name="val1">Первое значение</param>
        /// <param name="val2">Второе значение</param>
        /// <returns>Результат выполнения операции</returns>
		public static bool operator==(NominalParams val1, NominalParams val2)
		{
			// ReferenceEquals is used instead of == so this check does not call the operator
			// again. Two nulls are equal; a null and a non-null are not.
			if (ReferenceEquals(val1, null))
				return ReferenceEquals(val2, null);
			return val1.Equals(val2);
		}

        /// <summary>
        /// Не равно
        /// </summary>
        /// <param name="val1">Первое значение</param>
        /// <param name="val2">Второе значение</param>
        /// <returns>Результат выполнения операции</returns>
        public static bool operator !=(NominalParams val1, NominalParams val2)
		{
			return !(val1 == val2);
		}
		#endregion
    }
}

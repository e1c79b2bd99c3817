using System;
using System.Globalization;

namespace ComtradeLib {

    #region BaseChannelConfig
    public class BaseChannelConfig {

        // Включен ли канал
        public bool IsEnabled { get; set; }
        // Номер канала
        public UInt32 Index{get;set;}
        // Идентификатор канала
        public string Id { get; set; }
        // Фаза канала(ФА,ФБ,ФЦ, A, B ,C)
        public string Phase { get; set; }
        // Computer Component Label for Monitored Asset(компонент присоеденения, оборудования РЗА и автоматики).
        // Должно быть уникальным для одного терминала
        public string CCBM { get { return _ccbm; } set { _ccbm = value; } }
        #region  Приватные переменные
        private string _ccbm;
        #endregion
    }
    #endregion

    #region AnalogChannelConfig
    public class AnalogChannelConfig : BaseChannelConfig {

        // Единица измерения(в версии C37.111-1999 - строка 7 или 10 символов, c 2002 - 2 символа)
        public string Unit { get; set; }

        public double MulFactor { get; set; }

        public double A { get; set; }                         // Коэффициент А в линейной функции
        public double B { get; set; }                         // Коэффициент В в линейной функции
        public double Skew { get; set; }                      // Задержка сигнала по сравнению с общим временем([микросекунды])
        public int Min { get; set; }                       // Минимально возможное значение в файле данных DAT (в текущих единицах)
        public int Max { get; set; }                       // Максимально возможное значение в файле данных DAT (в текущих единицах).
        public double Primary { get; set; }                    // Коэффициент трансформации источника сигнала
        public double Secondary { get; set; }                  // Коэффициент трансформации источника сигнала
        public bool IsSecondary { get; set; }                   // Являются ли primary и secondary первичной или вторичной обмоткой трансофрматора.
        #region Конструкторы

        public AnalogChannelConfig() {
            SetDefaultValues();
        }
        // Конструктор копирования
        public AnalogChannelConfig(AnalogChannelConfig val) {
            IsEnabled = val.IsEnabled;
            Index = val.Index;
            Id = val.Id;
            Phase = val.Phase;
            CCBM = val.CCBM;
            Unit = val.Unit;
            MulFactor = val.MulFactor;
            A = val.A;
            B = val.B;
            Skew = val.Skew;
            Min = val.Min;
            Max = val.Max;
            Primary = val.Primary;
            Secondary = val.Secondary;
            IsSecondary = val.IsSecondary;
        }

        // Конструктор из строки(аналоговый канал)
        public AnalogChannelConfig(string ln, int rev) {
            try {
                string[] subStrings = ln.Split(new char[] { ',' });
                IsEnabled = true;
                Index = UInt32.Parse(subStrings[0]);
                Id = subStrings[1];
                Phase = subStrings[2];
                CCBM = subStrings[3];
                Unit = subStrings[4];
                // A unit longer than one character has its first character taken as a prefix: "kV"
                // gives 1000, "mA" gives 0.001, "MV" gives 1e6.
                MulFactor = Multiplicator(Unit);
                A = double.Parse(subStrings[5], CultureInfo.InvariantCulture);
                B = double.Parse(subStrings[6], CultureInfo.InvariantCulture);
                Skew = double.Parse(subStrings[7], CultureInfo.InvariantCulture);
                Min = int.Parse(subStrings[8]);
                Max = int.Parse(subStrings[9]);
                // Revisions after 1998 carry primary, secondary and the P/S flag in fields 10 to
                // 12; older lines stop at field 9, so the ratio defaults to 1:1.
                if (rev > 1998) {
                    Primary = double.Parse(subStrings[10], CultureInfo.InvariantCulture);
                    Secondary = double.Parse(subStrings[11], CultureInfo.InvariantCulture);
                    IsSecondary = subStrings[12].ToUpper() == "S";
                    if (!IsSecondary) {
                        // For primary-referenced channels A is rescaled by secondary/primary; with
                        // 1000 primary and 100 secondary, A of 2 becomes 0.2.
                        A *= Secondary / Primary;
                    }
                } else {
                    Primary = Secondary = 1; IsSecondary = true;
                }
            } catch (Exception ) {
                throw;
            }
        }
        #endregion
        #region Методы
        // Установка стандартных значений
        private void SetDefaultValues() {
            IsEnabled = true;
            Index = 0;
            Id = string.Empty;
            Phase = string.Empty;
            CCBM = string.Empty;
            Unit = "V";
            MulFactor = 1;
            A = 1; B = 0; Skew = 0;
            Min = -32700;
            Max = 32700;
            Primary = Secondary = 1;
            IsSecondary = true;
        }

        private double Multiplicator(string unit) {
            if (unit.Length > 1) {
                unit = unit.Remove(unit.Length - 1);
                // Only lowercase "m" means milli and only uppercase "M" means mega; "k" matches
                // either case.
                return unit == "m" ? 0.001 : unit.ToUpper() == "K" ? 1e3 : unit == "M" ? 1e6 : 1;
            } else {
                return 1;
            }
        }
        #endregion

        #region Переопределение базовых методов
        public override string ToString() {
            try {
                // Six decimals at most, with the invariant culture, so the written configuration
                // stays parseable by the constructor above.
                // Primary-referenced channels are written with A as it stood before the rescale on parsing.
                string a = (IsSecondary ? A : A * Primary / Secondary).ToString("#0.######", CultureInfo.InvariantCulture);
                string b = B.ToString("#0.######", CultureInfo.InvariantCulture);
                string skew = Skew.ToString("#0.######", CultureInfo.InvariantCulture);
                string primary = Primary.ToString("#0.######", CultureInfo.InvariantCulture);
                string secondary = Secondary.ToString("#0.######", CultureInfo.InvariantCulture);
                return string.Format("{0:d},{1},{2},{3},{4},{5},{6},{7},{8:d},{9:d},{10},{11},{12}",
                Index, Id, Phase, CCBM, Unit, a, b, skew, Min, Max, primary, secondary, IsSecondary ? "S" : "P");
            } catch (Exception ) {
                return string.Empty;
            }
        }
        #endregion
    }
    #endregion
    #region BinaryChannelConfig
    public class BinaryChannelConfig : BaseChannelConfig {

        public int NS { get; set; }        // Нормальное состояние двоичного канала.
        #region Конструкторы

        public BinaryChannelConfig() {
            SetDefaultValues();
        }

        // Конструктор копирования
        public BinaryChannelConfig(BinaryChannelConfig val) {
            IsEnabled = val.IsEnabled;
            Index = val.Index;
            Id = val.Id;
            Phase = val.Phase;
            CCBM = val.CCBM;
            NS = val.NS;
        }

        // Конструктор из строки(двоичный канал) 
        public BinaryChannelConfig(string ln, int rev) {
            // разбираем строку
            try {
                string[] subStrings = ln.Split(',');
                IsEnabled = true;
                Index = UInt32.Parse(subStrings[0]);
                Id = subStrings[1];
                // The 1999 binary line has phase and component fields before the normal state; the
                // older layout has the normal state third.
                if (rev > 1998) {
                    Phase = subStrings[2];
                    CCBM = subStrings[3];
                    NS = int.Parse(subStrings[4]);
                } else {
                    NS = int.Parse(subStrings[2]);
                    CCBM = Phase = string.Empty;
                }
            } catch (Exception ) {
                throw;
            }
        }
        #endregion
        #region Методы
        // Установка стандартных значений
        private void SetDefaultValues() {
            IsEnabled = true;
            Index = 0;
            Id = string.Empty;
            Phase = string.Empty;
            CCBM = string.Empty;
            NS = 0;
        }
        #endregion

        public override string ToString() {
            try {
                return string.Format("{0:d},{1},{2},{3},{4:d}", Index, Id, Phase, CCBM, NS);
            } catch (Exception ) {
                return string.Empty;
            }
        }
    }
    #endregion
}

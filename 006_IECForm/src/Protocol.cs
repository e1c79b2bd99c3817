namespace IECForm
{
    /// <summary>
    /// Метки полей исходящего GOOSE в пакете правил 0xA20 (GooseOutPackets).
    /// Каждая метка идёт перед своим значением, в порядке следования полей в пакете.
    /// </summary>
    internal static class Protocol
    {
        /// <summary>
        /// The sixteen tags fill 0xE0 to 0xEF with no gaps, in the same order as the fields in the
        /// packet. Changing one value changes the packet layout it marks.
        /// </summary>
        public const byte GoPro = 0xE0;          //начало GOOSE: MAC, порт, VLAN, AppID
        public const byte GoPrCtrlRef = 0xE1;    //ссылка на управляющий блок
        public const byte GoPrDataSet = 0xE2;    //ссылка на набор данных
        public const byte GoPrAppId = 0xE3;      //GoID
        public const byte GoProt = 0xE4;         //признак Test
        public const byte GoPrConfRev = 0xE5;    //версия конфигурации
        public const byte GoPrnds = 0xE6;        //ndsCom
        public const byte GoPrOnd = 0xE7;        //структуры
        public const byte GoPrOcont = 0xE8;      //типы контактов
        public const byte GoPrOstval = 0xE9;     //позиция stVal
        public const byte GoPrOqual = 0xEA;      //позиция качества
        /// <summary>
        /// Unlike the tags around it, this one comes before the quality value itself, not before
        /// its position.
        /// </summary>
        public const byte GoProQtime = 0xEB;     //значение качества
        public const byte GoProUTCtime = 0xEC;   //позиция метки времени
        public const byte GoPromintime = 0xED;   //минимальное время повтора
        public const byte GoPromaxtime = 0xEE;   //максимальное время повтора
        public const byte GoPromulti = 0xEF;     //множитель
    }
}

using System;                   //Стандартный класс
using System.Collections.Generic;   //Коллекции
using System.Linq;                  //Linq
using System.Text;                  //Кодировки
using System.Xml.Linq;              //Linq for XML

namespace IECForm
{
    /// <summary>
    /// Базовый класс пакета для приема GOOSE или аналоговых данных
    /// </summary>
    public class BasePacket
    {
        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="MAC">адрес компа</param>
        /// <param name="isEmbeddedPlatform">Встроенная МП (!=null)</param>
        public BasePacket(string MAC, bool isEmbeddedPlatform = false)
        {
            // The MAC string is stored as given and only written into the packet header by
            // GetDataArray.
            this.compMAC = MAC;
            this.IsEmbeddedPlatform = isEmbeddedPlatform;
        }
        /// <summary>
        /// MAC-адрес ПК
        /// </summary>
        protected string compMAC;
        /// <summary>
        /// Получить Vlan
        /// </summary>
        /// <param name="priority">Риоритет</param>
        /// <param name="id">Идентификатор Vlan</param>
        /// <param name="tagged">признак теггированного vlan</param>
        /// <returns></returns>
        protected ushort GetVLan(byte priority, ushort id, bool tagged = false)
        {
            // Type VLAN 0x8100. Priority - 3 bit. VLAN id - 12 bit.
            if (tagged)
                return (ushort)((priority << 13) | id | 4096);
            else
                return (ushort)((priority << 13) | id);
        }
        /// <summary>
        /// Номер интерфейса для передачи пакета.  0 - по умолчанию
        /// </summary>
        /// <param name="byPortNum">Номер порта</param>
        /// <returns></returns>
        protected byte GetActiveIntefaceNum(byte byPortNum)
        {
            //ETH1,ETH2,ETH3,ETH4,BR1,BR2
            /*	1. ε=0 – ETH1;
                2. ε=1 – ETH2;
                3. ε=2 – ETH3;
                4. ε=3 – ETH4;
                5. ε=4 – BR1(switch) ;  - не поддерживается
                6. ε=5 – BR2(switch) .  - не поддерживается*/
            try
            {
                //Если конфиг не открыт, то по умолчанию
                if (rootXElement == null)
                    return 0;
                //Определение пакета
                _attr = rootXElement.Element("Ret61850").Attribute("NetworkInterfaces");
                if (_attr == null)
                    return 0;
                // The entries are indexed by port number. A port past the end of the list falls
                // back to the first entry.
                string[] NetInterfaceArray = _attr.Value.Split(Constants.InterfaceSpliter);
                if (byPortNum >= NetInterfaceArray.Length)
                    byPortNum = 0;
                string strInterface = NetInterfaceArray[byPortNum];
                if (strInterface.Length < 1)
                    return 0;
                // "ETHn" returns n unchanged and "BRn" returns n + 5. For example, "ETH2" gives 2
                // and "BR1" gives 6.
                if (strInterface.StartsWith("ETH"))
                    return Convert.ToByte(strInterface.Replace("ETH", String.Empty));
                else if (strInterface.StartsWith("BR"))
                    return (byte)(Convert.ToByte(strInterface.Replace("BR", String.Empty)) + 5);
                return 0;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// признак того, что двухбитный как однобитный
        /// </summary>
        protected bool IsDoubleAsSingle
        {
            get
            {
                // A missing attribute or a value that is not a boolean gives false. A missing
                // GOOSEIn element throws here and also gives false.
                try
                {
                    _attr = rootXElement.Element("GOOSEIn").Attribute("DoubleBitAsSP");
                    return _attr == null || !bool.TryParse(_attr.Value, out _boVal) ? false : _boVal;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// признак встроенной МП
        /// </summary>
        protected bool IsEmbeddedPlatform
        {
            get { return fy; }
            set { fy = value; }
        }
        /// <summary>
        /// функциональность вывода входов от Ретома
        /// </summary>
        protected bool IOFromRetom
        {
            get
            {
                try
                {
                    // The embedded platform always reports true, whatever the config says.
                    if (IsEmbeddedPlatform)
                        return true;
                    // A missing attribute gives false, but a missing Parameters element throws and
                    // falls into the catch, which gives true.
                    _attr = rootXElement.Element("Parameters").Attribute("IOFromRetom");
                    return _attr == null || !bool.TryParse(_attr.Value, out _boVal) ? false : _boVal;
                }
                catch
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// возвращение настоящего GOOSE-номера контакта для программирования МК
        /// </summary>
        /// <param name="byContNum"></param>
        /// <returns></returns>
        protected byte GetContNum(byte byContNum)
        {
            //255 - не установлен
            //0-31 - конкретные входы
            //32-39 - внешние входы 1 - 12
            //чтобы обработать в идее внешние входы расположенные от 0 - 11, сдвигаем из
            if (byContNum == Constants.UnsetContactNum)//если TC7 то не изменяем!!!
                return byContNum;
            else if (byContNum < Constants.MaxExtInContNum)
                return (byte)(byContNum + Constants.MaxInContNum);
            return (byte)(byContNum - Constants.MaxExtInContNum);
        }
        /// <summary>
        /// XML-представление конфига для парсинга при обработке настроек пакета
        /// </summary>
        protected XElement rootXElement;
        /// <summary>
        /// Вспомогательная переменная для работы со свойствами XML
        /// </summary>
        XAttribute _attr;
        /// <summary>
        /// Вспомогательная переменная для работы со свойствами XML
        /// </summary>
        bool _boVal;
        /// <summary>
        /// Доп вспомогательная переменная для работы со свойствами XML (встроенная МП)
        /// </summary>
        bool fy;
    }
}

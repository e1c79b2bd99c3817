/*
 * Holds the settings of one networked device. It is built from a received byte packet, from an XML
 * element or by copying another instance, and it can be written back to XML. The byte constructor
 * picks one of two layouts: LoadDeviceForOldRules reads fixed offsets, and LoadDeviceForNewRules
 * walks tag-length-value records. The tag numbers here mean different fields than in
 * RetomParams.FromNewRules: 0xF4 is the IP address here but the device status there. Most fields
 * live in RetomParams; this class adds the IP address, mask, type string and RulesType. Equals, ==
 * and != compare the loaded values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Net;
using System.Net.NetworkInformation;

namespace IECForm
{
    //Класс с параметрами РЕТОМ-61850
    public class Ret61850Params : RetomParams
    {
        private IPAddress m_ipAddr;
        private IPAddress m_ipMask;
        private string m_strType;
        private byte m_byRulesType;     //0 - старые, 1 - новые правила
        public IPAddress IPAddress { get { return m_ipAddr; } set { this.m_ipAddr = value; } }
        public IPAddress SubNetMask { get { return m_ipMask; } set { this.m_ipMask = value; } }
        public string Type { get { return m_strType; } set { this.m_strType = value; } }
        public byte RulesType { get { return m_byRulesType; } set { this.m_byRulesType = value; } }
        //Максимальное кол-во интерфейсов - 8

        //Конструктор по умолчанию - пустые значения
        public Ret61850Params()
        {
            // IPAddress.None and IPAddress.Broadcast are both 255.255.255.255. The lists start
            // empty, so code reading them after this constructor needs no null check.
            Version = "1.0.0.0";
            DeviceMAC = PhysicalAddress.None;
            CompMAC = PhysicalAddress.None;
            Number = 0;
            IPAddress = IPAddress.None;
            SubNetMask = IPAddress.Broadcast;
            DeviceStatus = 0;
            NapatechStatus = 0;
            EthInterfaces = new List<byte>();
            BridgeInterfaces = new List<byte>();
            InterFaces = string.Empty;
            Type = string.Empty;
            RulesType = 0;
            Status = 1;
        }
        /// <summary>
        /// Reads a fixed layout. Status is at byte 8, the device MAC at 9–14, the IP at 15–18, the
        /// mask at 19–22 and the computer MAC at 27–32. An ASCII type runs from 33 up to the tail.
        /// Counted from the end, the tail holds a 4-byte big-endian Number, 4 version bytes and num
        /// interface bytes. No try block guards this method, so a short array throws out of the
        /// constructor. EthInterfaces and BridgeInterfaces are not set here.
        /// </summary>
        private void LoadDeviceForOldRules(byte[] arrData)
        {
            //Статус
            Status = arrData[8];
            //Максимально 8 интерфейсов (2 eth + 6 bridge)
            byte num = Constants.MaxNetworInterfaceNums;
            byte[] buffInt = new byte[6];
            //MAC
            Array.Copy(arrData, 9, buffInt, 0, 6);
            DeviceMAC = new PhysicalAddress(buffInt);
            buffInt = new byte[6];
            Array.Copy(arrData, 27, buffInt, 0, 6);
            CompMAC = new PhysicalAddress(buffInt);
            byte[] bufferInt = new byte[4];
            //IP
            Array.Copy(arrData, 15, bufferInt, 0, 4);
            IPAddress = new IPAddress(bufferInt);
            //Маска
            Array.Copy(arrData, 19, bufferInt, 0, 4);
            SubNetMask = new IPAddress(bufferInt);
            //Тип
            byte[] bufferStr = new byte[arrData.Length - 33 - 8 - num];
            Array.Copy(arrData, 33, bufferStr, 0, bufferStr.Length);
            Type = Encoding.ASCII.GetString(bufferStr);
            //Кол-во устройств
            bufferInt = new byte[4];
            Array.Copy(arrData, arrData.Length - 8 - num, bufferInt, 0, 4);
            // The bytes are reversed before BitConverter so the first wire byte is the most
            // significant on a little-endian host: bytes 00 00 01 02 give 258.
            bufferInt = bufferInt.Reverse().ToArray();
            Number = BitConverter.ToUInt32(bufferInt, 0);
            //Версия устройства
            Array.Copy(arrData, arrData.Length - 4 - num, bufferInt, 0, 4);
            bufferInt = bufferInt.ToArray<byte>();
            Version = bufferInt[0] + "." + bufferInt[1] + "." + bufferInt[2] + "." + bufferInt[3];
            //Интерфейсы
            byte[] bufferInterFace = new byte[Constants.MaxNetworInterfaceNums];
            Array.Copy(arrData, arrData.Length - num, bufferInterFace, 0, num);
            InterFaces = NetworkInterFaces.GetInterfaces(bufferInterFace);
            RulesType = 0;
        }
        /// <summary>
        /// Walks records from offset 4, each made of a tag byte, a length byte and that many value
        /// bytes. A tag below 0xF0 stops the walk and returns with Status still 0 and RulesType
        /// unchanged. Unknown tags from 0xF0 up are skipped by their length. Status and RulesType
        /// become 1 only when the walk reaches the end of the array. Any out-of-range read or short
        /// value throws, and the catch sets Status to 0.
        /// </summary>
        private void LoadDeviceForNewRules(byte[] arrData)
        {
            try
            {
                Status = 0;
                // New lists are made so the 0xF8 record appends to empty ones.
                EthInterfaces = new List<byte>();
                BridgeInterfaces = new List<byte>();
                int i = 4;
                do
                {
                    byte tag = arrData[i]; ++i;
                    if (tag < 0xF0) return;
                    byte len = arrData[i]; ++i;
                    byte[] arr = new byte[len];
                    Array.Copy(arrData, i, arr, 0, arr.Length);
                    i += arr.Length;
                    switch (tag)
                    {
                        case 0xF0:
                            for (int ind = 0; ind < arr.Length; ++ind)
                            {
                                Version += arr[ind].ToString();
                                if (ind < arr.Length - 1) Version += ".";
                            }
                            break;
                        case 0xF1: DeviceMAC = new PhysicalAddress(arr); break;
                        case 0xF2: CompMAC = new PhysicalAddress(arr); break;
                        // Uses the same byte reversal as the old layout. A value shorter than 4
                        // bytes throws and ends the load with Status 0.
                        case 0xF3: Number = BitConverter.ToUInt32(arr.Reverse().ToArray(), 0); break;
                        case 0xF4: IPAddress = new IPAddress(arr); break;
                        case 0xF5: SubNetMask = new IPAddress(arr); break;
                        // Only the first value byte is used; an empty value throws.
                        case 0xF6: DeviceStatus = arr[0]; break;
                        case 0xF7: NapatechStatus = arr[0]; break;
                        case 0xF8:
                            byte ie = 0;
                            // Only a non-empty block is parsed. Otherwise both
                            // lists stay empty and InterFaces is not set.
                            if (arr.Length > 0)
                            {
                                // Reads pairs of kind and number. Kind 0x00 adds to EthInterfaces,
                                // kind 0x01 to BridgeInterfaces, and other kinds are dropped. The
                                // index advances twice per pass, so {0x00, 1, 0x01, 3} gives Eth
                                // [1] and Bridge [3]. An odd length reads past the end and throws.
                                do
                                {
                                    byte tag1 = arr[ie];
                                    byte num = arr[++ie];
                                    if (tag1 == 0x00) EthInterfaces.Add(num);
                                    if (tag1 == 0x01) BridgeInterfaces.Add(num);
                                } while (++ie < arr.Length);
                                InterFaces = NetworkInterFaces.GetInterfaces(EthInterfaces, BridgeInterfaces);
                            }
                            break;
                        case 0xF9: Type = Encoding.ASCII.GetString(arr); break;
                    }
                } while (i < arrData.Length);
                Status = 1;
                RulesType = 1;
            }
            catch
            { Status = 0; }
        }
        //Конструктор для байтов
        public Ret61850Params(byte[] arrData, bool boNewRules)
        {
            // The caller decides the layout. The base RetomParams() constructor runs first and
            // sets nothing, so fields the chosen layout does not touch stay null or 0.
            if (boNewRules) LoadDeviceForNewRules(arrData);
            else LoadDeviceForOldRules(arrData);
        }
        //Конструктор копированя
        public Ret61850Params(Ret61850Params val)
        {
            // The lists get new copies; every other field is assigned directly. A null source or a
            // null source list throws, and the catch sets Status to 0, leaving the later fields
            // unset. SynchStatus, Time, ParamsType and IsAssotiation are not copied.
            try
            {
                DeviceMAC = val.DeviceMAC;
                CompMAC = val.CompMAC;
                IPAddress = val.IPAddress;
                SubNetMask = val.SubNetMask;
                Type = val.Type;
                Version = val.Version;
                Number = val.Number;
                DeviceStatus = val.DeviceStatus;
                NapatechStatus = val.NapatechStatus;
                EthInterfaces = new List<byte>(val.EthInterfaces);
                BridgeInterfaces = new List<byte>(val.BridgeInterfaces);
                InterFaces = val.InterFaces;
                Status = val.Status;
                RulesType = val.RulesType;
            }
            catch { Status = 0; }
        }
        //Конструктор из XML элемента
        public Ret61850Params(XElement el)
        {
            try
            {
                if (el == null)
                    return;
                XAttribute attr = el.Attribute("MAC");
                DeviceMAC = attr == null ? PhysicalAddress.None : PhysicalAddress.Parse(attr.Value);
                attr = el.Attribute("MACComp");
                CompMAC = attr == null ? PhysicalAddress.None : PhysicalAddress.Parse(attr.Value);
                attr = el.Attribute("IP");
                IPAddress addr;
                IPAddress = attr == null || !IPAddress.TryParse(attr.Value, out addr) ? IPAddress.None : addr;
                attr = el.Attribute("SUBNET");
                SubNetMask = attr == null || !IPAddress.TryParse(attr.Value, out addr) ? IPAddress.Any : addr;
                attr = el.Attribute("Type");
                Type = attr == null ? string.Empty : attr.Value;
                attr = el.Attribute("Version");
                Version = attr == null ? "1.0.0.0" : attr.Value;
                attr = el.Attribute("Num");
                UInt32 num;
                Number = attr == null || !UInt32.TryParse(attr.Value, out num) ? 0 : num;
                attr = el.Attribute("NetworkInterfaces");
                InterFaces = attr == null ? NetworkInterFaces.GetInterfaceName(0, 0) : attr.Value;
                // The interface lists are rebuilt from the name string. Names starting with ETH or
                // BR are kept, keyed by their last character parsed as a digit, and sorted. With
                // ETH1, BR2, ETH0 joined by the splitter, EthInterfaces is [0, 1] and
                // BridgeInterfaces is [2]. ETH10 would give 0, and a non-digit last character
                // throws.
                EthInterfaces = InterFaces.Split(Constants.InterfaceSpliter).Where(el2 => el2.StartsWith("ETH")).OrderBy(el2 => Byte.Parse(el2.Substring(el2.Length - 1))).Select(el2 => Byte.Parse(el2.Substring(el2.Length - 1))).ToList();
                BridgeInterfaces = InterFaces.Split(Constants.InterfaceSpliter).Where(el2 => el2.StartsWith("BR")).OrderBy(el2 => Byte.Parse(el2.Substring(el2.Length - 1))).Select(el2 => Byte.Parse(el2.Substring(el2.Length - 1))).ToList();

                attr = el.Attribute("Ethernet");
                byte bynum;
                // The Ethernet attribute carries NapatechStatus, matching what GetXElement writes.
                if (attr == null || !byte.TryParse(attr.Value, out bynum)) NapatechStatus = 0;
                else NapatechStatus = bynum;
                attr = el.Attribute("RulesType");
                if (attr == null || !byte.TryParse(attr.Value, out bynum)) RulesType = 0;
                else RulesType = bynum;
                Status = 1;
            }
            catch { Status = 0; }
        }
        //Формирование XML элемента
        public XElement GetXElement()
        {
            // Writes the attributes the XElement constructor reads, so a round trip restores the
            // same values except DeviceStatus, which is not written. XAttribute rejects a null
            // value, so Type, Version and InterFaces must be set before calling.
            return new XElement("Ret61850",
                new XAttribute("MAC", GetMACstr()),
                new XAttribute("MACComp", GetMACCompStr()),
                new XAttribute("IP", this.IPAddress.ToString()),
                new XAttribute("SUBNET", this.SubNetMask.ToString()),
                new XAttribute("Type", this.Type),
                new XAttribute("Num", this.Number.ToString()),
                new XAttribute("Version", this.Version),
                new XAttribute("NetworkInterfaces", this.InterFaces),
                new XAttribute("Ethernet", this.NapatechStatus),
                new XAttribute("RulesType", this.RulesType));
        }
        /// <summary>
        /// Updates an existing element in place with the same attributes. Unlike XAttribute,
        /// SetAttributeValue removes an attribute when given null. A null element is ignored, and
        /// any exception is reported in a message box instead of being thrown.
        /// </summary>
        public void SetXml(XElement el)
        {
            try
            {
                if (el == null)
                    return;
                el.SetAttributeValue("MAC", GetMACstr());
                el.SetAttributeValue("MACComp", GetMACCompStr());
                el.SetAttributeValue("IP", this.IPAddress.ToString());
                el.SetAttributeValue("SUBNET", this.SubNetMask.ToString());
                el.SetAttributeValue("Type", this.Type);
                el.SetAttributeValue("Num", this.Number.ToString());
                el.SetAttributeValue("Version", this.Version);
                el.SetAttributeValue("NetworkInterfaces", this.InterFaces);
                el.SetAttributeValue("Ethernet", this.NapatechStatus.ToString());
                el.SetAttributeValue("RulesType", this.RulesType.ToString());
            }
            catch { MessageBox.Show("Ошибка формирования данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }
        //Проверка на равенство MAC 
        public static bool IsEqualMAC(Ret61850Params Val1, Ret61850Params Val2)
        {
            // Only DeviceMAC decides the result. Either argument being null gives false, and
            // object.Equals treats two null MACs as equal.
            if ((Val1 == null) || (Val2 == null)) return false;
            if (!object.Equals(Val1.DeviceMAC, Val2.DeviceMAC)) return false;
            return true;
        }
        public string GetMACstr()
        {
            return NetworkUtils.GetMACStr(this.DeviceMAC);
        }
        public string GetMACCompStr()
        {
            return NetworkUtils.GetMACStr(this.CompMAC);
        }
        //Методы отвечающие за равенство объектов классов
        public override bool Equals(object obj)
        {
            // Compares this class's fields plus the shared ones, but not SynchStatus, Time,
            // IsAssotiation, ParamsType or the interface lists. A null DeviceMAC, CompMAC,
            // IPAddress or SubNetMask on the other object makes its Equals call throw, and the
            // catch returns false.
            try
            {
                if (obj == null) return false;
                if (!(obj is Ret61850Params)) return false;
                if (((Ret61850Params)obj).Version != this.Version) return false;
                if (!((Ret61850Params)obj).DeviceMAC.Equals(this.DeviceMAC)) return false;
                if (!((Ret61850Params)obj).CompMAC.Equals(this.CompMAC)) return false;
                if (((Ret61850Params)obj).Number != this.Number) return false;
                if (!((Ret61850Params)obj).IPAddress.Equals(this.IPAddress)) return false;
                if (!((Ret61850Params)obj).SubNetMask.Equals(this.SubNetMask)) return false;
                if (((Ret61850Params)obj).DeviceStatus != this.DeviceStatus) return false;
                if (((Ret61850Params)obj).NapatechStatus != this.NapatechStatus) return false;
                if (((Ret61850Params)obj).InterFaces != this.InterFaces) return false;
                if (((Ret61850Params)obj).Type != this.Type) return false;
                if (((Ret61850Params)obj).RulesType != this.RulesType) return false;
                if (((Ret61850Params)obj).Status != this.Status) return false;
                return true;
            }
            catch { return false; }
        }
        /// <summary>
        /// Returns the hash from RetomParams.GetHashCode, which in turn returns object's hash.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public static bool operator ==(Ret61850Params val1, Ret61850Params val2)
        {
            // ReferenceEquals keeps this operator from calling itself. Two nulls are equal;
            // exactly one null is not.
            if (object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null)) return true;
            if (object.ReferenceEquals(val1, null) || object.ReferenceEquals(val2, null)) return false;
            return val1.Equals(val2);
        }
        public static bool operator !=(Ret61850Params val1, Ret61850Params val2)
        {
            if (object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null)) return false;
            if (object.ReferenceEquals(val1, null) && !object.ReferenceEquals(val2, null)) return true;
            // When val1 is non-null and val2 is null, Equals(null) returns false, so the result is
            // true.
            return !val1.Equals(val2);
        }
    }
}

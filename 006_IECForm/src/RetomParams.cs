/*
 * Holds the state of a device as reported in a byte packet, and is the base that Ret61850Params
 * extends. The byte constructor picks the layout by length. Arrays of more than 25 bytes go to
 * FromNewRules, which walks tag-length-value records; shorter ones go to FromOldRules, which reads
 * fixed offsets. Each parser sets ParamsType to the layout it used and Status to 1 on success, or
 * leaves Status at 0 otherwise. Equals and the == and != operators compare the reported values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Net.NetworkInformation;

namespace IECForm
{
    //Класс с параметрами РЕТОМ-61850
    public class RetomParams
    {
        private string m_strVersion;
        private PhysicalAddress m_macDevice;
        private PhysicalAddress m_macComputer;
        private UInt32 m_uiNumber;
        private byte m_byStatusDevice;      //Статус устройства - включен/выключен
        private byte m_byStatusNapatech;        //Какие правила загружены в устройстве
        private byte m_byStatusSinhro;
        private List<byte> m_liEth;
        private List<byte> m_liBridge;
        private string m_strInterfaces;
        private byte m_byParamsType;
        private byte m_byStatus;
        private bool m_boIsAssotiation;
        private string m_strTime;
        public string Version { get { return m_strVersion; } set { this.m_strVersion = value; } }
        public PhysicalAddress DeviceMAC { get { return m_macDevice; } set { this.m_macDevice = value; } }
        public PhysicalAddress CompMAC { get { return m_macComputer; } set { this.m_macComputer = value; } }
        public UInt32 Number { get { return m_uiNumber; } set { this.m_uiNumber = value; } }
        public byte DeviceStatus { get { return m_byStatusDevice; } set { this.m_byStatusDevice = value; } }
        public byte NapatechStatus { get { return m_byStatusNapatech; } set { this.m_byStatusNapatech = value; } }
        public byte SynchStatus { get { return m_byStatusSinhro; } set { this.m_byStatusSinhro = value; } }
        public List<byte> EthInterfaces { get { return m_liEth; } set { this.m_liEth = value; } }
        public List<byte> BridgeInterfaces { get { return m_liBridge; } set { this.m_liBridge = value; } }
        public string InterFaces { get { return m_strInterfaces; } set { this.m_strInterfaces = value; } }
        public byte ParamsType { get { return m_byParamsType; } set { this.m_byParamsType = value; } }
        public byte Status { get { return m_byStatus; } set { this.m_byStatus = value; } }
        public bool IsAssotiation { get { return m_boIsAssotiation; } set { this.m_boIsAssotiation = value; } }
        public string Time { get { return m_strTime; } set { this.m_strTime = value; } }

        //Максимальное кол-во интерфейсов - 8

        //Разбор данных для старых правил
        private void FromOldRules(byte[] arrData)
        {
            try
            {
                DeviceStatus = arrData[10];
                Version = arrData[11] + "." + arrData[12] + "." + arrData[13] + "." + arrData[14];
                //Максимально 8 интерфейсов (2 eth + 6 bridge)
                byte num = Constants.MaxNetworInterfaceNums;
                byte[] bufferInterFace = new byte[num];
                Array.Copy(arrData, arrData.Length - num, bufferInterFace, 0, num);
                InterFaces = NetworkInterFaces.GetInterfaces(bufferInterFace);
                ParamsType = 0;
                Status = 1;
                IsAssotiation = false;
            }
            catch { Status = 0; IsAssotiation = false; }
        }
        /// <summary>
        /// Walks records from offset 4, each made of a tag byte, a length byte and the value. Here
        /// 0xF4 is DeviceStatus, 0xF6 the interface pairs, 0xF7 SynchStatus and 0xF8 Time as ASCII.
        /// A tag below 0xF0 returns with Status 0 and ParamsType unchanged. Status becomes 1 only
        /// when the walk reaches the end of the array.
        /// </summary>
        private void FromNewRules(byte[] arrData)
        {
            try
            {
                Status = 0;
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
                        // The value is big-endian on the wire and is reversed so that, on a
                        // little-endian host, bytes 00 00 01 02 give 258. A value shorter than 4
                        // bytes throws.
                        case 0xF3: Number = BitConverter.ToUInt32(arr.Reverse().ToArray(), 0); break;
                        case 0xF4: DeviceStatus = arr[0]; break;
                        case 0xF5: NapatechStatus = arr[0]; break;
                        case 0xF6:
                            byte ije = 0;
                            // Reads kind/number pairs, stepping the index twice per pass: {0x00,
                            // 1, 0x01, 3} gives Eth [1] and Bridge [3]. An empty or odd-length
                            // value reads past its end and throws, ending the load with Status 0.
                            do
                            {
                                byte tag1 = arr[ije];
                                byte num = arr[++ije];
                                if (tag1 == 0x00) EthInterfaces.Add(num);
                                if (tag1 == 0x01) BridgeInterfaces.Add(num);
                            } while (++ije < arr.Length);
                            InterFaces = NetworkInterFaces.GetInterfaces(EthInterfaces, BridgeInterfaces);
                            break;
                        case 0xF7: SynchStatus = arr[0]; break;
                        case 0xF8: Time = Encoding.ASCII.GetString(arr); break;
                    }
                } while (i < arrData.Length);
                ParamsType = 1;
                IsAssotiation = false;
                Status = 1;
            }
            catch { IsAssotiation = false; Status = 0; }
        }
        /// <summary>
        /// Leaves every field at its default: strings, MACs and lists are null, and the byte and
        /// number fields are zero.
        /// </summary>
        public RetomParams() { }
        //Конструктор для байтов
        public RetomParams(byte[] arrData)
        {
            // Length alone picks the layout: a 26-byte array is parsed as new rules and a 25-byte
            // one as old rules. A null array throws here, outside the parsers' catch blocks.
            if (arrData.Length > 25) FromNewRules(arrData);
            else FromOldRules(arrData);
        }
        //Конструктор копированя
        public RetomParams(RetomParams val)
        {
            // ParamsType is not copied. Null source lists stay null in the copy, and
            // FromOldRules never sets them.
            Number = val.Number;
            Version = val.Version;
            SynchStatus = val.SynchStatus;
            DeviceMAC = val.DeviceMAC; CompMAC = val.CompMAC;
            DeviceStatus = val.DeviceStatus;
            NapatechStatus = val.NapatechStatus;
            EthInterfaces = val.EthInterfaces == null ? null : new List<byte>(val.EthInterfaces);
            BridgeInterfaces = val.BridgeInterfaces == null ? null : new List<byte>(val.BridgeInterfaces);
            InterFaces = val.InterFaces;
            IsAssotiation = val.IsAssotiation;
            Status = val.Status;
            Time = val.Time;
        }
        /// <summary>
        /// Compares neither the interface lists nor ParamsType. A null DeviceMAC or CompMAC
        /// compares equal only to a null one.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                if (obj == null) return false;
                if (!(obj is RetomParams)) return false;
                if (((RetomParams)obj).Number != Number) return false;
                if (((RetomParams)obj).Version != Version) return false;
                if (((RetomParams)obj).SynchStatus != SynchStatus) return false;
                if (!object.Equals(((RetomParams)obj).DeviceMAC, DeviceMAC)) return false;
                if (!object.Equals(((RetomParams)obj).CompMAC, CompMAC)) return false;
                if (((RetomParams)obj).DeviceStatus != DeviceStatus) return false;
                if (((RetomParams)obj).NapatechStatus != NapatechStatus) return false;
                if (((RetomParams)obj).InterFaces != InterFaces) return false;
                if (((RetomParams)obj).IsAssotiation != IsAssotiation) return false;
                if (((RetomParams)obj).Status != Status) return false;
                if (((RetomParams)obj).Time != Time) return false;
                return true;
            }
            catch { return false; }
        }
        public override int GetHashCode()
        {
            // Returns object's reference-based hash, not one derived from the fields Equals
            // compares.
            return base.GetHashCode();
        }
        public static bool operator ==(RetomParams val1, RetomParams val2)
        {
            // Casting to object makes == a plain null test and keeps this operator from calling
            // itself. The XOR is true when exactly one side is null.
            if (((object)val1 == null) && ((object)val2 == null)) return true;
            else if (((object)val1 == null) ^ ((object)val2 == null)) return false;
            else return val1.Equals(val2);
        }
        public static bool operator !=(RetomParams val1, RetomParams val2)
        {
            // Gives the negation of ==: two nulls give false, and exactly one null gives true.
            if (((object)val1 == null) && ((object)val2 == null)) return false;
            else if (((object)val1 == null) ^ ((object)val2 == null)) return true;
            else return !val1.Equals(val2);
        }
    }
}

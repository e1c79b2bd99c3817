/*
 * Holds enumerations and string constants shared across the program: a rule-type code, a
 * network-card mode, an Ethernet or bridge choice, and a static class of tag-like names, boolean
 * literals, a caption and page file names.
 */
using System;
using System.Xml.Serialization;

namespace IECForm
{
    /// <summary>
    /// Each explicit value equals the number in the member name, with 0 for the first member. The
    /// values are not contiguous, so casting an arbitrary int can give a value with no name.
    /// </summary>
    public enum emSyrefenType : int
    {
        Syrefen61850 = 0,
        Syrefen51 = 51,
        Syrefen52 = 52,
        Syrefen54 = 54,
        Syrefen61 = 61,
        Syrefen62 = 62,
        Syrefen66 = 66,
        Syrefen71 = 71
    }

    /// <summary>
    /// Byte-backed; zero is NotExist, so a default-initialised value reads as absent.
    /// </summary>
    internal enum emNapatechStatus : byte
    {
        NotExist = 0,
        ShiffMode = 1,
        CommonMode = 2
    }

    /// <summary>
    /// Zero is Ethernet, so an unset value defaults to it.
    /// </summary>
    internal enum emEthernetType : byte
    {
        Ethernet = 0,
        Bridge = 1
    }

    /// <summary>
    /// Several strings differ from their member names: MACAddress is "MAC-Address", VLanId is
    /// "VLAN-ID", Number is "Num", Name is lower-case "name" and EthernetStatus is "Ethernet". Code
    /// must match the string values, which are case-sensitive.
    /// </summary>
    internal static class XmlConstants
    {
        public const string Ret61850 = "Ret61850";
        public const string IED = "IED";
        public const string IEDname = "IEDname";
        public const string GOOSEIn = "GOOSEIn";
        public const string GOOSEOut = "GOOSEOut";
        public const string SVIn = "SVIn";
        public const string SVOut = "SVOut";
        public const string SVReg = "SVReg";
        public const string SVBanks = "SVBanks";
        public const string SVFile = "SVFile";
        public const string MAC = "MAC";
        public const string MACComp = "MACComp";
        public const string MACAddress = "MAC-Address";
        public const string VLanId = "VLAN-ID";
        public const string VLanPriority = "VLAN-PRIORITY";
        public const string AppId = "APPID";
        public const string IP = "IP";
        public const string SubNet = "SUBNET";
        public const string Gateway = "GATEWAY";
        public const string Number = "Num";
        public const string Index = "Index"; 
        public const string Version = "Version";
        public const string Type = "Type";
        public const string Enable = "Enable";
        public const string EnableMac = "EnableMac";
        public const string EnableAppId = "EnableAppId";
        public const string EnableGoId = "EnableGoId";
        public const string EnableConfRev = "EnableConfRev";
        public const string Id = "Id";
        public const string EnableOscil = "EnableOscil";
        public const string DoubleBitAsSP = "DoubleBitAsSP";
        public const string AddAppIdAsHex = "AddAppIdAsHex";
        public const string NetworkInterfaces = "NetworkInterfaces";
        public const string EthernetStatus = "Ethernet";
        public const string RulesType = "RulesType";
        public const string PortNum = "PortNum";
        public const string Address = "Address";
        public const string ContNum = "ContNum";
        public const string Rate = "Rate";
        public const string Name = "name";
        /// <summary>
        /// Lower-case text, unlike bool.ToString(), which gives "True" and "False".
        /// </summary>
        public const string True = "true";
        public const string False = "false";
        public const string Parameters = "Parameters";
        public const string NominalValues = "NominalValues";
        public const string Pri = "Pri";
        public const string Sec = "Sec";
        public const string Attention = "Внимание!";
        public const string InContactsPage = "InContacts.htm";
        public const string OutContactsPage = "OutContacts.htm";
        public const string InSVPage = "InSV.htm";
        public const string OutSVPage = "OutSV.htm";
        public const string RegSVPage = "RegSV.htm";
       
    }
}

using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Text;
using NetCommonClasses;


namespace IECForm
{
    /// <summary>
    /// Утилиты для работы с сетью
    /// </summary>
    public static class NetworkUtils
    {
        /// <summary>
        /// Получение MAC адреса заданного IP адреса
        /// </summary>
        /// <param name="ipAddress">IP адрес</param>
        /// <returns>MAC адрес</returns>
        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        static extern int SendARP(Int32 DestIP, Int32 SrcIP, [Out] byte[] pMacAddr, ref Int32 PhyAddrLen);
        public static PhysicalAddress GetMacAddress(IPAddress ipAddress)
        {
            try
            {
                // In/out length for SendARP: six bytes, the size of an Ethernet MAC, matching the
                // buffer below.
                Int32 nPhyAddrLen = 6;
                byte[] bMacAddr = new byte[6];
                // BitConverter keeps the address bytes in network order on a little-endian
                // machine, which is the order SendARP expects; source 0 lets the system choose the
                // interface. Only IPv4 addresses fit the four bytes read here.
                if (SendARP(BitConverter.ToInt32(ipAddress.GetAddressBytes(), 0), 0, bMacAddr, ref nPhyAddrLen) != 0)
                    return PhysicalAddress.None;
                return new PhysicalAddress(bMacAddr);
            }
            catch
            {
                // Any exception, such as a null ipAddress, gives PhysicalAddress.None instead of
                // propagating.
                return PhysicalAddress.None;
            }
        }

        //При использовании этой функции, для совместного использования UDP-сокетов
        //UDP сокет на портах 50010 и 50020 может быть закрыт ОС для освобождения системных ресурсов, поэтому необходимо удостовериться
        //что сокет открытт перед вызовом функции, принимающей данные. Это может быть реализовано посредством
        //непрерывного вызова функции Ping;
        public static bool Ping(String[] args)
        {
            // An empty args array or an invalid host throws inside, and the catch turns that into
            // false.
            try
            {
                Ping pingSSubt = new Ping();
                PingOptions pingOptions = new PingOptions();

                // The payload is a few dozen bytes, so forbidding fragmentation never splits it.
                pingOptions.DontFragment = true;

                string data = "Test connect RETOM 61850";
                byte[] buffer = Encoding.ASCII.GetBytes(data);
                // 120 ms assumes the device is on the local segment; slower links report failure.
                int timeout = 120;
                PingReply reply = pingSSubt.Send(args[0], timeout, buffer, pingOptions);

                if (reply.Status == IPStatus.Success)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        //проверка соединения
        public static bool IsExistConnectWithDevice(string stpIP)
        {
            try
            {
                // One echo only, with no retry, so a single lost packet reads as no connection.
                if (!Ping(new String[] { stpIP }))
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Статус соединения сокета
        /// </summary>
        /// <param name="client">Сокет подключения</param>
        /// <returns>True - если соединение установлено<para>False - если соединение разорвано</para></returns>
        public static bool IsConnected(this Socket client)
        {
            // The caller's blocking mode is saved so the probe leaves the socket as it found it.
            bool blockingState = client.Blocking;

            try
            {
                byte[] tmp = new byte[1];
                client.Blocking = false;
                // A zero-byte non-blocking send transmits no data but still surfaces a socket
                // error if the connection is broken.
                client.Send(tmp, 0, SocketFlags.None);
                return true;
            }
            catch (SocketException e)
            {
                // 10035 == WSAEWOULDBLOCK
                if (e.NativeErrorCode.Equals(10035))
                    return true;
                else
                    return false;
            }
            finally
            {
                // Runs on every path, including the returns inside try and catch.
                client.Blocking = blockingState;
            }
        }

        /// <summary>
        /// Получение MAC адреса из всех активных сетевых интерфейсов в ОС
        /// </summary>
        /// <param name="MAC">Выходной список MAC адресов</param>
        /// <returns>True - если получен хоть 1 MAC адрес</returns>
        public static bool GetCompMAC(out List<PhysicalAddress> MAC, out List<IPAddress> Ip)
        {
            // Both outputs stay null if the network is unavailable or an exception occurs.
            MAC = null;
            Ip = null;
            try
            {
                if (!NetworkInterface.GetIsNetworkAvailable())
                    return false;

                // Only IPv4 addresses of the local host name are kept.
                Ip = Dns.GetHostAddresses(Dns.GetHostName()).Where(el => el.AddressFamily == AddressFamily.InterNetwork).ToList();
                // OperationalStatus is not checked, so Ethernet and Wi-Fi adapters that are down
                // are listed too.
                MAC = NetworkInterface.GetAllNetworkInterfaces().
                                Where(el => el.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                                          el.NetworkInterfaceType == NetworkInterfaceType.Wireless80211).
                                Select(el => el.GetPhysicalAddress()).ToList();


                // ToList never returns null, so this is true whenever no exception occurred, even
                // with empty lists.
                return (Ip != null) && (MAC != null);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Получение MAC адреса из определённого активного сетевого интерфейса в ОС, по IP адресу интерфейса
        /// </summary>
        /// <param name="IP">IP адрес</param>
        /// <param name="MAC">Выходной MAC адрес</param>
        /// <returns>True - если MAC адрес найден для заданного IP и сетевой интерфейс является активным</returns>
        public static bool GetMACfromIP(IPAddress IP, out PhysicalAddress MAC)
        {
            MAC = null;
            try
            {
                //получаем все IP адреса для всех активных сетевых интерфейсов
                foreach (NetworkInterface netInf in NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (var el in netInf.GetIPProperties().UnicastAddresses.Where(el => el.Address.AddressFamily == AddressFamily.InterNetwork))
                    {
                        // The first interface holding this IPv4 address wins; later duplicates are
                        // not looked at.
                        if (el.Address.Equals(IP))
                        {
                            MAC = netInf.GetPhysicalAddress();
                            return true;
                        }
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Проверка принадлежности заданного IP адреса к одной сети
        /// </summary>
        /// <param name="remoteAddress">Проверяемый IP адрес</param>
        /// <param name="subnet">Подсеть конфигурационного файла исходящих сообщений</param>
        /// <returns>True - проверяемый IP адрес входит в данную подсеть</returns>
        public static bool IsSameSubnet(IPAddress remoteAddress, IPAddress subnet)
        {
            try
            {
                uint remoteMask = BitConverter.ToUInt32(remoteAddress.GetAddressBytes(), 0);
                uint subMask = BitConverter.ToUInt32(subnet.GetAddressBytes(), 0);

                //получаем все IP адреса для всех активных сетевых интерфейсов
                foreach (NetworkInterface netInf in NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (var el in netInf.GetIPProperties().UnicastAddresses.Where(el => ((el.Address.AddressFamily == AddressFamily.InterNetwork) && (el.IPv4Mask != null))))
                    {
                        uint localMask = BitConverter.ToUInt32(el.Address.GetAddressBytes(), 0);
                        uint localSubstMask = BitConverter.ToUInt32(el.IPv4Mask.GetAddressBytes(), 0);
                        // True as soon as any local IPv4 interface with a mask has the same
                        // network part.
                        if ((remoteMask & subMask) == (localMask & localSubstMask))
                            return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public static string GetMACStr(PhysicalAddress MAC)
        {
            string stMAC = "";
            try
            {
                byte[] data = MAC.GetAddressBytes();
                // Bytes 00, 1A, 2B become "00-1A-2B"; an empty address yields "".
                for (int i = 0; i < data.Length; i++)
                {
                    stMAC += string.Format("{0:X2}", data[i]);
                    if (i < (data.Length - 1))
                        stMAC += "-";
                }
                return stMAC;
            }
            catch
            {
                // A null MAC ends up here and gives an empty string.
                return string.Empty;
            }
        }
    }
}

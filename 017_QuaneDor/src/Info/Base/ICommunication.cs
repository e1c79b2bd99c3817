using QuaneDor.Info.Find;
using System;
using System.Net;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Connection details and state of a device over a COM port, USB or the network.
    /// </summary>
    public interface ICommunication
    {
        /// <summary>
        /// Тип текущего соединения
        /// </summary>
        ConnectTypeEnum ConnectionType { get; set; }
        /// <summary>
        /// Bit set of the connection types the device allows.
        /// </summary>
        ConnectTypeEnum SupportedConnectionTypes { get; }
        /// <summary>
        /// Устновлено ли соединение с ретомом, если да то позволяет пинговать (Получать состояние) ретом
        /// </summary>
        bool IsConnected { get; }
        /// <summary>
        /// Занято ли соединение с ретомом(ретом в процессе работы с другим клиентом), если да то false
        /// </summary>
        bool IsBusy { get; }
        /// <summary>
        /// Связан ли ретом с данным клиентом, 
        /// если да то позволяет работать с ретомом
        /// если False ретом связан с другим клиентом
        /// если null ретом свободен
        /// </summary>
        Nullable<bool> IsAssociated { get; }

        /// <summary>
        /// Новый IP varsion 4 и 6
        /// </summary>
        IPAddress NET_IPAddress { get; set; }
        IPAddress NET_Netmask { get; set; }
        IPAddress NET_IPGateway { get; set; }
        /// <summary>
        /// Result of the last network ping to the device.
        /// </summary>
        System.Net.NetworkInformation.IPStatus NET_IPStatus { get; }
        RetomStatusEnum NET_RetomFindStatus { get; }
        String NET_RETOM_MAC { get; }
        /// <summary>
        /// MAC of the client the device is associated with.
        /// </summary>
        String NET_Associated_MAC { get; }
        String ComPort_Name { get; }
        int ComPort_BaudRate { get; }
        System.IO.Ports.Parity ComPort_Parity { get; }
        int ComPort_DataBits { get; }
        System.IO.Ports.StopBits ComPort_StopBits { get; }
        /// <summary>
        /// USB информация о подключенном ретоме
        /// </summary>
        String USB_Identify { get; set; }

    }
}

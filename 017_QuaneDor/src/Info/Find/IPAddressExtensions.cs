using System.Net;

namespace QuaneDor.Info.Find
{
    /// <summary>
    /// Сравнение IPv4-адресов по маске подсети
    /// </summary>
    public static class IPAddressExtensions
    {
        /// <summary>
        /// Лежит ли address в подсети subnetAddress с маской subnetMask
        /// </summary>
        public static bool IsInSameSubnet(this IPAddress address, IPAddress subnetAddress, IPAddress subnetMask)
        {
            if (address == null || subnetAddress == null || subnetMask == null)
                return false;
            byte[] a = address.GetAddressBytes();
            byte[] b = subnetAddress.GetAddressBytes();
            byte[] m = subnetMask.GetAddressBytes();
            if (a.Length != b.Length || a.Length != m.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if ((a[i] & m[i]) != (b[i] & m[i]))
                    return false;
            return true;
        }
    }
}

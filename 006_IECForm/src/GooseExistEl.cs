/*
 * Holds a MAC address, an identifier string and an existence flag as one mutable record. The
 * constructor fills all three, and each one is exposed through a plain read-write property.
 */
using System.Net.NetworkInformation;

namespace IECForm
{
    public class GooseExistEl
    {
        private PhysicalAddress m_mac;
        private string m_strId;
        private bool m_exist;

        public PhysicalAddress MAC { get { return this.m_mac; } set { this.m_mac = value; } }
        public string Id { get { return this.m_strId; } set { this.m_strId = value; } }
        public bool Exist { get { return this.m_exist; } set { this.m_exist = value; } }
        public GooseExistEl(PhysicalAddress macAddr, string idTable, bool existing)
        {
            this.MAC = macAddr;
            this.Id = idTable;
            this.Exist = existing;
        }
    }
}

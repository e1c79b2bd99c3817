/*
 * Holds a network hardware address paired with an on/off flag; both can be read and replaced after
 * construction, and neither property checks its value.
 */
using System.Net.NetworkInformation;

namespace IECForm
{
    public class SvOscilEl
    {
        private PhysicalAddress _mac;
        private bool _enabled;

        public PhysicalAddress MAC
        {
            get
            {
                return this._mac;
            }
            set
            {
                this._mac = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return this._enabled;
            }
            set
            {
                this._enabled = value;
            }
        }

        /// <summary>
        /// Assigns through the property setters, so a null address is stored as given.
        /// </summary>
        public SvOscilEl(PhysicalAddress macAddr, bool enabled)
        {
            this.MAC = macAddr;
            this.Enabled = enabled;
        }
    }
}

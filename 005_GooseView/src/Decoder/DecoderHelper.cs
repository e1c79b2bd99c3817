/*
 * Splits a raw Ethernet frame into its parts: destination and source MAC, an optional 802.1Q VLAN
 * tag, and the big-endian EtherType. The EtherType then picks the payload form, a GOOSE or SV
 * decoder built at the payload offset or a plain copy of the remaining bytes, which Content later
 * returns typed by the same switch.
 */
using System;
using System.Net.NetworkInformation;

namespace Decoder
{
    public class Packet
    {
        public DateTime Timestamp;
        public PhysicalAddress Destination;
        public PhysicalAddress Source;
        public VLanProto VLan;
        private ushort _proto;
        private object _content;

        public Packet(byte[] buffer, long stamp_100nanoseconds=0)
        {
            #region MAC         
            // DateTime ticks are 100-nanosecond units, so the default stamp of 0 gives
            // DateTime.MinValue.
            Timestamp = new DateTime(stamp_100nanoseconds);

            int index = 0;
            byte[] d = new byte[6];
            Array.Copy(buffer, index, d, 0, 6);
            Destination = new PhysicalAddress(d);
            index += 6;

            byte[] s = new byte[6];
            Array.Copy(buffer, index, s, 0, 6);
            Source = new PhysicalAddress(s);
            index += 6;
            #endregion

            // TPID 0x8100 marks a tagged frame; skipping 4 bytes (TPID plus TCI) puts index on the
            // real EtherType, and untagged frames leave VLan null.
            if(buffer[index]==0x81 && buffer[index + 1] == 0x00)
            {
                VLan = new VLanProto(buffer, index);
                index += 4;
            }

            _proto = (ushort)(buffer[index] << 8 | buffer[index + 1]);
            index += 2;

            switch (Proto)
            {
                case 0x88B8:
                    _content = new ASN.PacketGoose(buffer, index);
                    break;
                case 0x88BA:
                    _content = new ASN.PacketSV(buffer, index);
                    break;
                default:
                    // Other EtherTypes keep the undecoded payload, from the offset to the buffer
                    // end.
                    _content = new byte[buffer.Length - index];
                    Array.Copy(buffer, index, (byte[])_content, 0, ((byte[])_content).Length);
                    break;
            }
        }

        public ushort Proto { get { return _proto; } }

        public dynamic Content
        {
            get
            {
                switch (Proto)
                {
                    case 0x88B8:
                        return _content as ASN.PacketGoose;
                    case 0x88BA:
                        return _content as ASN.PacketSV;
                    default:
                        return _content as byte[];
                }
            }
        }

        public override string ToString()
        {
            // The address string is bare hex, so the loop inserts a colon every two digits,
            // turning 010CCD010001 into 01:0C:CD:01:00:01.
            string value = Destination.ToString();
            string temp = value.Substring(0, 2);
            for (int i = 2; i < value.Length; i += 2)
                temp = temp + ":" + value.Substring(i, 2);
                return temp;
        }
    }

    public class VLanProto
    {
        private ushort _value;

        public VLanProto(byte[] buffer, int index)
        {
            // Reads the TCI after the 2-byte TPID. TCI 0x8064 gives Priority 4 (top 3 bits), CFI
            // false (bit 12) and ID 100 (low 12 bits).
            _value = (ushort)(buffer[index + 2] << 8 | buffer[index + 3]);
        }

        public byte Priority { get { return (byte)(_value >> 13); } }
        public bool CFI { get { return ((_value & 0x1000) != 0); } }
        public ushort ID { get { return (ushort)(_value & 0x0FFF); } }

        public override string ToString()
        {
            return string.Format("ID={0} Priority={1} CFI={2}", ID, Priority, CFI);
        }
    }
}

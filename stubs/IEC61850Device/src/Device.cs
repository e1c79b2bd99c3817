// Stand-in for the IEC 61850 test device (RETOM-61850) that 006 IECForm finds, binds and configures.
// It listens on loopback UDP ports (find 50000, data 50010, link check 50020) and answers in the byte
// layouts that 006 reads: the find reply parsed by Ret61850Params (tagged records 0xF0..), the link reply
// parsed by RetomParams, the 0xBxx acknowledgement of each rule packet, scan replies (ScanInGooses /
// ScanSvStreams) and incoming SV data (0xB31) for the SV streams the last 0xA30 rule subscribed to.
// Its "network" holds the GOOSE and SV publishers given to the constructor; it is not the device itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace IEC61850Device
{
    /// <summary>A publisher seen on the simulated network.</summary>
    public class Publisher
    {
        public byte[] MAC;
        public ushort AppId;
        public string Id;
        public ushort SmpRate;   // 0 for GOOSE
    }

    public class Device : IDisposable
    {
        public Action<string> Log = s => { };

        public byte[] DeviceMAC = { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E };
        public byte[] CompMAC = new byte[6];
        public uint Number = 61850;
        public byte[] Version = { 1, 1, 0, 1 };
        public byte DeviceStatus = 1;            // Ready
        public readonly List<Publisher> Network = new List<Publisher>
        {
            new Publisher { MAC = new byte[] { 0x01, 0x0C, 0xCD, 0x01, 0x00, 0x10 }, AppId = 0x0010, Id = "IED1_GOOSE1" },
            new Publisher { MAC = new byte[] { 0x01, 0x0C, 0xCD, 0x04, 0x00, 0x10 }, AppId = 0x4010, Id = "IED1_SV1", SmpRate = 80 },
        };
        /// <summary>Last accepted rule packet by request code.</summary>
        public readonly Dictionary<ushort, byte[]> Rules = new Dictionary<ushort, byte[]>();
        /// <summary>Destination MACs of the SV streams subscribed by the last 0xA30 rule.</summary>
        public List<byte[]> SvInStreams = new List<byte[]>();

        readonly IPAddress address;
        readonly UdpClient find, data, link;
        readonly List<Thread> threads = new List<Thread>();
        volatile bool stop;
        Timer svTimer;
        IPEndPoint client;
        int svTick;

        public Device(IPAddress address, int findPort, int dataPort, int linkPort)
        {
            this.address = address;
            find = new UdpClient(new IPEndPoint(address, findPort));
            data = new UdpClient(new IPEndPoint(address, dataPort));
            link = new UdpClient(new IPEndPoint(address, linkPort));
        }

        public void Start()
        {
            foreach (var pair in new[] { Tuple.Create(find, OnFind), Tuple.Create(data, OnData), Tuple.Create(link, OnLink) })
            {
                var socket = pair.Item1; var handler = pair.Item2;
                socket.Client.ReceiveTimeout = 300;
                var thread = new Thread(() =>
                {
                    while (!stop)
                    {
                        try
                        {
                            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                            byte[] packet = socket.Receive(ref remote);
                            handler(packet, remote);
                        }
                        catch (SocketException) { }
                        catch (ObjectDisposedException) { return; }
                        catch (Exception e) { Log("error: " + e.Message); }
                    }
                }) { IsBackground = true };
                thread.Start();
                threads.Add(thread);
            }
        }

        static ushort Code(byte[] p) { return (ushort)(p[0] << 8 | p[1]); }

        static byte[] Packet(ushort code, IEnumerable<byte> body)
        {
            byte[] b = body.ToArray();
            return new byte[] { (byte)(code >> 8), (byte)code, (byte)(b.Length >> 8), (byte)b.Length }.Concat(b).ToArray();
        }

        static IEnumerable<byte> Tag(byte tag, params byte[] value)
        {
            return new[] { tag, (byte)value.Length }.Concat(value);
        }

        static byte[] BigEndian(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        /// <summary>MAC of a sender: a loopback sender is this computer, so its first Ethernet/Wi-Fi adapter.</summary>
        static byte[] SenderMAC()
        {
            PhysicalAddress mac = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet || n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                .Select(n => n.GetPhysicalAddress()).FirstOrDefault();
            return mac != null && mac.GetAddressBytes().Length == 6 ? mac.GetAddressBytes() : new byte[6];
        }

        /// <summary>Find request 0A 01 00 04 00 00 r1 r2: reply 0x0B01 with tagged records, r1 r2 echoed last.</summary>
        void OnFind(byte[] p, IPEndPoint remote)
        {
            if (p.Length != 8 || Code(p) != 0x0A01) return;
            var body = Tag(0xF0, Version).Concat(Tag(0xF1, DeviceMAC)).Concat(Tag(0xF2, CompMAC))
                .Concat(Tag(0xF3, BigEndian(Number))).Concat(Tag(0xF4, address.GetAddressBytes()))
                .Concat(Tag(0xF5, 255, 0, 0, 0)).Concat(Tag(0xF6, DeviceStatus)).Concat(Tag(0xF7, 2))
                .Concat(Tag(0xF8, 1, 1, 0, 1, 0, 2)).Concat(Tag(0xF9, Encoding.ASCII.GetBytes("RETOM-61850")))
                .Concat(Tag(0xFA, p[6], p[7]));
            byte[] reply = Packet(0x0B01, body);
            find.Send(reply, reply.Length, remote);
            Log("find from " + remote);
        }

        /// <summary>Link check 0xA03: reply 0xB03 with the device state as tagged records.</summary>
        void OnLink(byte[] p, IPEndPoint remote)
        {
            if (p.Length < 4 || Code(p) != 0x0A03) return;
            var body = Tag(0xF0, Version).Concat(Tag(0xF1, DeviceMAC)).Concat(Tag(0xF2, CompMAC))
                .Concat(Tag(0xF3, BigEndian(Number))).Concat(Tag(0xF4, DeviceStatus)).Concat(Tag(0xF5, 2))
                .Concat(Tag(0xF6, 0, 1, 1, 1)).Concat(Tag(0xF7, 1)).Concat(Tag(0xF8, Encoding.ASCII.GetBytes(DateTime.Now.ToString("HH:mm:ss"))));
            byte[] reply = Packet(0x0B03, body);
            link.Send(reply, reply.Length, remote);
        }

        void Reply(ushort code, IPEndPoint remote, params byte[] body)
        {
            byte[] reply = Packet(code, body);
            data.Send(reply, reply.Length, remote);
        }

        void OnData(byte[] p, IPEndPoint remote)
        {
            if (p.Length < 4) return;
            ushort code = Code(p);
            client = remote;
            if (code == 0x0A02)
            {
                // bind: the device is bound to the computer that sent it
                CompMAC = SenderMAC();
                DeviceStatus |= 2;
                Log("bound to " + BitConverter.ToString(CompMAC));
                return;
            }
            if ((code & 0xF000) != 0 || (code >> 8) != 0x0A) return;
            // a packet is accepted when its length field covers exactly the rest of the packet
            bool ok = ((p[2] << 8) | p[3]) + 4 == p.Length;
            if (ok) Rules[code] = p;
            ushort answer = code == 0x0A44 ? (ushort)0x0B48 : code == 0x0A45 ? (ushort)0x0B49 : code == 0x0A46 ? (ushort)0x0B4A : (ushort)(code | 0x0100);
            Log(string.Format("rule 0x{0:X3} ({1} bytes) -> 0x{2:X3} {3}", code, p.Length, answer, ok ? "accepted" : "rejected"));
            switch (code)
            {
                case 0x0A04: DeviceStatus |= 1; break;
                case 0x0A05: if (ok) StartSv(); break;
                case 0x0A06: StopSv(); break;
                case 0x0A07: if (ok && p.Length > 10) { Scan(p[10], remote); return; } break;
                case 0x0A30: if (ok) SvInStreams = ParseSvIn(p); DeviceStatus |= 4; break;
                case 0x0A10: case 0x0A20: case 0x0A40: case 0x0A41: case 0x0A60: if (ok) DeviceStatus |= 4; break;
            }
            Reply(answer, remote, (byte)(ok ? 1 : 0));
        }

        /// <summary>0xA30 rule: [10] 0xFF, [11] count, then per stream F0 MAC(6) 00 AppId(2) F1 Id F2 base F3 osc.</summary>
        static List<byte[]> ParseSvIn(byte[] p)
        {
            var macs = new List<byte[]>();
            int pos = 12;
            for (int i = 0; i < p[11] && pos < p.Length && p[pos] == 0xF0; i++)
            {
                macs.Add(p.Skip(pos + 1).Take(6).ToArray());
                pos += 1 + 6 + 1 + 2 + 1;          // F0 MAC 00 AppId F1
                pos += 1 + p[pos];                 // Id
                pos += 4;                          // F2 base F3 osc
            }
            return macs;
        }

        /// <summary>Scan reply 0xB07: device MAC, [10] type (1 GOOSE, 2 SV), [11] count, records from [12].</summary>
        void Scan(byte type, IPEndPoint remote)
        {
            var found = Network.Where(n => (n.SmpRate > 0) == (type == 2)).ToList();
            var body = new List<byte>(DeviceMAC) { type, (byte)found.Count };
            foreach (Publisher pub in found)
            {
                body.Add(240);
                body.AddRange(pub.MAC);
                body.AddRange(BitConverter.GetBytes(pub.AppId));
                if (type == 2) body.AddRange(BitConverter.GetBytes(pub.SmpRate));
                body.Add((byte)pub.Id.Length);
                body.AddRange(Encoding.ASCII.GetBytes(pub.Id));
                if (type != 2) body.AddRange(new byte[2]);   // GOOSE record: 2 reserved bytes after the id
            }
            byte[] reply = Packet(0x0B07, body);
            data.Send(reply, reply.Length, remote);
            Log("scan type " + type + ": " + found.Count + " found");
        }

        void StartSv()
        {
            DeviceStatus |= 8;
            svTick = 0;
            if (svTimer == null) svTimer = new Timer(_ => SendSv(), null, 0, 500);
        }

        void StopSv()
        {
            DeviceStatus = (byte)(DeviceStatus & ~8);
            if (svTimer != null) { svTimer.Dispose(); svTimer = null; }
        }

        /// <summary>
        /// 0xB31 per subscribed stream: dst MAC, present flag, rate flag, synch, then Ia..Un amplitude, phase,
        /// frequency (float). A stream present on the network carries a balanced set turning 5° per send.
        /// </summary>
        void SendSv()
        {
            IPEndPoint to = client;
            if (to == null) return;
            int tick = svTick++;
            foreach (byte[] mac in SvInStreams.ToList())
            {
                Publisher pub = Network.FirstOrDefault(n => n.SmpRate > 0 && n.MAC.SequenceEqual(mac));
                var body = new List<byte>(mac) { (byte)(pub != null ? 1 : 0), (byte)(pub != null && pub.SmpRate > 80 ? 2 : 1), 1 };
                for (int ch = 0; ch < 8; ch++)
                {
                    float amp = pub == null || ch % 4 == 3 ? 0f : ch < 4 ? 5f : 57.7f;
                    float phase = (new[] { 0, -120, 120, 0 }[ch % 4] + (ch < 4 ? -30 : 0) + 5 * tick) % 360;
                    body.AddRange(BitConverter.GetBytes(amp));
                    body.AddRange(BitConverter.GetBytes(phase));
                    body.AddRange(BitConverter.GetBytes(pub == null ? 0f : 50f));
                }
                byte[] packet = Packet(0x0B31, body);
                try { data.Send(packet, packet.Length, to); } catch (Exception) { }
            }
        }

        public void Dispose()
        {
            stop = true;
            StopSv();
            find.Close(); data.Close(); link.Close();
            foreach (Thread t in threads) t.Join(1000);
        }
    }
}

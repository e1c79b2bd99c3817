/*
 * Writes small test files in the viewer's formats into a directory and returns each path, building
 * each file in memory first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DiagramsOscilograms.Tests
{
    /// <summary>Small input files in the formats the viewer's parsers read.</summary>
    static class Inputs
    {
        /// <summary>SV stream: 100-byte header, then packets of (counter, sec, nsec) + 8 big-endian int32 values.</summary>
        public static string SvStream(string dir, int packets = 200)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write((short)80); w.Write(100UL); w.Write(0UL); w.Write(101UL); w.Write(0UL);
            w.Write(new byte[6]); w.Write((short)4); w.Write(Encoding.ASCII.GetBytes("sv01")); w.Write(0); w.Write(1);
            // The header fields above take 54 bytes; zero padding fills the header out to 100.
            w.Write(new byte[100 - ms.Position]);
            for (int n = 0; n < packets; n++)
            {
                // Nanoseconds step by 250000, so samples are 0.25 ms apart and the default 200
                // packets span 50 ms.
                w.Write(n); w.Write(100u); w.Write((uint)(n * 250000));
                for (int ch = 0; ch < 8; ch++)
                {
                    // A 50 Hz sine of amplitude 1000, each channel 120° behind the last; n = 1, ch
                    // = 0 gives (int)(1000 × sin(π/40)) = 78.
                    int v = (int)(1000 * Math.Sin(2 * Math.PI * 50 * n * 0.00025 - ch * 2 * Math.PI / 3));
                    // Reversing BitConverter's bytes stores each value big-endian on a
                    // little-endian machine.
                    w.Write(BitConverter.GetBytes(v).Reverse().ToArray());
                }
            }
            string path = Path.Combine(dir, "svstream1");
            File.WriteAllBytes(path, ms.ToArray());
            return path;
        }

        /// <summary>GOOSE contacts: 36-byte records ' ' 't' sec nsec ' ' 'm' mask(10) pad(6).</summary>
        public static string GooseContacts(string dir, string name = "contsin")
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // Records 10 ms apart with masks 0, 1, 3, 2: bit 0 rises at 10 ms, bit 1 at 20 ms, and
            // bit 0 falls at 30 ms.
            ulong[] masks = { 0, 1, 3, 2 };
            for (int n = 0; n < masks.Length; n++)
            {
                w.Write((byte)' '); w.Write((byte)'t'); w.Write(100UL); w.Write((ulong)(n * 10000000));
                // Two zero bytes widen the 8-byte mask to its 10-byte field; six more make the
                // record 36.
                w.Write((byte)' '); w.Write((byte)'m'); w.Write(masks[n]); w.Write(new byte[2]); w.Write(new byte[6]);
            }
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, ms.ToArray());
            return path;
        }

        public static string XmlContacts(string dir)
        {
            string path = Path.Combine(dir, "events.xml");
            File.WriteAllText(path, "<Root><Events InContactsCount=\"3\" OutContactsCount=\"2\">" +
                "<Event Type=\"0\" Time=\"0\" Status=\"0\"/><Event Type=\"0\" Time=\"0.01\" Status=\"5\"/>" +
                "<Event Type=\"1\" Time=\"0.02\" Status=\"2\"/><Event Type=\"0\" Time=\"0.03\" Status=\"1\"/></Events></Root>");
            return path;
        }

        public static string BanksXml(string dir)
        {
            // Phases 0 to 2 at angles 0, 120 and 240; the second bank reuses these outputs with
            // Amp 1 replaced by 2.
            string outputs = string.Join("", new[] { "Ia", "Ib", "Ic" }.Select((n, i) =>
                "<Output Name=\"" + n + "\" Phase=\"" + i + "\" Type=\"I\"><Data Amp=\"1\" Angle=\"" + (i * 120) + "\" Freq=\"50\"/><Harmonics/></Output>"));
            string path = Path.Combine(dir, "banks.xml");
            File.WriteAllText(path, "<Root><Banks>" +
                "<Bank Enabled=\"true\" Time=\"0,1\"><Analog><Outputs>" + outputs + "</Outputs></Analog></Bank>" +
                "<Bank Enabled=\"true\" Time=\"0,1\"><Analog><Outputs>" + outputs.Replace("Amp=\"1\"", "Amp=\"2\"") + "</Outputs></Analog></Bank>" +
                "</Banks></Root>");
            return path;
        }
    }
}

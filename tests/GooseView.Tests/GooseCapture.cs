/*
 * Builds GOOSE Ethernet frames byte by byte from nested tag-length-value pieces and writes them as
 * a pcap capture, with one ARP frame placed among them. Tlv, Str and Num make the encoded pieces,
 * and Frame nests them into the PDU and puts the Ethernet and GOOSE headers in front. Write then
 * lays out the file header and one record per frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Writes a classic pcap file (little-endian, microseconds) with three GOOSE frames from two
/// publishers and one ARP frame. Also run from the shell to make a capture for a manual start:
/// csharp -r:GooseView.Tests.dll -e 'GooseCapture.Write("/tmp/goose.pcap");'
/// </summary>
public static class GooseCapture
{
    static byte[] Tlv(int tag, params byte[][] parts)
    {
        var body = parts.SelectMany(p => p).ToArray();
        // Lengths under 128 take one byte, while longer bodies take 0x82 followed by two
        // big-endian bytes, so a 300-byte body gives 0x82 0x01 0x2C.
        var len = body.Length < 128 ? new[] { (byte)body.Length } : new byte[] { 0x82, (byte)(body.Length >> 8), (byte)body.Length };
        return new[] { (byte)tag }.Concat(len).Concat(body).ToArray();
    }
    static byte[] Str(int tag, string s) { return Tlv(tag, Encoding.ASCII.GetBytes(s)); }
    static byte[] Num(int tag, byte v) { return Tlv(tag, new[] { v }); }

    static byte[] Frame(ushort appid, string ied, string goid, byte stNum, bool test, bool vlan)
    {
        var utc = new byte[] { 0x5F, 0x5E, 0x10, 0x00, 0x80, 0x00, 0x00, 0x0A };
        var allData = Tlv(0xAB,
            Num(0x83, 1),                                  // boolean true
            Tlv(0x84, new byte[] { 0x06, 0x40 }),          // bit-string 01
            Num(0x85, 0xFB),                               // integer -5
            Tlv(0xA2, Num(0x86, 7), Tlv(0x87, new byte[] { 0x08, 0x3F, 0xC0, 0x00, 0x00 })), // structure: unsigned 7, floating 1.5
            Tlv(0x89, new byte[] { 0xAB, 0xCD }),          // octet string
            Str(0x8A, "ok"),                               // visible string
            Tlv(0x91, utc));                               // utc time
        var pdu = Tlv(0x61, Str(0x80, ied + "CTRL/LLN0$GO$gcb1"), Tlv(0x81, new byte[] { 0x07, 0xD0 }),
            Str(0x82, ied + "CTRL/LLN0$DataSet1"), Str(0x83, goid), Tlv(0x84, utc), Num(0x85, stNum), Num(0x86, 0),
            Num(0x87, (byte)(test ? 1 : 0)), Num(0x88, 1), Num(0x89, 0), Num(0x8A, 7), allData);
        // Both the destination and the source address end in the APPID byte, so frames of the two
        // publishers differ in both addresses.
        var eth = new List<byte> { 0x01, 0x0C, 0xCD, 0x01, 0x00, (byte)appid, 0x00, 0x11, 0x22, 0x33, 0x44, (byte)appid };
        if (vlan)
            eth.AddRange(new byte[] { 0x81, 0x00, 0x80, 0x05 });   // priority 4, VLAN 5
        // The length field counts the PDU plus the 8 bytes written here from the APPID on (APPID,
        // length and four zero bytes), so a 100-byte PDU gives 108.
        eth.AddRange(new byte[] { 0x88, 0xB8, (byte)(appid >> 8), (byte)appid, (byte)((pdu.Length + 8) >> 8), (byte)(pdu.Length + 8), 0, 0, 0, 0 });
        eth.AddRange(pdu);
        return eth.ToArray();
    }

    public static void Write(string path)
    {
        var arp = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0x11, 0x22, 0x33, 0x44, 0x55, 0x08, 0x06, 0, 1, 8, 0, 6, 4, 0, 1 };
        // The third frame is the only one with the test flag set and no VLAN tag, and the last
        // frame repeats the first publisher with state number 2.
        var frames = new[] { Frame(1, "IED1", "Goose1", 1, false, true), arp, Frame(2, "IED2", "Goose2", 1, true, false), Frame(1, "IED1", "Goose1", 2, false, true) };
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(0xA1B2C3D4); w.Write((ushort)2); w.Write((ushort)4); w.Write(0); w.Write(0); w.Write(65535); w.Write(1);
            for (int i = 0; i < frames.Length; i++)
            {
                // Each record is stamped one second after the previous one, and the captured and
                // original lengths are equal because every frame is written whole.
                w.Write(1600000000u + (uint)i); w.Write(250000u); w.Write(frames[i].Length); w.Write(frames[i].Length);
                w.Write(frames[i]);
            }
        }
    }
}

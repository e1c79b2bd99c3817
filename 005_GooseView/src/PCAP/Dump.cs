/*
 * Reads a classic libpcap capture file into a list of timestamped frames and raises
 * ProgressChanged as the read advances. Load picks byte order and timestamp precision from the
 * magic number and skips the rest of the global header. It then reads records through Read until
 * fewer than 16 bytes remain or a frame is cut short.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace PCAP
{
    /// <summary>
    /// Чтение файла захвата классического формата pcap (libpcap)
    /// </summary>
    public class Dump
    {
        public enum LoadResult { Ok, Fail }

        /// <summary>
        /// Запись файла: время захвата и байты кадра
        /// </summary>
        public class Packet
        {
            public DateTime TimeStamp;
            public byte[] Data;
        }

        /// <summary>
        /// Cleared at the start of each Load, so it holds only the last file's frames.
        /// </summary>
        public List<Packet> Packets = new List<Packet>();
        public string UserState { get; private set; }
        public int ReportPercentage { get; private set; }
        public event ProgressChangedEventHandler ProgressChanged;

        public LoadResult Load(string filename)
        {
            Packets.Clear();
            try
            {
                using (var reader = new BinaryReader(File.OpenRead(filename)))
                {
                    long size = reader.BaseStream.Length;
                    uint magic = reader.ReadUInt32();
                    bool swap, nano;
                    // The magic is read little-endian, so a reversed value means every header
                    // field must be byte-swapped; the 3c4d variants carry nanoseconds rather than
                    // microseconds in the fraction field.
                    switch (magic)
                    {
                        case 0xa1b2c3d4: swap = false; nano = false; break;
                        case 0xd4c3b2a1: swap = true; nano = false; break;
                        case 0xa1b23c4d: swap = false; nano = true; break;
                        case 0x4d3cb2a1: swap = true; nano = true; break;
                        default: return LoadResult.Fail;
                    }
                    // версия, зона, точность, snaplen, тип канала
                    reader.ReadBytes(20);
                    int oldpersent = -1;
                    // Each record header is 16 bytes: seconds, fraction, captured length and
                    // original length, the last read and discarded.
                    while (size - reader.BaseStream.Position >= 16)
                    {
                        uint sec = Read(reader, swap);
                        uint frac = Read(reader, swap);
                        int incl = (int)Read(reader, swap);
                        Read(reader, swap);
                        byte[] data = reader.ReadBytes(incl);
                        // A frame shorter than its declared length ends the loop; frames already
                        // read are kept, and Load still returns Ok.
                        if (data.Length < incl)
                            break;
                        // A tick is 100 ns, so microseconds are multiplied by 10 and nanoseconds
                        // divided by 100; sec 2 with frac 250000 µs gives 22,500,000 ticks, 2.25 s
                        // after the Unix epoch.
                        Packets.Add(new Packet
                        {
                            TimeStamp = new DateTime(1970, 1, 1).AddTicks(sec * 10000000L + (nano ? frac / 100 : frac * 10L)),
                            Data = data
                        });
                        // Integer percent of the file consumed; the event fires only when it
                        // changes, so at most 101 times per load.
                        int persent = (int)(100 * reader.BaseStream.Position / size);
                        if (persent != oldpersent)
                        {
                            oldpersent = persent;
                            OnProgressChanged(persent, filename + ": " + Packets.Count + " packets");
                        }
                    }
                }
            }
            catch (IOException)
            {
                return LoadResult.Fail;
            }
            return LoadResult.Ok;
        }

        private static uint Read(BinaryReader reader, bool swap)
        {
            uint value = reader.ReadUInt32();
            if (swap)
                value = (value >> 24) | ((value >> 8) & 0xff00) | ((value << 8) & 0xff0000) | (value << 24);
            return value;
        }

        private void OnProgressChanged(int persent, string state)
        {
            ReportPercentage = persent;
            UserState = state;
            var handler = ProgressChanged;
            if (handler != null)
                handler(this, new ProgressChangedEventArgs(persent, state));
        }
    }
}

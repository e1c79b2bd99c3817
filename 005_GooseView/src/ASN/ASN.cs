/*
 * Decodes GOOSE and Sampled Values payloads from a byte buffer. Each payload starts with an 8-byte
 * header (APPID, Length and two reserved words) followed by BER tag-length-value items.
 * OctetsIdentifier and OctetsLength decode each item's tag and length header. The PDU and ASDU
 * classes loop over a span: they read the identifier, then the length, dispatch on the tag number,
 * and skip past the content, handing the content octets to OctetConverter. Data decodes typed
 * values, recursing through ToData for structures and arrays, and UtcTime unpacks the 8-byte
 * timestamp. The caller's buffer is only read, and every offset is absolute within it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ASN
{
    /// <summary>
    /// Decodes a BER identifier at offset x. The top two bits give the class, bit 0x20 marks a
    /// constructed value and the low five bits give the tag number. Size counts the identifier
    /// octets consumed, so the caller knows where the length octets start.
    /// </summary>
    public class OctetsIdentifier
    {
        private TagClass _class;
        private bool _cmplx;
        private object _tag;
        private int _size;

        public OctetsIdentifier(byte[] arr, int x)
        {
            // Bits 7-6 shifted down; for 0x61 this is 0x40 >> 6 = 1, and for 0xA2 it is 2.
            _class = (TagClass)((arr[x] & 0xc0) >> 6);
            _cmplx = ((arr[x] & 0x20) != 0);
            _size = 1;

            // A low-five-bit value below 0x1F is the tag number itself, e.g. 0xA2 gives tag 2 with
            // Size 1.
            if ((arr[x] & 0x1F) != 0x1F)
            {
                _tag = (arr[x] & 0x1F);
            }
            else
            {
                _tag = 0;
                // In the high-tag form each following byte adds 7 bits while bit 0x80 is set, and
                // the loop also stops at the buffer end. Example: 0x1F 0x81 0x05 gives tag (1 <<
                // 7) | 5 = 133 and Size 3.
                do
                {
                    _size++;
                    x++;
                    _tag = (int)_tag << 7 | arr[x] & 0x7F;
                } while ((arr[x] & 0x80) != 0 && x + 1 < arr.Length);
            }
        }

        public TagClass Class{ get{return _class;} }
        public bool Simple { get { return !_cmplx; } }
        public bool Complex { get { return _cmplx; } }
        public int Tag { get { return (int)_tag; } }
        public int Size { get { return _size; } }
    }

    /// <summary>
    /// Decodes a BER length at offset x. Size counts the length octets, and Length is clamped so
    /// that content never runs past the end of the buffer.
    /// </summary>
    public class OctetsLength
    {
        private int _length;
        private int _size;
        private bool _undefined_form;

        public OctetsLength(byte[] arr, int x)
        {
            long length = 0;
            // Short form: a byte below 0x80 is the length itself, e.g. 0x2A gives 42 with Size 1.
            if((arr[x]&0x80) == 0)
            {
                length = arr[x] & 0x7F;
                _size = 1;
                _undefined_form = false;
            }
            else
            {
                // Long form: for a first byte of 0x82 this gives _size 3, the first byte plus two
                // length octets that are read big-endian.
                _size = 1 + arr[x] & 0x7f;
                // A lone 0x80 gives _size 1, so no length octets are read and the length stays 0
                // while FormUndefined is set.
                _undefined_form = (_size == 1);

                for(int i=1; i< _size ;i++)
                {
                    length = (length<<8) + arr[x + i];
                    // Clamping inside the loop keeps the accumulated long bounded even when many
                    // length octets are given.
                    if (length > arr.Length)
                        length = arr.Length;
                }
            }

            // Bytes left after the header. For example, a 100-byte array with x = 90 and _size 2
            // leaves 8, so a declared length of 20 becomes 8.
            long remaining = (long)arr.Length - x - _size;
            if (remaining < 0)
                remaining = 0;
            _length = (int)Math.Min(length, remaining);
        }

        public int Length { get { return _length; } }
        public int Size { get { return _size; } }
        public bool FormUndefined { get { return _undefined_form; } }
    }

    /// <summary>
    /// Reads the GOOSE header at index and then the PDU that follows it. buffer and index are kept
    /// but only used during construction.
    /// </summary>
    public class PacketGoose
    {
        private byte[] buffer;
        private int index;

        public ushort APPID;
        public ushort Length;
        public ushort Reserved1;
        public ushort Reserved2;
        public GoosePduSequence GoosePdu;

        public PacketGoose(byte[] _array, int _index)
        {
            this.buffer = _array;
            this.index = _index;

            // Header words are big-endian. Swapping the two bytes into temp gives the right value
            // through BitConverter on a little-endian host; e.g. bytes 0x00 0x01 become {0x01,
            // 0x00}, which reads as 1.
            byte[] temp = new byte[2] { buffer[index + 1], buffer[index] };
            this.APPID = BitConverter.ToUInt16(temp, 0);

            temp[1] = buffer[index + 2];
            temp[0] = buffer[index + 3];
            this.Length = BitConverter.ToUInt16(temp, 0);

            temp[1] = buffer[index + 4];
            temp[0] = buffer[index + 5];
            this.Reserved1 = BitConverter.ToUInt16(temp, 0);

            temp[1] = buffer[index + 6];
            temp[0] = buffer[index + 7];
            this.Reserved2 = BitConverter.ToUInt16(temp, 0);

            // The PDU must be an application-class constructed item with tag 1, i.e. identifier
            // byte 0x61. Otherwise GoosePdu is null, and its length bounds the PDU loop.
            OctetsIdentifier tempIdf = new OctetsIdentifier(buffer, index + 8);
            OctetsLength tempLen = new OctetsLength(buffer, index + 8 + tempIdf.Size);
            if(tempIdf.Class == TagClass.Application && tempIdf.Complex && tempIdf.Tag == 1)
                GoosePdu = new GoosePduSequence(buffer, index + 8 + tempIdf.Size + tempLen.Size, tempLen.Length);
            else
                GoosePdu = null;
        }
    }

    /// <summary>
    /// Walks the TLV items inside a GOOSE PDU and stores each one by its tag number; the tag class
    /// is not checked. Items that are absent leave their field at the default value. A ToUInt
    /// result of null, which means more than four significant bytes, becomes 0xffffffff.
    /// </summary>
    public class GoosePduSequence
    {
        private byte[] buffer;
        private int index;
        private int size;

        public string GocbRef;
        public uint timeAllowedToLive;
        public string datSet;
        public string GoID;
        public UtcTime T;
        public uint stNum;
        public uint sqNum;
        public bool test;
        public uint confRev;
        public bool needsCommissioning;
        public uint numDataSetEntries;
        public List<Data> allData;
        public object security;

        /// <summary>
        /// With the default _size of -1 the loop does not run and every field stays at its default.
        /// </summary>
        public GoosePduSequence(byte[] _buffer, int _index, int _size=-1)
        {
            this.buffer = _buffer;
            this.index = _index;
            this.size = _size;

            // i is relative to index. It advances by the identifier size, then the length size,
            // then (at the end of the loop) the content length, so the next item is found whether
            // or not the tag was handled.
            for (int i = 0; i < size;)
            {
                OctetsIdentifier tempIdf = new OctetsIdentifier(buffer, index + i);
                i += tempIdf.Size;
                OctetsLength tempLen = new OctetsLength(buffer, index + i);
                i += tempLen.Size;
                switch (tempIdf.Tag)
                {
                    case 0:
                        {
                            GocbRef = OctetConverter.ToVisibleString(buffer, index + i, tempLen.Length);
                            break;
                        }
                    case 1:
                        {
                            timeAllowedToLive = OctetConverter.ToUInt(buffer, index + i, tempLen.Length) ?? 0xffffffff;
                            break;
                        }
                    case 2:
                        {
                            datSet = OctetConverter.ToVisibleString(buffer, index + i, tempLen.Length);
                            break;
                        }
                    case 3:
                        {
                            GoID = OctetConverter.ToVisibleString(buffer, index + i, tempLen.Length);
                            break;
                        }
                    case 4:
                        {
                            T = OctetConverter.ToUtcTime(buffer, index + i, tempLen.Length);
                            break;
                        }
                    case 5:
                        {
                            stNum = OctetConverter.ToUInt(buffer, index + i, tempLen.Length) ?? 0xffffffff;
                            break;
                        }
                    case 6:
                        {
                            sqNum = OctetConverter.ToUInt(buffer, index + i, tempLen.Length) ?? 0xffffffff;
                            break;
                        }
                    case 7:
                        {
                            // Only the first content byte is read, whatever the length; any
                            // nonzero value is true.
                            test = OctetConverter.ToBoolean(buffer[index + i]);
                            break;
                        }
                    case 8:
                        {
                            confRev = OctetConverter.ToUInt(buffer, index + i, tempLen.Length) ?? 0xffffffff;
                            break;
                        }
                    case 9:
                        {
                            needsCommissioning = OctetConverter.ToBoolean(buffer[index + i]);
                            break;
                        }
                    case 10:
                        {
                            numDataSetEntries = OctetConverter.ToUInt(buffer, index + i, tempLen.Length) ?? 0xffffffff;
                            break;
                        }
                    case 11:
                        {
                            // The allData content is itself a run of TLV items, and each one
                            // becomes a Data in order.
                            allData = OctetConverter.ToData(buffer, index + i, tempLen.Length);
                            break;
                        }
                    // Tags outside 0-11 are skipped by the length step below.
                    default:
                        break;
                };
                i += tempLen.Length;
            }
        }
    }

    /// <summary>
    /// One decoded data value. The tag number is cast to DataType, and the switch picks the
    /// converter.
    /// </summary>
    public class Data
    {
        public DataType type;
        private object _content;
        /// <summary>
        /// Element count or byte width of _content. Content uses it to choose between the 4-byte
        /// and 8-byte casts, and 0 means "no value".
        /// </summary>
        private int _dim;

        public Data(int tag, byte[] buffer, int index, int size)
        {
            type = (DataType)tag;
            switch (type)
            {
                case DataType.array:
                    _content = OctetConverter.ToArray(buffer, index, size);
                    // If ToArray returns null (mixed element types), this cast yields null and the
                    // Length access throws, so mixed arrays do not reach the null check below.
                    _dim = ((Data[])_content).Length;
                    break;
                case DataType.structure:
                    _content = OctetConverter.ToData(buffer, index, size);
                    _dim = ((List<Data>)_content).Count;
                    break;
                case DataType.boolean:
                    _content = OctetConverter.ToBoolean(buffer[index]);
                    _dim = 1;
                    break;
                case DataType.bit_string:
                    _content = OctetConverter.ToBitString(buffer, index, size);
                    _dim = ((bool[])_content).Length;
                    break;
                case DataType.integer:
                    // The assignment inside the condition stores the boxed result. ToInt returns
                    // null for more than four significant bytes, and then the 8-byte ToLong is
                    // tried. If both fail, _content is null and _dim is reset below.
                    if ((_content = OctetConverter.ToInt(buffer, index, size)) != null)
                        _dim = 4;
                    else if ((_content = OctetConverter.ToLong(buffer, index, size)) != null)
                        _dim = 8;
                    break;
                case DataType.unsigned:
                    if ((_content = OctetConverter.ToUInt(buffer, index, size)) != null)
                        _dim = 4;
                    else if ((_content = OctetConverter.ToULong(buffer, index, size)) != null)
                        _dim = 8;
                    break;
                case DataType.floating:
                    _content = OctetConverter.ToFloat(buffer, index, size);
                    // For a 5-byte float content (a leading byte plus four value bytes) this gives
                    // 4.
                    _dim = size - 1;
                    break;
                case DataType.octet_string:
                    _content = OctetConverter.ToOctetString(buffer, index, size);
                    _dim = ((byte[])_content).Length;
                    break;
                case DataType.visible_string:
                    _content = OctetConverter.ToVisibleString(buffer, index, size);
                    _dim = ((string)_content)?.Length ?? 0;
                    break;
                case DataType.utcTime:
                    _content = OctetConverter.ToUtcTime(buffer, index, size);
                    _dim = 8;
                    break;
            }
            // Any converter that returns null, or a type outside the switch, leaves _dim at 0, so
            // Content returns null instead of failing a cast.
            if (_content == null)
                _dim = 0;
        }

        /// <summary>
        /// Casts _content back to its CLR type by type and _dim. An empty array, structure, bit
        /// string, octet string or string also has _dim 0, so it is returned as null rather than as
        /// an empty value.
        /// </summary>
        public dynamic Content
        {
            get
            {
                if (_dim == 0)
                    return null;
                switch (type)
                {
                    case DataType.array:
                        return _content as Data[];
                    case DataType.structure:
                        return _content as List<Data>;
                    case DataType.boolean:
                        return (bool)_content;
                    case DataType.bit_string:
                        return _content as bool[];
                    case DataType.floating:
                        return (float)_content;
                    case DataType.integer:
                        // _dim 4 means the value was boxed as int (or uint below); 8 means long
                        // (or ulong). Unboxing to the wrong width would throw.
                        if (_dim == 4)
                            return (int)_content;
                        return (long)_content;
                    case DataType.unsigned:
                        if (_dim == 4)
                            return (uint)_content;
                        return (ulong)_content;
                    case DataType.octet_string:
                        return _content as byte[];
                    case DataType.visible_string:
                        return _content as string;
                    case DataType.utcTime:
                        return _content as UtcTime;
                    default:
                        return _content;
                }
            }
        }
    }

    /// <summary>
    /// Same 8-byte header as PacketGoose. The reserved words are kept private here.
    /// </summary>
    public class PacketSV
    {
        private byte[] buffer;
        private int index;

        public ushort APPID;
        public ushort Length;
        private ushort Reserved1;
        private ushort Reserved2;
        public savPduSequence savPdu;

        public PacketSV(byte[] _array, int _index)
        {
            this.buffer = _array;
            this.index = _index;
            byte[] temp = new byte[2] { buffer[index + 1], buffer[index] };
            this.APPID = BitConverter.ToUInt16(temp, 0);
            temp[1] = buffer[index + 2];
            temp[0] = buffer[index + 3];
            this.Length = BitConverter.ToUInt16(temp, 0);
            temp[1] = buffer[index + 4];
            temp[0] = buffer[index + 5];
            this.Reserved1 = BitConverter.ToUInt16(temp, 0);
            temp[1] = buffer[index + 6];
            temp[0] = buffer[index + 7];
            this.Reserved2 = BitConverter.ToUInt16(temp, 0);

            OctetsIdentifier tempIdf = new OctetsIdentifier(buffer, index + 8);
            OctetsLength tempLen = new OctetsLength(buffer, index + 8 + tempIdf.Size);
            // The SV PDU must be application-class, constructed, tag 0, i.e. identifier byte 0x60;
            // otherwise savPdu is null.
            if (tempIdf.Class == TagClass.Application && tempIdf.Complex && tempIdf.Tag == 0)
                savPdu = new savPduSequence(buffer, index + 8 + tempIdf.Size + tempLen.Size, tempLen.Length);
            else
                savPdu = null;
        }
    }

    /// <summary>
    /// Walks the SV PDU. Tag 0 is the ASDU count, tag 1 is skipped, and tag 2 holds the ASDU list.
    /// </summary>
    public class savPduSequence
    {
        public ushort nASDU;
        public object security;
        public List<AsduSequence> ASDU;

        public savPduSequence(byte[] buffer, int index, int size)
        {
            for (int i = 0; i < size;)
            {
                OctetsIdentifier tempIdf = new OctetsIdentifier(buffer, index + i);
                i += tempIdf.Size;
                OctetsLength tempLen = new OctetsLength(buffer, index + i);
                i += tempLen.Size;
                switch (tempIdf.Tag)
                {
                    case 0:
                        {
                            // Null becomes 65535, and the cast keeps the low 16 bits, e.g. 70000
                            // becomes 4464.
                            nASDU = (ushort)(OctetConverter.ToUInt(buffer, index + i, tempLen.Length) ?? 65535);
                            break;
                        }
                    case 1:
                        {
                            break;
                        }
                    case 2:
                        {
                            // Tag 2 is accepted only as a context-class constructed item.
                            // Otherwise ASDU is set to null, and its content is still skipped by
                            // the outer step.
                            if (tempIdf.Complex && tempIdf.Class == TagClass.ContextDefined)
                            {
                                ASDU = new List<AsduSequence>();
                                // j is relative to the start of the tag-2 content. Only universal
                                // constructed tag 16 items (SEQUENCE, byte 0x30) become
                                // AsduSequence; anything else is stepped over by its length.
                                for (int j = 0; j < tempLen.Length;)
                                {
                                    OctetsIdentifier tempIdf1 = new OctetsIdentifier(buffer, index + i + j);
                                    j += tempIdf1.Size;
                                    OctetsLength tempLen1 = new OctetsLength(buffer, index + i + j);
                                    j += tempLen1.Size;
                                    if (tempIdf1.Tag == 0x10 && tempIdf1.Class == TagClass.Universal && tempIdf1.Complex)
                                    {
                                        ASDU.Add(new AsduSequence(buffer, index + i + j, tempLen1.Length));
                                    }
                                    j += tempLen1.Length;
                                }
                            }
                            else
                                ASDU = null;
                            break;
                        }
                    default:
                        break;
                }
                i += tempLen.Length;
            }
        }
    }

    /// <summary>
    /// Decodes one ASDU's TLV items by tag number. The fields are nullable, so an absent tag, or a
    /// ToUInt result over four significant bytes, leaves null rather than a placeholder value.
    /// </summary>
    public class AsduSequence
    {
        public string svID;
        public string datSet;
        public uint? smpCnt;
        public uint? confRef;
        public UtcTime refrTm;
        public bool? smpSynch;
        public uint? smpRate;
        public PhaseMeasures PhsMeas1;

        public AsduSequence(byte[] buffer, int index, int size)
        {
            for (int i = 0; i < size;)
            {
                OctetsIdentifier tempIdf = new OctetsIdentifier(buffer, index + i);
                i += tempIdf.Size;
                OctetsLength tempLen = new OctetsLength(buffer, index + i);
                i += tempLen.Size;
                switch (tempIdf.Tag)
                {
                    case 0:
                        {
                            svID = OctetConverter.ToVisibleString(buffer, index + i, tempLen.Length);
                            break;
                        }
                    case 1:
                        {
                            datSet = OctetConverter.ToVisibleString(buffer, index + i, tempLen.Length);
                            break;
                        }
                    case 2:
                        {
                            smpCnt = OctetConverter.ToUInt(buffer, index + i, tempLen.Length);
                            break;
                        }
                    case 3:
                        {
                            confRef = OctetConverter.ToUInt(buffer, index + i, tempLen.Length);
                            break;
                        }
                    case 4:
                        {
                            refrTm = OctetConverter.ToUtcTime(buffer, index + i, tempLen.Length);
                            break;
                        }
                    case 5:
                        {
                            smpSynch = OctetConverter.ToBoolean(buffer[index + i]);
                            break;
                        }
                    case 6:
                        {
                            smpRate = OctetConverter.ToUInt(buffer, index + i, tempLen.Length);
                            break;
                        }
                    case 7:
                        {
                            // Tag 7 content is handed whole to PhaseMeasures.
                            PhsMeas1 = new PhaseMeasures(buffer, index + i, tempLen.Length);
                            break;
                        }
                    default:
                        break;
                }
                i += tempLen.Length;
            }
        }
    }

    /// <summary>
    /// Splits the content into consecutive 8-byte pairs: a 4-byte signed value followed by a 4-byte
    /// quality word. For example, 64 bytes give eight entries in each list.
    /// </summary>
    public class PhaseMeasures
    {
        private List<int> Value;
        private List<uint> Quality;

        public PhaseMeasures(byte[] buffer, int index, int size)
        {
            Value = new List<int>();
            Quality = new List<uint>();
            for (int i = 0; i < size; i += 8)
            {
                // With a size of exactly 4, ToInt and ToUInt never return null, so these fallbacks
                // are not taken for whole pairs.
                Value.Add(OctetConverter.ToInt(buffer, index + i, 4) ?? 0);
                Quality.Add(OctetConverter.ToUInt(buffer, index + i + 4, 4) ?? 0xffffffff);
            }
        }
    }

    /// <summary>
    /// Helpers that turn content octets into values. Each takes the buffer, the absolute start of
    /// the content and the content length.
    /// </summary>
    static class OctetConverter
    {
        /// <summary>
        /// Decodes the binary form of a BER REAL, i.e. a first byte with bit 0x80 set; every other
        /// first byte, and an empty span, gives 0. The result is sign × mantissa × 2^F ×
        /// base^exponent.
        /// </summary>
        public static double ToReal(byte[] buffer, int index, int size)
        {
            int sign;
            int bases = 0;
            long mantissa = 0, exponent = 0;

            if (size <= 0)
                return 0;
            if ((buffer[index] & 0x80) != 0)
            {
                sign = ((buffer[index] & 0x40) != 0) ? -1 : 1;
                // Bits 5-4 select base 2, 8 or 16. The value 2 leaves bases at 0.
                switch((buffer[index] & 0x30)>>4 )
                {
                    case 0x00:
                        bases = 2;
                        break;
                    case 0x01:
                        bases = 8;
                        break;
                    case 0x03:
                        bases = 16;
                        break;
                    default:
                        break;
                }
                // Bits 3-2 are the scaling factor F (0-3), applied as 2^F.
                int scaling = (buffer[index] & 0x0c) >> 2;
                int ex, ext = 0;
                // Bits 1-0 give the exponent length: 1, 2 or 3 octets, or, for 3, a count in the
                // next byte. A set top bit sign-extends, e.g. a single exponent byte 0xFF gives
                // -256 | 255 = -1.
                switch (buffer[index] & 0x03)
                {
                    case 0x00:
                        if ((buffer[index + 1] & 0x80) != 0)
                            exponent = -256;
                        exponent |= buffer[index + 1];
                        ext = 2;
                        break;
                    case 0x01:
                        if ((buffer[index + 1] & 0x80) != 0)
                            exponent = -65536;
                        exponent |= buffer[index + 1] << 8 | buffer[index + 2];
                        ext = 3;
                        break;
                    case 0x02:
                        if ((buffer[index + 1] & 0x80) != 0)
                            exponent = -16777216;
                        exponent |= buffer[index + 1] << 16 | buffer[index + 2] << 8 | buffer[index + 3];
                        ext = 4;
                        break;
                    default:
                        ex = buffer[index + 1];
                        if ((buffer[index + 2] & 0x80) != 0)
                            exponent = -1 << 8 * ex;
                        int temp = 0;
                        for (int i = 0; i < ex; i++)
                            temp = temp << 8 | buffer[index + 2 + i];
                        exponent |= temp;
                        ext = ex + 2;
                        break;
                }
                // The mantissa is every octet after the exponent, big-endian. Example: 0x80 0x00
                // 0x05 gives base 2, F 0, exponent 0 and mantissa 5, so the result is 5.0.
                for (int i = ext; i< size;i++)
                    mantissa = mantissa << 8 | buffer[index + i];
                return sign * mantissa * (int)Math.Pow(2, scaling) * Math.Pow(bases, exponent);
            }
            return 0;
        }

        /// <summary>
        /// Reads consecutive TLV items in the span and builds a Data from each tag number, ignoring
        /// class and the constructed bit. An empty span gives an empty list.
        /// </summary>
        public static List<Data> ToData(byte[] buffer, int index, int size)
        {
            List<Data> _value = new List<Data>();
            for (int i = 0; i < size;)
            {
                OctetsIdentifier tempIdf = new OctetsIdentifier(buffer, index + i);
                i += tempIdf.Size;
                OctetsLength tempLen = new OctetsLength(buffer, index + i);
                i += tempLen.Size;

                _value.Add(new Data(tempIdf.Tag, buffer, index + i, tempLen.Length));

                i += tempLen.Length;
            }
            return _value;
        }

        /// <summary>
        /// Requires every element to share the first element's type; any mismatch gives null. Empty
        /// and single-element lists pass.
        /// </summary>
        public static Data[] ToArray(byte[] buffer, int index, int size)
        {
            List<Data> _value = ToData(buffer, index, size);
            for (int i = 1; i < _value.Count; i++)
                if (_value[i].type != _value[0].type)
                    return null;
            return _value.ToArray();
        }

        public static bool ToBoolean(byte value)
        {
            return (value != 0);
        }

        /// <summary>
        /// Big-endian two's complement. _value starts as all ones when the first byte is negative,
        /// so shifting in fewer than four bytes still sign-extends; e.g. FF 85 gives -123.
        /// </summary>
        public static int? ToInt(byte[] buffer, int index, int size)
        {
            int _value = ((buffer[index] & 0x80) == 0) ? 0x00 : unchecked((int)0xffffffff);

            int t = 0;
            // Bytes beyond four are accepted only as redundant sign padding, meaning 0x00 before a
            // clear top bit or 0xFF before a set one. For example, FF FF FF FF 85 skips one byte
            // and gives -123, while 01 00 00 00 00 returns null and Data then tries ToLong.
            while (size - t > 4)
            {
                if (buffer[index + t] == (((buffer[index + t + 1] & 0x80) == 0) ? 0x00 : 0xff))
                    t++;
                else
                    return null;
            }

            for (int i = t; i < size; i++)
            {
                _value = (_value << 8) | buffer[index + i];
            }
            return _value;
        }

        /// <summary>
        /// Same scheme as ToInt with an 8-byte limit.
        /// </summary>
        public static long? ToLong(byte[] buffer, int index, int size)
        {
            long _value = ((buffer[index] & 0x80) == 0) ? 0x00 : unchecked((long)0xffffffffffffffff);
            int t = 0;
            while(size-t>8)
            {
                if (buffer[index + t] == (((buffer[index + t + 1] & 0x80) == 0) ? 0x00 : 0xff))
                    t++;
                else
                    return null;
            }

            for (int i = t; i < size; i++)
            {
                _value = (_value << 8) | buffer[index + i];
            }
            return _value;
        }

        
        /// <summary>
        /// Bytes beyond four must be 0x00, as BER adds in front of a high-bit value. For example,
        /// 00 FF FF FF FF gives 4294967295, while a nonzero extra byte gives null and Data then
        /// tries ToULong.
        /// </summary>
        public static uint? ToUInt(byte[] buffer, int index, int size)
        {
            uint _value=0;
            int t = 0;

            while (size - t > 4)
            {
                if (buffer[index + t] == 0x00)
                    t++;
                else
                    return null;
            }
            for (int i = t; i < size; i++)
            {
                _value = (_value << 8) | buffer[index + i];
            }
            return _value;
        }

        public static ulong? ToULong(byte[] buffer, int index, int size)
        {
            ulong _value = 0;
            int t = 0;
            while (size - t > 8)
            {
                if (buffer[index + t] == 0x00)
                    t++;
                else
                    return null;
            }

            for (int i = t; i < size; i++)
            {
                _value = (_value << 8) | buffer[index + i];
            }
            return _value;
        }

        /// <summary>
        /// Uses the last four content bytes as a big-endian IEEE single and reverses them for
        /// BitConverter on a little-endian host. Any bytes before them are skipped, e.g. 08 41 20
        /// 00 00 gives 10.0f; fewer than four bytes give null.
        /// </summary>
        public static float? ToFloat(byte[] buffer, int index, int size)
        {
            if (size >= 4)
            {
                byte[] _value = new byte[4];
                for (int i = 0; i < 4; i++)
                {
                    _value[i] = buffer[index + size - 1 - i];
                }
                return BitConverter.ToSingle(_value, 0);
            }
            else
                return null;
        }

        /// <summary>
        /// Only an 8-byte timestamp is accepted; any other length gives null.
        /// </summary>
        public static UtcTime ToUtcTime(byte[] buffer, int index, int size)
        {
            if (size != 8)
                return null;
            return new UtcTime(buffer, index);
        }

        /// <summary>
        /// The first content byte is the number of unused trailing bits (0-7), and the bits are
        /// returned most-significant first. Example: 06 C0 yields 8 - 6 = 2 bits, both true; a lone
        /// 00 yields an empty array.
        /// </summary>
        public static bool[] ToBitString(byte[] buffer, int index, int size)
        {
            if (size < 1)
                return null;
            int pad = buffer[index];
            if (pad > 7 || pad < 0)
                return null;
            if ((size - 1) * 8 < pad)
                return null;
            bool[] value = new bool[(size - 1) * 8 - pad];
            for (int i = 0; i < value.Length; i++)
            {
                value[i] = ((buffer[index + i / 8 + 1] >> (7 - i % 8) & 0x01) != 0) ;
            }
            return value;
        }

        /// <summary>
        /// A zero length gives null, not an empty string. Encoding.ASCII decodes bytes above 0x7F
        /// as '?'.
        /// </summary>
        public static string ToVisibleString(byte[] buffer, int index, int size)
        {
            if (size <= 0)
                return null; 
            return Encoding.ASCII.GetString(buffer, index, size);
        }

        /// <summary>
        /// Copies the content out, so later use does not depend on the source buffer; a size of 0
        /// gives an empty array.
        /// </summary>
        public static byte[] ToOctetString(byte[] buffer, int index, int size)
        {
            byte[] value = new byte[size];
            for (int i = 0; i < size; i++)
                value[i] = buffer[index + i];
            return value;
        }
    }

    /// <summary>
    /// Holds an 8-byte big-endian timestamp. The top 32 bits are seconds since 1970-01-01, the next
    /// 24 bits are a binary fraction of a second, and the low byte holds three flag bits and a
    /// 5-bit accuracy.
    /// </summary>
    public class UtcTime
    {
        private long _value;

        public UtcTime(byte[] buffer, int index)
        {
            _value = 0;
            // If fewer than 8 bytes remain, _value stays 0, which reads as 1970-01-01 with all
            // flags clear.
            if (buffer.Length < index + 8)
                return;
            for (int i = 0; i < 8; i++)
            {
                _value = _value << 8 | buffer[index + i];
            }
        }

        public uint Seconds
        {
            get
            {
                return (uint)(_value >> 32);
            }
        }

        public bool LeapSecondsKnown
        {
            get
            {
                return ((_value & 0x80) != 0);
            }
        }

        public bool ClockFailure
        {
            get
            {
                return ((_value & 0x40) != 0);
            }
        }

        public bool ClockNotSync
        {
            get
            {
                return ((_value & 0x20) != 0);
            }
        }

        public byte Accuracy
        {
            get
            {
                // A zero accuracy field is reported as 0x18 instead of 0.
                if ((_value & 0x1F) == 0)
                    return 0x18;
                return (byte)(_value & 0x1F);
            }
        }

        public int Fractions
        {
            get
            {
                // Bits 8-31 are the fraction in units of 2^-24 s; for example, 0x800000 is half a
                // second.
                return (int)(_value >> 8) & 0x00ffffff;
            }
        }

        public long Ticks_100nanoseconds
        {
            get
            {
                // Converts to 100 ns ticks. Seconds 10 with Fractions 0x800000 gives 100,000,000 +
                // round(0.5 × 10,000,000) = 105,000,000.
                return (Seconds * 10000000L + ( (long) Math.Round(Fractions / Math.Pow(2.0, 24) * 10000000, 0)));
            }
        }

        public DateTime Time
        {
            get
            {
                // The 1970 base has DateTimeKind.Unspecified, so the result carries that kind even
                // though the value is UTC.
                return new DateTime(new DateTime(1970, 1, 1).Ticks + Ticks_100nanoseconds);
            }
        }

        /// <summary>
        /// Lets a UtcTime be used wherever a DateTime is expected; a null UtcTime throws
        /// NullReferenceException here.
        /// </summary>
        public static implicit operator DateTime(UtcTime T)
        {
            return T.Time;
        }
    }
}

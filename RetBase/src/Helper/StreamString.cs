using System;
using System.IO;
using System.Text;

namespace RetBase.Helper
{
    /// <summary>
    /// Reads and writes strings on a pipe stream: a two-byte big-endian length, then the
    /// string in UTF-16.
    /// </summary>
    public class StreamString
    {
        private readonly Stream _ioStream;
        private readonly UnicodeEncoding _streamEncoding = new UnicodeEncoding();

        public StreamString(Stream ioStream)
        {
            _ioStream = ioStream;
        }

        public string ReadString()
        {
            int len = _ioStream.ReadByte() * 256;
            len += _ioStream.ReadByte();
            if (len < 0)
                return null;
            byte[] inBuffer = new byte[len];
            int read = 0;
            while (read < len)
            {
                int n = _ioStream.Read(inBuffer, read, len - read);
                if (n <= 0)
                    break;
                read += n;
            }
            return _streamEncoding.GetString(inBuffer, 0, read);
        }

        public int WriteString(string outString)
        {
            byte[] outBuffer = _streamEncoding.GetBytes(outString);
            int len = Math.Min(outBuffer.Length, ushort.MaxValue);
            _ioStream.WriteByte((byte)(len / 256));
            _ioStream.WriteByte((byte)(len & 255));
            _ioStream.Write(outBuffer, 0, len);
            _ioStream.Flush();
            return len + 2;
        }
    }
}

/*
 * Copies a stream from its current position to the end into a byte array, then moves the position
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.IO
{
    public static class StreamHelper
    {
        public static byte[] GetStamp(this Stream input)
        {
            using (MemoryStream output = new MemoryStream())
            {
                long position = input.Position;

                input.CopyTo(output);
                // Needs a seekable stream. Restoring the position lets the caller read the same
                // bytes again.
                input.Position = position;

                var result = output.ToArray();
                output.Close();

                return result;
            }
        }
    }
}

/*
 * Gzip-compresses and decompresses whole byte arrays in memory; each call reads all input and
 * returns a new array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    using System.IO;
    using System.IO.Compression;

    internal static class GzipHelper
    {
        public static byte[] Compress(byte[] src)
        {
            using (var outStream = new MemoryStream())
            {
                using (var inStream = new MemoryStream(src))
                using (var s = new GZipStream(outStream, CompressionMode.Compress))
                {
                    inStream.CopyTo(s);
                }
                // The inner using has disposed the GZipStream, which writes its final block and
                // closes outStream; MemoryStream.ToArray still works on the closed stream.
                return outStream.ToArray();
            }
        }

        public static byte[] Decompress(byte[] src)
        {
            using (var outStream = new MemoryStream())
            {
                using (var inStream = new MemoryStream(src))
                using (var z = new GZipStream(inStream, CompressionMode.Decompress))
                {
                    z.CopyTo(outStream);
                    return outStream.ToArray();
                }
            }
        }
    }

}

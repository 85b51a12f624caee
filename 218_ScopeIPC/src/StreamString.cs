/*
 * Reads and writes strings on a stream without any length prefix or delimiter, using
 * Encoding.Default in both directions. A read returns whatever one Read call delivers, up to 8192
 * bytes. A write sends at most 65535 encoded bytes and flushes. The client builds its own
 * chunk-length header on top of this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ScopeIPC
{
    /// <summary>
    /// 
    /// Defines the data protocol for reading and writing strings on our streams
    /// 
    /// Comments from http://msdn.microsoft.com/en-us/library/system.io.pipes.namedpipeclientstream.aspx
    /// in the section PipeMessage_MSFT.cs
    /// 
    /// </summary>
    internal class StreamString
    {
        private System.IO.Stream ioStream = null;

        public StreamString(System.IO.Stream ioStream)
        {
            this.ioStream = ioStream;
        }

        public string ReadString()
        {
            List<byte> readBufList = new List<byte>();
            byte[] readBufSeg = new byte[8192];

            // A single Read, so a longer message comes back over several ReadString calls. A
            // return of 0 gives "".
            int readedSegLen = ioStream.Read(readBufSeg, 0, 8192);
            if (readedSegLen == 8192)
            {
                readBufList.AddRange(readBufSeg);
            }
            else
            {
                for (int i = 0; i < readedSegLen; i++)
                {
                    readBufList.Add(readBufSeg[i]);
                }
            }

            // Bytes are decoded per call, so a multi-byte character split across two reads decodes
            // incorrectly in both halves.
            return Encoding.Default.GetString(readBufList.ToArray(), 0, readBufList.Count);
        }

        public int WriteString(string outString)
        {
            byte[] outBuffer = Encoding.Default.GetBytes(outString);
            int len = outBuffer.Length;
            // For a string that encodes to 70000 bytes, 65535 are written and 70000 is returned.
            if (len > UInt16.MaxValue)
            {
                len = UInt16.MaxValue;
            }

            ioStream.Write(outBuffer, 0, len);
            ioStream.Flush();

            return outBuffer.Length;
        }
    } 
}

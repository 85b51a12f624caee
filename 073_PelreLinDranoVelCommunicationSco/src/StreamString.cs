/*
 * Wraps a stream with string reads and writes in the system default encoding, putting no length
 * prefix or delimiter around a message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.IO.Pipes;
using System.Security;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Communication.ScopeIPC
{
    internal class StreamString
    {
        private Stream ioStream;
        #region Constructor

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
        }

        #endregion

        #region Function

        /// <summary>
        /// Makes one Read call of at most 8192 bytes and decodes only what it returned; a read of 0
        /// bytes yields an empty string, and bytes past 8192 stay in the stream for the next call.
        /// </summary>
        public string ReadString()
        {
            List<byte> byteList = new List<byte>();
            byte[] bytes = new byte[8192];
            int readBytes = this.ioStream.Read(bytes, 0, 8192);

            if (readBytes == 8192)
            {
                byteList.AddRange(bytes);
            }
            else
            {
                for (int i = 0; i < readBytes; i++)
                {
                    byteList.Add(bytes[i]);
                }
            }

            string outString = Encoding.Default.GetString(byteList.ToArray(), 0, byteList.Count);

            return outString;
        }

        public int WriteString(string outString)
        {
            byte[] outBuffer = Encoding.Default.GetBytes(outString);
            int bufferLen = outBuffer.Length;

            // Sends at most 65535 bytes but returns the full encoded length, so 70000 encoded
            // bytes writes 65535 and returns 70000, letting the caller detect the cut.
            if (bufferLen > UInt16.MaxValue)
            {
                bufferLen = UInt16.MaxValue;
            }

            this.ioStream.Write(outBuffer, 0, bufferLen);
            this.ioStream.Flush();

            return outBuffer.Length;
        }


        #endregion
    }
}

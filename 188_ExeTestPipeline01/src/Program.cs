/*
 * Reads all of standard input and, when the first byte is command 0x01 and the 16-bit field that
 * follows equals 8, rebuilds a gzip stream from the header below, the remaining payload, the CRC32
 * and the raw size, then decompresses it with SharpZipLib. One status byte goes to standard
 * output: 0 by default, 0xff if the decompressor throws a SharpZipBaseException, 0xf1 on any other
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.GZip;

namespace ExeTestPipeline01
{
    class Program
    {
        static void Main(string[] args)
        {
            byte b = 0;
            try
            {
                Stream stdin = Console.OpenStandardInput();
                byte[] strdata = ReadBinary(stdin);
                stdin.Close();

                int idx = 0;

                // Input layout: offset 0 is the command, 1–4 the raw size, 5–6 the 16-bit field,
                // 7–10 the CRC32, and 11 onward the compressed body. Numbers are read in the
                // machine's byte order.
                byte command = strdata[idx++];
                if (command == 0x01)
                {
                    int rawsize = BitConverter.ToInt32(strdata, idx);
                    idx += 4;
                    short formatstrlen = BitConverter.ToInt16(strdata, idx);
                    idx += 2;

                    if (formatstrlen == 0x08)
                    {
                        // gzip header "1f 8b 08 01 7d 23 35 5f 04 00"
                        byte[] gz_header = new byte[] { 0x1f, 0x8b, 0x08, 0x01, 0x7d, 0x23, 0x35, 0x5f, 0x04, 0x00 };
                        List<byte> cs_data = new List<byte>();
                        cs_data.AddRange(gz_header);

                        int crc32                   = BitConverter.ToInt32(strdata, idx);              idx += 4;
                        for (int i = idx; i < strdata.Length; i++)
                        {
                            cs_data.Add(strdata[i]);
                        }
                        // The gzip trailer is the CRC32 followed by the uncompressed size, so
                        // these two appends must keep this order.
                        cs_data.AddRange(BitConverter.GetBytes(crc32));
                        cs_data.AddRange(BitConverter.GetBytes(rawsize));
                        MemoryStream cs = new MemoryStream(cs_data.ToArray());
                        MemoryStream ds = new MemoryStream();

                        try
                        {
                            GZip.Decompress(cs, ds, true);
                        }
                        catch (SharpZipBaseException)
                        {
                            b = 0xff;
                        }

                    }

                }

            }
            catch(Exception)
            {
                // Input shorter than the offsets read above ends up here.
                b = 0xf1;
            }

            BinaryWriter stdout = new BinaryWriter(Console.OpenStandardOutput());
            stdout.Write(b);
            stdout.Close();
        }

        /// <summary>
        /// Reads until Read returns 0 at end of stream, copying only len bytes per pass.
        /// </summary>
        static byte[] ReadBinary(Stream s)
        {
            List<byte> b = new List<byte>();

            byte[] l = new byte[8192000];
            int len;
            do
            {
                len = s.Read(l, 0, 8192000);
                for(int i=0; i<len; i++)
                {
                    b.Add(l[i]);
                }
            } while (len != 0);
            return b.ToArray();
        }
    }
}

// Stand-in for lzma.exe: "e in out" writes the .lzma file of in (5 property bytes, the size as
// 8 bytes little-endian, the LZMA stream), "d in out" reads one back; other switches (-mt2) are
// taken and left. The coding is SharpCompress's LZMA coder.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace Lzma
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 3 || (args[0] != "e" && args[0] != "d"))
            {
                Console.Error.WriteLine("usage: lzma e|d input output");
                return 1;
            }
            try
            {
                using (var input = File.OpenRead(args[1]))
                using (var output = File.Create(args[2]))
                {
                    if (args[0] == "e")
                        Encode(input, output);
                    else
                        Decode(input, output);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        private static void Encode(Stream input, Stream output)
        {
            using (var encoder = new LzmaStream(new LzmaEncoderProperties(), false, output))
            {
                output.Write(encoder.Properties, 0, encoder.Properties.Length);
                output.Write(BitConverter.GetBytes(input.Length), 0, 8);
                input.CopyTo(encoder);
            }
        }

        private static void Decode(Stream input, Stream output)
        {
            var properties = new byte[5];
            var size = new byte[8];
            input.Read(properties, 0, 5);
            input.Read(size, 0, 8);
            long length = BitConverter.ToInt64(size, 0);
            using (var decoder = new LzmaStream(properties, input, input.Length - 13, length))
                decoder.CopyTo(output);
        }
    }
}

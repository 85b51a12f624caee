/*
 * Converts a file between text and gzip form, as chosen by the first argument: "compress" turns
 * text into gzip bytes, and "decompress" turns gzip bytes back into text. Main handles the files
 * and exit codes, while Compress and Decompress work only on in-memory byte arrays. Both
 * directions use Encoding.Default, so a round trip relies on the same default encoding each time.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;


namespace HW_Tag_transfer
{
    class Program
    {
        static int Main(string[] args)
        {
            // With fewer than three arguments, nothing is done and 0 is returned before any
            // argument is indexed.
            if (args.Length < 3)
            {
                return 0;
            }

            String select_ = args[0];
            String inputPath_ = args[1];
            String outputPath_ = args[2];
            if (select_ == "compress")
            {
                try
                {
                    String readFile_ = File.ReadAllText(inputPath_);
                    Byte[] rawData = Encoding.Default.GetBytes(readFile_);
                    Byte[] compData = Compress(rawData);
                    // FileMode.Create overwrites an existing output file from the start.
                    FileStream fs = new FileStream(outputPath_, FileMode.Create, FileAccess.Write, FileShare.None);
                    fs.Write(compData, 0, compData.Length);
                    fs.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return -1;
                }
                // Returns 1 when compression succeeded; a failure is printed and returns -1.
                return 1;
            }
            else if (select_ == "decompress")
            {
                try
                {
                    String outputStr_;
                    Byte[] readFile_ = File.ReadAllBytes(inputPath_);
                    Console.WriteLine("1st arg: " + inputPath_);
                    Byte[] decompData = Decompress(readFile_);
                    outputStr_ = Encoding.Default.GetString(decompData);
                    File.WriteAllText(outputPath_, outputStr_);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return -1;
                }
                // Returns 2 when decompression succeeds; any unrecognised mode returns 3 below.
                return 2;
            }
            else
            {
                return 3;
            }

        }

        private static Byte[] Compress(Byte[] rawData)
        {
            MemoryStream ms = new MemoryStream();
            GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Compress, true);
            compressedzipStream.Write(rawData, 0, rawData.Length);
            // Closing the gzip stream writes its last block and footer, and leaveOpen true keeps
            // ms readable, so ToArray afterwards holds the complete gzip data.
            compressedzipStream.Close();
            return ms.ToArray();
        }

        private static Byte[] Decompress(Byte[] zippedData)
        {
            MemoryStream ms = new MemoryStream(zippedData);
            GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Decompress);
            MemoryStream outBuffer = new MemoryStream();
            // The buffer is only as large as the compressed input, so output larger than that is
            // copied over several passes until Read returns 0.
            Byte[] buffer = new byte[ms.Length];
            while (true)
            {
                int size = compressedzipStream.Read(buffer, 0, buffer.Length);

                if (size > 0)
                {
                    outBuffer.Write(buffer, 0, size);
                }
                else
                {
                    break;
                }
            }
            // Without leaveOpen, closing the gzip stream also closes ms, while outBuffer stays
            // readable for ToArray.
            compressedzipStream.Close();
            return outBuffer.ToArray();
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace SolsaVel.Common.Utility.IO
{
    public static partial class ZipUtility
    {
        /// <summary>
        /// A zip archive in memory with one entry per file name.
        /// </summary>
        public static MyResult<byte[]> Zip(Dictionary<string, byte[]> files, CompressionLevel compressionLevel)
        {
            try
            {
                using (var output = new MemoryStream())
                {
                    using (var archive = new ZipArchive(output, ZipArchiveMode.Create, true))
                    {
                        foreach (var file in files)
                        {
                            using (var entry = archive.CreateEntry(file.Key, compressionLevel).Open())
                                entry.Write(file.Value, 0, file.Value.Length);
                        }
                    }
                    return MyResult<byte[]>.OK(output.ToArray());
                }
            }
            catch (Exception e)
            {
                return MyResult<byte[]>.Failure(e);
            }
        }

        /// <summary>
        /// The files of a zip archive in memory, by entry name.
        /// </summary>
        public static MyResult<Dictionary<string, byte[]>> UnZip(byte[] data)
        {
            try
            {
                var files = new Dictionary<string, byte[]>();
                using (var archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    foreach (var entry in archive.Entries)
                    {
                        using (var input = entry.Open())
                        using (var output = new MemoryStream())
                        {
                            input.CopyTo(output);
                            files[entry.FullName] = output.ToArray();
                        }
                    }
                }
                return MyResult<Dictionary<string, byte[]>>.OK(files);
            }
            catch (Exception e)
            {
                return MyResult<Dictionary<string, byte[]>>.Failure(e);
            }
        }
    }
}

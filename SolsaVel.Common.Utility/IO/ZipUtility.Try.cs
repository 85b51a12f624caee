using System.Collections.Generic;
using System.IO.Compression;

namespace SolsaVel.Common.Utility.IO
{
    public static partial class ZipUtility
    {
        /// <summary>
        /// Zip in the Try form: false (and null) when the archive cannot be made.
        /// </summary>
        public static bool TryZip(Dictionary<string, byte[]> files, out byte[] zipped, CompressionLevel compressionLevel)
        {
            var result = Zip(files, compressionLevel);
            zipped = result.Result ? result.ReturnValue : null;
            return result.Result;
        }

        /// <summary>
        /// UnZip in the Try form: false (and null) when the data is no zip archive.
        /// </summary>
        public static bool TryUnZip(byte[] data, out Dictionary<string, byte[]> files)
        {
            var result = UnZip(data);
            files = result.Result ? result.ReturnValue : null;
            return result.Result;
        }
    }
}

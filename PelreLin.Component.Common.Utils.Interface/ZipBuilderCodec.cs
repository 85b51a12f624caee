using System.IO;
using System.IO.Compression;

namespace PelreLin.Component.Common.Utils
{
    /// <summary>
    /// Unpacks the compressed content of a file of the older format.
    /// </summary>
    public static class ZipBuilderCodec
    {
        /// <summary>
        /// The unpacked bytes, or null when the data is not compressed content.
        /// </summary>
        public static byte[] Decode(byte[] data)
        {
            try
            {
                using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    input.CopyTo(output);
                    return output.ToArray();
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }
    }
}

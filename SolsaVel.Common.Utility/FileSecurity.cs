using System.IO;
using System.Linq;
using System.Text;

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// The DES key and initial vector of the encrypted project files (an encrypted file is the
    /// cipher text followed by a 4-byte marker), and the test for that marker. The key, vector and
    /// marker are this tree's own: files encrypted by another build of the product do not decrypt.
    /// </summary>
    public static class FileSecurity
    {
        /// <summary>
        /// 8 ASCII characters, the DES key size.
        /// </summary>
        public static readonly string Key = "SVprjKey";

        /// <summary>
        /// 8 ASCII characters, the DES block size.
        /// </summary>
        public static readonly string InitialVector = "SVprjIV0";

        /// <summary>
        /// The 4 bytes that end an encrypted file.
        /// </summary>
        public static readonly byte[] EncryptMarker = Encoding.ASCII.GetBytes("SVEN");

        /// <summary>
        /// True when the file ends with the marker of an encrypted file.
        /// </summary>
        public static bool IsEncryptFile(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                if (stream.Length < EncryptMarker.Length)
                {
                    return false;
                }
                var tail = new byte[EncryptMarker.Length];
                stream.Seek(-EncryptMarker.Length, SeekOrigin.End);
                stream.Read(tail, 0, tail.Length);
                return tail.SequenceEqual(EncryptMarker);
            }
        }
    }
}

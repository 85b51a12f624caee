using System.Security.Cryptography;
using System.Text;

namespace SolsaVel.Common.Utility.Cryptography
{
    public static class Md5Utility
    {
        /// <summary>
        /// The MD5 hash of the data as lower-case hex text.
        /// </summary>
        public static string MD5ToString(byte[] data)
        {
            using (var md5 = MD5.Create())
            {
                var text = new StringBuilder();
                foreach (var b in md5.ComputeHash(data))
                {
                    text.Append(b.ToString("x2"));
                }
                return text.ToString();
            }
        }
    }
}

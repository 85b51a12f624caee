using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PelreLin.DranoVel.Security.Cryption
{
    /// <summary>
    /// AES-256 in CBC mode. A key of any length is turned into the cipher key by SHA-256 and into
    /// the IV by MD5, so the same password bytes always give the same cipher.
    /// </summary>
    public class AES
    {
        public static byte[] Encrypt(byte[] datas, byte[] key)
        {
            using (var aes = Create(key))
            using (var encryptor = aes.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(datas, 0, datas.Length);
            }
        }

        public static byte[] Decrypt(byte[] datas, byte[] key)
        {
            using (var aes = Create(key))
            using (var decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(datas, 0, datas.Length);
            }
        }

        /// <summary>
        /// The text is encrypted as UTF-8 and returned as Base64.
        /// </summary>
        public static string Encrypt(string text, byte[] key)
        {
            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(text), key));
        }

        public static string Decrypt(string text, byte[] key)
        {
            return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(text), key));
        }

        private static Aes Create(byte[] key)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var sha = SHA256.Create())
            using (var md5 = MD5.Create())
            {
                aes.Key = sha.ComputeHash(key);
                aes.IV = md5.ComputeHash(key);
            }
            return aes;
        }
    }
}

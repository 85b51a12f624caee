/*
 * Turns a Base64 string into plain text by AES decryption, with a key and IV derived from a fixed
 * password and salt, so equal input always decrypts to equal output and no state is kept between
 * calls.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PelreLin.DranoVel.Web.Service
{
    public static class Decryptor
    {
        
        private const string DECRYPTIONKEY = "DECRYPTION_KEY_PLACEHOLDER";

        public static string Decrypt(string cipherText)
        {
            string text = $"Decryption of the encrypted text {cipherText} using AES key is";
            
            // Base64 uses '+', which URL decoding turns into a space, and restoring it lets such
            // input parse. Input that is not valid Base64 still throws FormatException.
            cipherText = cipherText.Replace(" ", "+");
            
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            
            using (Aes encryptor = Aes.Create())
            {
                
                // This is PBKDF2 with its default iteration count: the first 32 bytes become an
                // AES-256 key, and the next 16 bytes from the same stream become the IV.
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(DECRYPTIONKEY, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c });
                
                encryptor.Key = pdb.GetBytes(32);
                
                encryptor.IV = pdb.GetBytes(16);
                
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }
                    // Plain bytes are read as UTF-16, so the text must have been encrypted from
                    // that encoding. A wrong key or bad padding makes Close above throw
                    // CryptographicException.
                    cipherText = Encoding.Unicode.GetString(ms.ToArray());
                }
            }

            return cipherText;
        }
    }
}

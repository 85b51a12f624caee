/*
 * Appends an encrypted copy of the password to AES output and strips it off again. pack keys that
 * copy with the first 8 cipher bytes plus 8 bytes of KeyManager.Key1, then adds one last byte
 * holding the copy's length XORed with the first cipher byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Security.Cryption
{
    /// <summary>
    /// 为加密的密码添加防碰撞措施
    /// </summary>
    public class PasswordShell
    {
        public static byte[] pack(byte[] encryptBs, byte[] pw)
        {
            var pbs = new byte[16];
            Array.Copy(encryptBs, pbs, 8);
            Array.Copy(KeyManager.Key1, 0, pbs, 8, 8);
            var pwBS = AES.Encrypt(pw, pbs);
            var plen = (byte)pwBS.Length;
            var list = new List<byte>();
            list.AddRange(encryptBs);
            list.AddRange(pwBS);
            // Example: a 16-byte password block and a first byte of 0x20 give 0x30, and upack gets
            // back 0x30 ^ 0x20 = 16. The length has to fit in one byte.
            list.Add((byte)(plen ^ encryptBs[0]));
            return list.ToArray();
        }
        public static byte[] upack(byte[] encryptBs, byte[] pw = null)
        {
            try
            {
                var pbs = new byte[16];
                Array.Copy(encryptBs, pbs, 8);
                Array.Copy(KeyManager.Key1, 0, pbs, 8, 8);
                var plen = (byte)(encryptBs[encryptBs.Length - 1] ^ encryptBs[0]);
                byte[] pwBs = new byte[plen];
                Array.Copy(encryptBs, encryptBs.Length - plen - 1, pwBs, 0, plen);
                pw = AES.Decrypt(pwBs, pbs);
                return encryptBs.Take(encryptBs.Length - plen - 1).ToArray();
            }
            catch (Exception ex)
            {
                // Any failure, such as input shorter than 8 bytes, returns the input unchanged.
                return encryptBs;
            }
        }
    }
}

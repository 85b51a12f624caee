/*
 * Hashes bytes or UTF-8 text with one process-wide algorithm that is chosen on first use: MD5
 * normally, SHA-1 when the Windows FIPS algorithm policy is on. Algorithm can replace that choice,
 * and setting it to null makes the next read choose again.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using DraneZa;
using Microsoft.Win32;

namespace EcEniEngine
{
    public class EcHash
    {
        private static IAlgorithm _algorithm;

        /// <summary>
        /// Hash algorithm.
        /// </summary>
        public static IAlgorithm Algorithm
        {
            // lazy initialized
            get
            {
                return _algorithm ?? (_algorithm = DeaultAlgorithmCreator.Create());
            }
            set { _algorithm = value; }
        }

        public static byte[] Compute(byte[] data)
        {
            if (Logger.InternalError.AssertArgument(data != null, "EcHash.Compute: data is null!")) return null;

            return Algorithm.ComputeHash(data);
        }

        public static string Compute(string data)
        {
            if (Logger.InternalError.AssertArgument(data != null, "EcHash.Compute: data is null!")) return null;

            // The text is encoded as UTF-8 before hashing, and EcTypeConverter turns the resulting
            // hash bytes into a string.
            return EcTypeConverter.ConvertByteArrayToString(Compute(Encoding.UTF8.GetBytes(data)));
        }

        /// <summary>
        /// Non static class representing default hash algorithm creator.
        /// </summary>
        public class DeaultAlgorithmCreator
        {
            private static bool IsFipsEnabled()
            {
                try
                {
                    // Reads the policy's Enabled value. A missing key gives null, a missing value
                    // gives the default 0, and a value that is not an int fails the cast and lands
                    // in the catch; each of these counts as disabled.
                    object val = Registry.GetValue(
                       "HKEY_LOCAL_MACHINE\\System\\CurrentControlSet\\Control\\Lsa\\FipsAlgorithmPolicy",
                       "Enabled", 0);

                    if (val != null && (int)val == 1)
                        return true;

                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            public static IAlgorithm Create()
            {
                return !IsFipsEnabled() ? new Md5Algorithm() : new Sha1Algorithm();
            }
        }

        public class Md5Algorithm : IAlgorithm
        {
            /// <summary>
            /// Creates and disposes a new hash object on each call.
            /// </summary>
            public byte[] ComputeHash(byte[] data)
            {
                using (var md5 = MD5.Create())
                {
                    return md5.ComputeHash(data);
                }
            }
        }

        public class Sha1Algorithm : IAlgorithm
        {
            public byte[] ComputeHash(byte[] data)
            {
                using (var sha1 = SHA1.Create())
                {
                    return sha1.ComputeHash(data);
                }
            }
        }

        public interface IAlgorithm
        {
            byte[] ComputeHash(byte[] data);
        }
    }
}

using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// Helpers on the content of objects.
    /// </summary>
    public static class ObjectDeepCopy
    {
        /// <summary>
        /// A hash of the object's content (its public data serialized to JSON): two objects holding
        /// the same values give the same hash, whatever their identity.
        /// </summary>
        public static string GetHash(object obj)
        {
            var json = JsonConvert.SerializeObject(obj);
            using (var sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(json))).Replace("-", string.Empty);
            }
        }
    }
}

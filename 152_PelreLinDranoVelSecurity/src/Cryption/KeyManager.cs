using System.Text;

namespace PelreLin.DranoVel.Security.Cryption
{
    /// <summary>
    /// The built-in keys: Key1 salts the password block of PasswordShell, Key2 is the password of
    /// data encrypted without one, Key3 the password of AES archives zipped without one.
    /// </summary>
    public class KeyManager
    {
        public static readonly byte[] Key1 = Encoding.UTF8.GetBytes("DvShell1");
        public static readonly byte[] Key2 = Encoding.UTF8.GetBytes("DranoVel.Security.Key2");
        public static readonly string Key3 = "DranoVel.Security.Key3";
    }
}

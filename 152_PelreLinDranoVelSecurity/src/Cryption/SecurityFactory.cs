/*
 * Builds a new AESSecurityAdapter with fixed Key and IvKey strings on every call.
 */
namespace PelreLin.DranoVel.Security.Cryption
{
    public class SecurityFactory
    {
        public static ISecurityService getSecurityService()
        {
            return new AESSecurityAdapter()
            {
                Key = "password",
                IvKey = "12345678"
            };
        }
    }
}

namespace PelreLin.DranoVel.Security.Cryption
{
    /// <summary>
    /// The security service that SecurityFactory hands out.
    /// </summary>
    public interface ISecurityService
    {
    }

    public class AESSecurityAdapter : ISecurityService
    {
        public string Key { get; set; }

        public string IvKey { get; set; }
    }
}

using System.Xml.Linq;

namespace PelreLin.DranoVel.Security.Models
{
    /// <summary>
    /// The password that guards a program unit, read from the hasPassword and password attributes
    /// of its element.
    /// </summary>
    public class SecurityInfo
    {
        public bool HasPassword { get; set; }

        public string Password { get; set; }

        /// <summary>Length range a password of this kind must keep.</summary>
        public int PasswordMinLength { get; set; } = 4;

        public int PasswordMaxLength { get; set; } = 16;

        /// <summary>
        /// Missing attributes leave the unit without a password.
        /// </summary>
        public static SecurityInfo CreateSecurityInfo(XElement element)
        {
            var securityInfo = new SecurityInfo();
            bool hasPassword;
            if (bool.TryParse((string)element.Attribute("hasPassword"), out hasPassword))
            {
                securityInfo.HasPassword = hasPassword;
            }
            securityInfo.Password = (string)element.Attribute("password");
            return securityInfo;
        }
    }
}

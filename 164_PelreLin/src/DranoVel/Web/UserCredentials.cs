using DranoVel.Web.Common;
using Microsoft.Identity.Client;


namespace PelreLin.DranoVel.Web
{
    public class UserCredentials : User
    {
        public AuthenticationResult AuthResult { get; set; }
    }
}

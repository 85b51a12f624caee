/*
 * Adds an MSAL AuthenticationResult property to the User model.
 */
using PelreLin.DranoVel.Web.Models;
using Microsoft.Identity.Client;


namespace PelreLin.DranoVel.Web
{
    public class UserCredentials : User
    {
        public AuthenticationResult AuthResult { get; set; }
    }
}

/*
 * Contract for signing in or out by client ID, with overloads adding an HttpClientHandler or an
 * embedded-browser flag and redirect URL.
 */
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Web
{
    interface ILogInto
    {
        Task<UserCredentials> SignInSignOut(string ClientID, bool SignOut);
        Task<UserCredentials> SignInSignOut(string ClientID, bool SignOut, System.Net.Http.HttpClientHandler httpClientHandler);
        Task<UserCredentials> SignInSignOut(string ClientID, bool SignOut, bool useEmbeddedBrowser, string redirectURL);
    }
}

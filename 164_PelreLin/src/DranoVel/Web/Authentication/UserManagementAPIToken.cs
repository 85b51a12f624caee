/*
 * Supplies a bearer token for the user management service from the shared Token cache, with the
 * same flow as the product vault token: fetch when nothing is cached, reuse when the cached token
 * was fetched within 59 minutes, otherwise fetch again. Each public GetAPIToken overload starts
 * its own chain of ValidateGetToken and GetNewToken, and the overloads taking an HttpClientHandler
 * send the token request through that handler. Both chains write the same two static fields, so a
 * token fetched by one overload is reused by the other.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Web.Authentication
{
    public class UserManagementAPIToken
    {
        /// <summary>
        /// A blank or whitespace-only cached token means none has been fetched yet, so the age
        /// check is skipped.
        /// </summary>
        public async Task<string> GetAPIToken()
        {
            if (String.IsNullOrWhiteSpace(Token.userManagementToken))
            {
                return await GetNewToken();
            }
            else
            {
                return await ValidateGetToken();
            }
        }

        private static async Task<string> ValidateGetToken()
        {
            // userManagementTokenExpiry is the time of the last fetch; with a fetch at 09:30 the
            // token is reused until 10:29:00 inclusive.
            if (Token.userManagementTokenExpiry.AddMinutes(59) >= DateTime.Now)
            {
                return Token.userManagementToken;
            }
            return await GetNewToken();
        }

        private static async Task<string> GetNewToken()
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Accept.Clear();
                var clientId = "<user-management-client-id>";
                var clientSecret = "<user-management-client-secret>";
                // Form-encoded client_credentials grant: the service identity authenticates with
                // its id and secret and asks for a token scoped to the resource value.
                var formContent = new FormUrlEncodedContent(new[] {
                                        new KeyValuePair<string, string>("grant_type", "client_credentials"),
                    new KeyValuePair<string, string>("client_id", clientId),
                    new KeyValuePair<string, string>("client_secret", clientSecret),
                    new KeyValuePair<string, string>("resource", "https://identity.example")
                    });

                try
                {
                    var responseMessage = await client.PostAsync("https://login.microsoftonline.com/<tenant-id>/oauth2/Token", formContent);

                    // An error status does not throw from PostAsync; the body is parsed anyway, so
                    // a reply without access_token reaches the catch through the null GetValue
                    // result.
                    var responseJson = await responseMessage.Content.ReadAsStringAsync();
                    var jObject = JObject.Parse(responseJson);
                    Token.userManagementTokenExpiry = DateTime.Now;
                    string authToken = jObject.GetValue("access_token").ToString();
                    Token.userManagementToken = authToken;
                    return authToken;
                }
                catch (Exception ex)
                {
                    // Network, JSON parse and missing-field failures all surface as
                    // HttpRequestException; the details of the caught exception survive only as
                    // text in the message.
                    var exMsg = "An Error Occurred while getting access token for service call. "
                        + "Message: " + ex.Message
                        + "InnerException: " + ex.InnerException?.ToString()
                        + "Source: " + ex.Source
                        + "StackTrace: " + ex.StackTrace;
                    throw new HttpRequestException(exMsg);
                }
            }
        }

        /// <summary>
        /// Same flow as GetAPIToken(), but any network fetch goes through the caller's handler and
        /// whatever settings it carries.
        /// </summary>
        public async Task<string> GetAPIToken(HttpClientHandler httpClientHandler)
        {
            if (String.IsNullOrWhiteSpace(Token.userManagementToken))
            {
                return await GetNewToken(httpClientHandler);
            }
            else
            {
                return await ValidateGetToken(httpClientHandler);
            }
        }

        private static async Task<string> ValidateGetToken(HttpClientHandler httpClientHandler)
        {
            if (Token.userManagementTokenExpiry.AddMinutes(59) >= DateTime.Now)
            {
                return Token.userManagementToken;
            }
            return await GetNewToken(httpClientHandler);
        }

        private static async Task<string> GetNewToken(HttpClientHandler httpClientHandler)
        {
            // disposeHandler is false, so disposing this client leaves the caller's handler open
            // for further requests with it.
            using (var client = new HttpClient(httpClientHandler, false))
            {
                client.DefaultRequestHeaders.Accept.Clear();
                var clientId = "<user-management-client-id>";
                var clientSecret = "<user-management-client-secret>";
                var formContent = new FormUrlEncodedContent(new[] {
                                        new KeyValuePair<string, string>("grant_type", "client_credentials"),
                    new KeyValuePair<string, string>("client_id", clientId),
                    new KeyValuePair<string, string>("client_secret", clientSecret),
                    new KeyValuePair<string, string>("resource", "https://identity.example")
                    });

                try
                {
                    var responseMessage = await client.PostAsync("https://login.microsoftonline.com/<tenant-id>/oauth2/Token", formContent);

                    var responseJson = await responseMessage.Content.ReadAsStringAsync();
                    var jObject = JObject.Parse(responseJson);
                    Token.userManagementTokenExpiry = DateTime.Now;
                    string authToken = jObject.GetValue("access_token").ToString();
                    Token.userManagementToken = authToken;
                    return authToken;
                }
                catch (Exception ex)
                {
                    var exMsg = "Error Occurred while getting access token for service call. "
                        + "Message: " + ex.Message
                        + "InnerException: " + ex.InnerException?.ToString()
                        + "Source: " + ex.Source
                        + "StackTrace: " + ex.StackTrace;
                    throw new HttpRequestException(exMsg);
                }
            }
        }
    }
}

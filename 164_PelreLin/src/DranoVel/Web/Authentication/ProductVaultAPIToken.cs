/*
 * Supplies a bearer token for the product vault service and caches it in the static Token class,
 * so every instance and caller in the process shares one copy. GetAPIToken fetches a new token
 * when none is cached; otherwise ValidateGetToken reuses the cached token if it was fetched within
 * the last 59 minutes. GetNewToken posts an OAuth2 client_credentials request, stores the returned
 * access_token with the current time, and turns any failure into an HttpRequestException.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Web.Authentication
{
    public class ProductVaultAPIToken
    {
        public async Task<string> GetAPIToken()
        {
            if (String.IsNullOrWhiteSpace(Token.productVaultToken))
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
            // productVaultTokenExpiry holds the fetch time, not an expiry: a token fetched at
            // 10:00 is reused through 10:59:00 and replaced on the first call after that.
            if (Token.productVaultTokenExpiry.AddMinutes(59) >= DateTime.Now)
            {
                return Token.productVaultToken;
            }
            return await GetNewToken();
        }

        private static async Task<string> GetNewToken()
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Accept.Clear();
                var clientId = "<product-vault-client-id>";
                var clientSecret = "<product-vault-client-secret>";
                var formContent = new FormUrlEncodedContent(new[] {
                                        new KeyValuePair<string, string>("grant_type", "client_credentials"),
                    new KeyValuePair<string, string>("client_id", clientId),
                    new KeyValuePair<string, string>("client_secret", clientSecret),
                    new KeyValuePair<string, string>("resource", "https://productvault.example")
                    });

                try
                {
                    var responseMessage = await client.PostAsync("https://login.microsoftonline.com/<tenant-id>/oauth2/Token", formContent);

                    // PostAsync does not throw on an error status, so a reply without access_token
                    // makes GetValue return null and ToString throw, which the catch below
                    // reports.
                    var responseJson = await responseMessage.Content.ReadAsStringAsync();
                    var jObject = JObject.Parse(responseJson);
                    Token.productVaultTokenExpiry = DateTime.Now;
                    string authToken = jObject.GetValue("access_token").ToString();
                    Token.productVaultToken = authToken;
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

/*
 * Wraps the user management HTTP API, reading a user's profile, their subscriptions, bouquets and
 * release notes, each with one authenticated GET. Every call gets a bearer token from
 * UserManagementAPIToken, throws if it receives the string Token not generated, sets the
 * process-wide TLS flags, sends the request against AppSettings.UserApiURI and deserializes the
 * JSON body with Newtonsoft. Each read has a twin that takes an HttpClientHandler, which carries
 * both the token request and the API request and stays owned by the caller. Non-success statuses
 * surface as HttpRequestException from EnsureSuccessStatusCode. GetServerUTC only reads the local
 * clock.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using System.Net;
using PelreLin.DranoVel.Web.Models;
using Newtonsoft.Json;
using static PelreLin.DranoVel.Web.Authentication.UserManagementAPIToken;

namespace PelreLin.DranoVel.Web
{
    public class UserService : IUser
    {
        /// <summary>
        /// Returns the profile for UserId, using an HttpClient that the method creates and disposes
        /// itself. The id is appended unescaped, so abc requests api/user/abc relative to the base
        /// address. That base should end in a slash, or its last segment is dropped when the path
        /// resolves.
        /// </summary>
        public async Task<User> ReadUserDetail(string UserId)
        {
            // This value is replaced by the deserialized result. A body of JSON null makes the
            // method return null rather than this empty User.
            User model = new User();

            using (HttpClient client = new HttpClient())
            {
                Authentication.UserManagementAPIToken token = new PelreLin.DranoVel.Web.Authentication.UserManagementAPIToken();
                string AuthToken = await token.GetAPIToken();
                // The token helper signals failure with this exact string rather than an
                // exception. Checking it here keeps the string from being sent as a bearer token.
                if (AuthToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                // ServicePointManager is static, so this assignment changes the allowed protocols
                // for every later connection in the process, not just this client. It runs after
                // the token request, which therefore used whatever setting was in force before.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new
                AuthenticationHeaderValue("Bearer", AuthToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                // A non-success status code throws before the body is read, so an error response
                // body never reaches the deserializer.
                HttpResponseMessage response = await client.GetAsync("api/user/" + UserId);
                response.EnsureSuccessStatusCode();
                String result = await response.Content.ReadAsStringAsync();
                model = JsonConvert.DeserializeObject<User>(result);
            }
            return model;
        }

        public async Task<User> ReadUserDetail(string UserId, HttpClientHandler httpClientHandler)
        {
            User model = new User();

            // The client leaves the handler passed in undisposed, so the caller can reuse it.
            using (HttpClient client = new HttpClient(httpClientHandler, false))
            {
                Authentication.UserManagementAPIToken token = new PelreLin.DranoVel.Web.Authentication.UserManagementAPIToken();
                // The token request goes through the same handler, so any settings on it apply to
                // both requests.
                string AuthToken = await token.GetAPIToken(httpClientHandler);
                if (AuthToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new
                AuthenticationHeaderValue("Bearer", AuthToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                HttpResponseMessage response = await client.GetAsync("api/user/" + UserId);
                response.EnsureSuccessStatusCode();
                String result = await response.Content.ReadAsStringAsync();
                model = JsonConvert.DeserializeObject<User>(result);
            }
            return model;
        }

        /// <summary>
        /// Lists subscriptions filtered by user, type and language, with the query built
        /// positionally. For Type 2 and Lcid 1033 the query ends in type=2&amp;langId=1033. The
        /// Guid before it is written in its default hyphenated 36-character form.
        /// </summary>
        public async Task<List<Subscription>> ReadSubscriptions(Guid UserId, int Type, int Lcid)
        {
            List<Subscription> model = new List<Subscription>();
            using (HttpClient client = new HttpClient())
            {
                Authentication.UserManagementAPIToken token = new PelreLin.DranoVel.Web.Authentication.UserManagementAPIToken();
                string AuthToken = await token.GetAPIToken();
                if (AuthToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                String url = String.Format("api/Subscription/?userId={0}&type={1}&langId={2}", UserId, Type, Lcid);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new
                AuthenticationHeaderValue("Bearer", AuthToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                HttpResponseMessage response = await client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                String result = await response.Content.ReadAsStringAsync();
                // An empty JSON array yields an empty list, while a JSON null body yields null
                // instead of the list created above.
                model = JsonConvert.DeserializeObject<List<Subscription>>(result);
            }
            return model;
        }

        /// <summary>
        /// Handler variant of ReadSubscriptions. The caller's handler is left undisposed, as in the
        /// user overload.
        /// </summary>
        public async Task<List<Subscription>> ReadSubscriptions(Guid UserId, int Type, int Lcid, HttpClientHandler httpClientHandler)
        {
            List<Subscription> model = new List<Subscription>();
            using (HttpClient client = new HttpClient(httpClientHandler, false))
            {
                Authentication.UserManagementAPIToken token = new PelreLin.DranoVel.Web.Authentication.UserManagementAPIToken();
                string AuthToken = await token.GetAPIToken(httpClientHandler);
                if (AuthToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                String url = String.Format("api/Subscription/?userId={0}&type={1}&langId={2}", UserId, Type, Lcid);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new
                AuthenticationHeaderValue("Bearer", AuthToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                HttpResponseMessage response = await client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                String result = await response.Content.ReadAsStringAsync();
                model = JsonConvert.DeserializeObject<List<Subscription>>(result);
            }
            return model;
        }

        /// <summary>
        /// Fetches bouquets for one language id, written as a decimal string, so langId 7 requests
        /// api/bouquet/?langId=7.
        /// </summary>
        public async Task<List<BouquetModel>> ReadBouquets(int langId)
        {
            List<BouquetModel> model = new List<BouquetModel>();
            using (HttpClient client = new HttpClient())
            {
                Authentication.UserManagementAPIToken token = new PelreLin.DranoVel.Web.Authentication.UserManagementAPIToken();
                string AuthToken = await token.GetAPIToken();
                if (AuthToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new
                AuthenticationHeaderValue("Bearer", AuthToken.ToString());
                // Here the protocol flags are set after the headers. Since the request is sent
                // later either way, this order makes no difference for this call.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                HttpResponseMessage response = await client.GetAsync("api/bouquet/?langId=" + langId.ToString());
                response.EnsureSuccessStatusCode();
                String result = await response.Content.ReadAsStringAsync();
                model = JsonConvert.DeserializeObject<List<BouquetModel>>(result);
            }
            return model;
        }

        /// <summary>
        /// Handler variant of ReadBouquets. The handler is not disposed together with the client.
        /// </summary>
        public async Task<List<BouquetModel>> ReadBouquets(int langId, HttpClientHandler httpClientHandler)
        {
            List<BouquetModel> model = new List<BouquetModel>();
            using (HttpClient client = new HttpClient(httpClientHandler, false))
            {
                Authentication.UserManagementAPIToken token = new PelreLin.DranoVel.Web.Authentication.UserManagementAPIToken();
                string AuthToken = await token.GetAPIToken(httpClientHandler);
                if (AuthToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new
                AuthenticationHeaderValue("Bearer", AuthToken.ToString());
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                HttpResponseMessage response = await client.GetAsync("api/bouquet/?langId=" + langId.ToString());
                response.EnsureSuccessStatusCode();
                String result = await response.Content.ReadAsStringAsync();
                model = JsonConvert.DeserializeObject<List<BouquetModel>>(result);
            }
            return model;
        }

        /// <summary>
        /// Uses the same request pattern against api/GetReleaseNotes, which takes no parameters.
        /// The body is read as a list of BouquetModel.
        /// </summary>
        public async Task<List<BouquetModel>> GetReleaseNotes()
        {
            List<BouquetModel> model = new List<BouquetModel>();
            using (HttpClient client = new HttpClient())
            {
                Authentication.UserManagementAPIToken token = new PelreLin.DranoVel.Web.Authentication.UserManagementAPIToken();
                string AuthToken = await token.GetAPIToken();
                if (AuthToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new
                AuthenticationHeaderValue("Bearer", AuthToken.ToString());
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                HttpResponseMessage response = await client.GetAsync("api/GetReleaseNotes");
                response.EnsureSuccessStatusCode();
                String result = await response.Content.ReadAsStringAsync();
                model = JsonConvert.DeserializeObject<List<BouquetModel>>(result);
            }
            return model;
        }

        /// <summary>
        /// Handler variant of GetReleaseNotes. The caller's handler is not disposed at the end of
        /// the using block.
        /// </summary>
        public async Task<List<BouquetModel>> GetReleaseNotes(HttpClientHandler httpClientHandler)
        {
            List<BouquetModel> model = new List<BouquetModel>();
            using (HttpClient client = new HttpClient(httpClientHandler, false))
            {
                Authentication.UserManagementAPIToken token = new PelreLin.DranoVel.Web.Authentication.UserManagementAPIToken();
                string AuthToken = await token.GetAPIToken(httpClientHandler);
                if (AuthToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new
                AuthenticationHeaderValue("Bearer", AuthToken.ToString());
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                HttpResponseMessage response = await client.GetAsync("api/GetReleaseNotes");
                response.EnsureSuccessStatusCode();
                String result = await response.Content.ReadAsStringAsync();
                model = JsonConvert.DeserializeObject<List<BouquetModel>>(result);
            }
            return model;
        }

        /// <summary>
        /// Makes no request. The value comes from this machine's clock in UTC, so it carries any
        /// skew of the local clock.
        /// </summary>
        public DateTime GetServerUTC()
        {
            DateTime serverTime = DateTime.UtcNow;
            return serverTime;
        }
    }


}

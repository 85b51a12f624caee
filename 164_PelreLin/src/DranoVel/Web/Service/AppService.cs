/*
 * Wraps three user API calls, each preceded by a bearer token request to UserManagementAPIToken:
 * app lookup by name, app usage update and heartbeat post. Every call has a default-handler form
 * and a form taking the caller's HttpClientHandler, which carries both the token and the main
 * request and is left undisposed. Results come straight from the reply body: the lookup returns
 * the raw text, and the other two parse it as a Boolean. Heartbeat is the JSON body that pairs app
 * data with platform key-value pairs.
 */
using PelreLin.DranoVel.Web.Interface;
using PelreLin.DranoVel.Web.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using PelreLin.DranoVel.Web.Authentication;

namespace PelreLin.DranoVel.Web.Service
{
    public class AppService : IApp
    {
        /// <summary>
        /// Returns the reply body as text without parsing it or checking the status, so an error
        /// reply's body comes back in place of an id. appName is appended without URL encoding, so
        /// it must already be valid in a query string; a name containing &amp; would split into two
        /// parameters.
        /// </summary>
        public async Task<String> GetAppId(String appName)
        {
            using (var client = new HttpClient())
            {
                UserManagementAPIToken token = new UserManagementAPIToken();

                string authToken = await token.GetAPIToken();

                // The token call reports failure with this exact text, which is raised as an
                // exception before any request is sent.
                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());
                // This is a process-wide setting: it enables TLS 1.0 to 1.2 for all later
                // connections, not just this client.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                HttpResponseMessage response = await client.GetAsync("api/app?appName=" + appName);
                var result = await response.Content.ReadAsStringAsync();
                return result;
            }
        }

        /// <summary>
        /// Handler form of GetAppId. Passing disposeHandler false keeps the caller's handler usable
        /// after the using block ends.
        /// </summary>
        public async Task<String> GetAppId(String appName, HttpClientHandler httpClientHandler)
        {
            using (var client = new HttpClient(httpClientHandler, false))
            {
                UserManagementAPIToken token = new UserManagementAPIToken();

                string authToken = await token.GetAPIToken(httpClientHandler);

                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                HttpResponseMessage response = await client.GetAsync("api/app?appName=" + appName);
                var result = await response.Content.ReadAsStringAsync();
                return result;
            }
        }

        /// <summary>
        /// Posts the AppModel to api/app and reads the reply body as a Boolean.
        /// </summary>
        public async Task<Boolean> UpdateAppUsage(AppModel app)
        {
            using (var client = new HttpClient())
            {
                UserManagementAPIToken token = new UserManagementAPIToken();

                string authToken = await token.GetAPIToken();

                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                HttpResponseMessage response = await client.PostAsJsonAsync("api/app", app);
                string result = await response.Content.ReadAsStringAsync();
                // Convert.ToBoolean follows Boolean.Parse rules: "true" or " True " give true, and
                // "false" gives false. Any other body, such as an empty reply or a quoted
                // "\"true\"", throws FormatException. The status code is not consulted.
                return Convert.ToBoolean(result);
            }
        }

        /// <summary>
        /// Handler form of UpdateAppUsage, with the same body-parsing rules.
        /// </summary>
        public async Task<Boolean> UpdateAppUsage(AppModel app, HttpClientHandler httpClientHandler)
        {
            using (var client = new HttpClient(httpClientHandler, false))
            {
                UserManagementAPIToken token = new UserManagementAPIToken();

                string authToken = await token.GetAPIToken(httpClientHandler);

                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                HttpResponseMessage response = await client.PostAsJsonAsync("api/app", app);
                string result = await response.Content.ReadAsStringAsync();
                return Convert.ToBoolean(result);
            }
        }

        /// <summary>
        /// Wraps the app data and platform pairs in a Heartbeat, posts it to api/PostHeartbeat and
        /// returns the body parsed as a Boolean, as UpdateAppUsage does.
        /// </summary>
        public async Task<Boolean> UpdateHeartbeat(AppModel appData, Dictionary<String, String> platformData)
        {
            using (var client = new HttpClient())
            {
                UserManagementAPIToken token = new UserManagementAPIToken();
                // Unlike the other calls in this class, the returned token is not compared with
                // the "Token not generated" text, so whatever comes back is sent as the bearer
                // value.
                string authToken = await token.GetAPIToken();

                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                Heartbeat info = new Heartbeat
                {
                    AppData = appData,
                    PlatformData = platformData
                };
                HttpResponseMessage response = await client.PostAsJsonAsync("api/PostHeartbeat", info);
                string result = await response.Content.ReadAsStringAsync();
                return Convert.ToBoolean(result);
            }
        }

        /// <summary>
        /// Handler form of UpdateHeartbeat: one handler carries both the token request and the
        /// heartbeat post.
        /// </summary>
        public async Task<Boolean> UpdateHeartbeat(AppModel appData, Dictionary<String, String> platformData, HttpClientHandler httpClientHandler)
        {
            using (var client = new HttpClient(httpClientHandler, false))
            {
                UserManagementAPIToken token = new UserManagementAPIToken();
                string authToken = await token.GetAPIToken(httpClientHandler);

                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                Heartbeat info = new Heartbeat
                {
                    AppData = appData,
                    PlatformData = platformData
                };
                HttpResponseMessage response = await client.PostAsJsonAsync("api/PostHeartbeat", info);
                string result = await response.Content.ReadAsStringAsync();
                return Convert.ToBoolean(result);
            }
        }
    }

    /// <summary>
    /// Request body for the heartbeat call, serialized as an object with AppData and PlatformData
    /// members, where the dictionary becomes a JSON object of string pairs.
    /// </summary>
    public class Heartbeat
    {
        public AppModel AppData { get; set; }
        public Dictionary<String, String> PlatformData { get; set; }
    }
}

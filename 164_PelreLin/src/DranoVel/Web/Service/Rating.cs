/*
 * Calls rating endpoints under AppSettings.UserApiURI to read an app's rating parameters and to
 * post lists of user ratings. Each method works inside a fresh HttpClient: it gets a bearer token
 * from UserManagementAPIToken, sets a JSON Accept header and the Authorization header, sets the
 * process TLS protocols, bases the client on AppSettings.UserApiURI, then sends the request and
 * deserializes the body with Json.NET. The body is deserialized whatever the response status code.
 * Token fetch failures arrive as the HttpRequestException thrown by the token class.
 */
using PelreLin.DranoVel.Web.Models;
using PelreLin.DranoVel.Web.Authentication;
using PelreLin.DranoVel.Web.Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Web.Service
{
    /// <summary>
    /// Holds no fields; each call builds its own HttpClient and UserManagementAPIToken.
    /// </summary>
    public class Rating : IRating
    {
        /// <summary>
        /// Returns the rating parameters for appId; with appId 7 the relative URI is
        /// api/rating?appId=7. The list starts empty and is replaced by whatever the JSON array
        /// deserializes to.
        /// </summary>
        public async Task<IEnumerable<RatingParam>> GetRatingParameter(int appId)
        {
            var model = new List<RatingParam>();
            using (var client = new System.Net.Http.HttpClient())
            {
                // GetAPIToken reuses the shared cached token while it is under 59 minutes old, so
                // repeated calls within that window make no token request.
                UserManagementAPIToken t = new UserManagementAPIToken();
                var auth_token = await t.GetAPIToken();
                if (auth_token == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }
                else
                {
                    client.DefaultRequestHeaders.Accept.Add(
                        new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer",
                            auth_token.ToString());
                    // ServicePointManager is a static, process-wide setting: this assignment
                    // allows TLS 1.0, 1.1 and 1.2 for every later connection in the process, not
                    // only this client, and it runs again on each call.
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11
                | System.Net.SecurityProtocolType.Tls12;
                    // Relative paths are resolved against this base by URI rules, so the base
                    // needs a trailing slash to keep its last segment: base host/v1/ gives
                    // host/v1/api/rating, while base host/v1 gives host/api/rating.
                    client.BaseAddress = new Uri(AppSettings.UserApiURI);
                    var response = await client.GetAsync("api/rating?appId=" + appId);
                    var result = await response.Content.ReadAsStringAsync();
                    // JsonConvert maps a JSON array of objects to the list; a body that is not
                    // valid JSON for that type throws.
                    model = JsonConvert.DeserializeObject<List<RatingParam>>(result);
                }
            }
            return model;
        }

        /// <summary>
        /// Version 2 read: appId, version and language go into the query, so appId 7, version 2.1
        /// and language en give api/Rating/V2?appId=7&amp;version=2.1&amp;language=en.
        /// </summary>
        public async Task<IEnumerable<RatingParam>> GetRatingParameterV2(int appId, string version, string language)
        {
            var model = new List<RatingParam>();
            using (var client = new System.Net.Http.HttpClient())
            {
                UserManagementAPIToken t = new UserManagementAPIToken();
                var auth_token = await t.GetAPIToken();
                if (auth_token == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }
                else
                {
                    client.DefaultRequestHeaders.Accept.Add(
                        new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer",
                            auth_token.ToString());
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11
                | System.Net.SecurityProtocolType.Tls12;
                    client.BaseAddress = new Uri(AppSettings.UserApiURI);
                    var response = await client.GetAsync("api/Rating/V2?appId=" + appId + "&version=" + version + "&language=" + language);
                    var result = await response.Content.ReadAsStringAsync();
                    model = JsonConvert.DeserializeObject<List<RatingParam>>(result);
                }
            }
            return model;
        }

        /// <summary>
        /// Sends the same GET api/rating request and returns the same list as
        /// GetRatingParameter(int appId), taking the token through the shared cache.
        /// </summary>
        public async Task<IEnumerable<RatingParam>> GetRatingParameter(int appId, System.Net.Http.HttpClientHandler httpClientHandler)
        {
            
            var model = new List<RatingParam>();
            using (var client = new System.Net.Http.HttpClient())
            {
                UserManagementAPIToken t = new UserManagementAPIToken();
                var auth_token = await t.GetAPIToken();
                if (auth_token == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }
                else
                {
                    client.DefaultRequestHeaders.Accept.Add(
                        new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer",
                            auth_token.ToString());
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11
                | System.Net.SecurityProtocolType.Tls12;
                    client.BaseAddress = new Uri(AppSettings.UserApiURI);
                    var response = await client.GetAsync("api/rating?appId=" + appId);
                    var result = await response.Content.ReadAsStringAsync();
                    model = JsonConvert.DeserializeObject<List<RatingParam>>(result);
                }
            }
            return model;
        }

        /// <summary>
        /// Posts the ratings as a JSON array to api/rating and returns the service's boolean reply.
        /// </summary>
        public async Task<bool> SubmitUserRating(List<UserRating> ratings)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                // Null entries are dropped before sending: [a, null, b] posts [a, b], and an
                // all-null list posts []. A null list makes Where throw ArgumentNullException
                // before any token request.
                ratings = ratings.Where(x => x != null).ToList();
                UserManagementAPIToken t = new UserManagementAPIToken();
                var auth_token = await t.GetAPIToken();
                if (auth_token == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }
                else
                {
                    client.DefaultRequestHeaders.Accept.Add(
                        new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer",
                           auth_token.ToString());
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11
                | System.Net.SecurityProtocolType.Tls12;
                    client.BaseAddress = new Uri(AppSettings.UserApiURI);
                    var response = await client.PostAsJsonAsync("api/rating", ratings);

                    var result = await response.Content.ReadAsStringAsync();
                    // The body must be a JSON boolean such as true or false; other content, such
                    // as an error object, makes DeserializeObject throw.
                    return JsonConvert.DeserializeObject<bool>(result);
                }
            }
        }

        /// <summary>
        /// Version 2 submit: same filtering and reply handling as SubmitUserRating, with
        /// UserRatingV2 items posted to api/rating/v2.
        /// </summary>
        public async Task<bool> SubmitUserRatingV2(List<UserRatingV2> ratings)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                ratings = ratings.Where(x => x != null).ToList();
                UserManagementAPIToken t = new UserManagementAPIToken();
                var auth_token = await t.GetAPIToken();
                if (auth_token == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }
                else
                {
                    client.DefaultRequestHeaders.Accept.Add(
                        new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer",
                           auth_token.ToString());
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11
                | System.Net.SecurityProtocolType.Tls12;
                    client.BaseAddress = new Uri(AppSettings.UserApiURI);
                    var response = await client.PostAsJsonAsync("api/rating/v2", ratings);

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<bool>(result);
                }
            }
        }


        /// <summary>
        /// Same request as SubmitUserRating(ratings), but both the rating post and any token fetch
        /// go through the caller's handler.
        /// </summary>
        public async Task<bool> SubmitUserRating(List<UserRating> ratings, System.Net.Http.HttpClientHandler httpClientHandler)
        {
            // This constructor leaves disposeHandler true, so ending the using block disposes the
            // caller's handler; the token request inside shares the handler without disposing it
            // because the token class passes false.
            using (var client = new System.Net.Http.HttpClient(httpClientHandler))
            {
                ratings = ratings.Where(x => x != null).ToList();
                UserManagementAPIToken t = new UserManagementAPIToken();
                // The token comes from the same shared cache as the other methods, so the handler
                // only matters for a fetch when the cached token is missing or older than 59
                // minutes.
                var auth_token = await t.GetAPIToken(httpClientHandler);
                if (auth_token == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }
                else
                {
                    client.DefaultRequestHeaders.Accept.Add(
                        new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer",
                           auth_token.ToString());
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11
                | System.Net.SecurityProtocolType.Tls12;
                    client.BaseAddress = new Uri(AppSettings.UserApiURI);
                    var response = await client.PostAsJsonAsync("api/rating", ratings);

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<bool>(result);
                }
            }
        }
    }
}

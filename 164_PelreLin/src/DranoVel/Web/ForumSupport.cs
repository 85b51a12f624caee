/*
 * Sends forum posts and reads forum topics through the user API at AppSettings.UserApiURI, and
 * every call first fetches a bearer token from UserManagementAPIToken. Each public method has two
 * forms. One lets HttpClient create its own handler, and the other takes the caller's
 * HttpClientHandler and also passes it to the token request. The string-parameter post overloads
 * only pack their arguments into a ForumPost and hand it to the matching ForumPost overload, so
 * each handler choice has a single posting path. Topic reads send a PUT with a language id, then
 * filter the returned list by the kind of client asking.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using PelreLin.DranoVel.Web.Models;
using Newtonsoft.Json;
using PelreLin.DranoVel.Web.Interface;
using PelreLin.DranoVel.Web.Authentication;
using System.Collections.Generic;
using PelreLin.DranoVel.Web;
using System.Linq;

namespace PelreLin.DranoVel.Web
{
    /// <summary>
    /// Has no fields: every call builds its own HttpClient and token object, so nothing carries
    /// over from one call to the next.
    /// </summary>
    public class ForumSupport : IForumSupport
    {
        /// <summary>
        /// Posts the ForumPost as JSON to api/topic/ and returns true only for a 200 OK reply. A
        /// 201 Created or any other status gives false rather than an exception, while token
        /// failures and transport errors reach the caller.
        /// </summary>
        public async Task<bool> ForumSupportPost(ForumPost post)
        {
            try
            {
                HttpClient client = new HttpClient();
                UserManagementAPIToken token = new UserManagementAPIToken(); 

                string authToken = await token.GetAPIToken();

                // GetAPIToken reports failure with this exact text rather than throwing, so the
                // text is turned into an exception before any header is built from it.
                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());
                // ServicePointManager.SecurityProtocol is process-wide, so this line enables TLS
                // 1.0, 1.1 and 1.2 for every later connection in the application, not only for
                // this client.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                // Relative paths such as api/topic/ resolve against this base, and it has to be
                // set before the first request because HttpClient rejects changes once a request
                // has started.
                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                MediaTypeWithQualityHeaderValue mediaType = new MediaTypeWithQualityHeaderValue("application/json");
                client.DefaultRequestHeaders.Accept.Add(mediaType);
                // The whole ForumPost, attachment bytes included, is serialized to JSON, where
                // byte arrays become Base64 strings.
                HttpResponseMessage response = client.PostAsJsonAsync("api/topic/", post).Result;
                return response.StatusCode == System.Net.HttpStatusCode.OK ? true : false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same request as the overload above, but built on the caller's handler, which also
        /// carries the token request, so both calls use the handler's proxy, credential and
        /// certificate settings.
        /// </summary>
        public async Task<bool> ForumSupportPost(ForumPost post, HttpClientHandler httpClientHandler)
        {
            try
            {
                HttpClient client = new HttpClient(httpClientHandler);
                UserManagementAPIToken token = new UserManagementAPIToken();

                string authToken = await token.GetAPIToken(httpClientHandler);

                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());
                client.BaseAddress = new Uri(AppSettings.UserApiURI);
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                MediaTypeWithQualityHeaderValue mediaType = new MediaTypeWithQualityHeaderValue("application/json");
                client.DefaultRequestHeaders.Accept.Add(mediaType);
                HttpResponseMessage response = client.PostAsJsonAsync("api/topic/", post).Result;
                return response.StatusCode == System.Net.HttpStatusCode.OK ? true : false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Packs the loose arguments into a ForumPost and delegates to the single-argument
        /// overload. The two optional lists for several attachments stay null unless given, while
        /// the single-attachment fields are always set, possibly to null.
        /// </summary>
        public async Task<bool> ForumSupportPost(string topic, string title, string content, Guid userId, string userName, string userRegion, string attachmentName, Byte[] attachment, List<string> multipleAttachmentNames = null, List<byte[]> multipleAttachment = null)
        {
            try
            {
                ForumPost forumPost = new ForumPost
                {
                    Content = content,
                    Title = title,
                    Topic = topic,
                    UserId = userId,
                    UserName = userName,
                    Attachment = attachment,
                    AttachmentName = attachmentName,
                    AttachmentNames = multipleAttachmentNames,
                    Attachments = multipleAttachment,
                    UserRegion = userRegion
                };
                return await ForumSupportPost(forumPost);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Same packing as the overload above, but it delegates to the handler overload, so the
        /// post and its token request both go through httpClientHandler.
        /// </summary>
        public async Task<bool> ForumSupportPost(string topic, string title, string content, Guid userId, string userName, string userRegion, string attachmentName, Byte[] attachment, HttpClientHandler httpClientHandler, List<string> multipleAttachmentNames = null, List<byte[]> multipleAttachment = null)
        {
            try
            {
                ForumPost forumPost = new ForumPost
                {
                    Content = content,
                    Title = title,
                    Topic = topic,
                    UserId = userId,
                    UserName = userName,
                    Attachment = attachment,
                    AttachmentName = attachmentName,
                    AttachmentNames = multipleAttachmentNames,
                    Attachments = multipleAttachment,
                    UserRegion = userRegion
                };
                return await ForumSupportPost(forumPost, httpClientHandler);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Fetches every topic for one language by sending a PUT to api/topic with a TopicModel
        /// whose Topic is null, then keeps only the entries that apply to the client named by
        /// endClient. langId is 2057 when the caller omits it.
        /// </summary>
        public async Task<List<SubTopics>> ReadAllTopics(string endClient = "", Int32 langId = 2057)
        {
            List<SubTopics> model = new List<SubTopics>();
            using (var client = new HttpClient())
            {
                TopicModel topicModel = new TopicModel
                {
                    LanguageId = langId,
                    Topic = null
                };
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
                // Blocks on the PUT and on reading the body. The status code is not checked, so
                // whatever body comes back, an error reply included, goes on to the JSON parse.
                HttpResponseMessage response = client.PutAsJsonAsync("api/topic", topicModel).GetAwaiter().GetResult();
                var result = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                // A body holding the JSON literal null deserializes to a null list, and the Where
                // calls below then throw ArgumentNullException.
                model = JsonConvert.DeserializeObject<List<SubTopics>>(result);
                // Matching is case-insensitive, by substring and in order. "MyDesignerApp" keeps
                // IsDesignerApplicable items, "ScreenTool" keeps IsScreenApplicable items, and
                // anything else, including the default empty string, keeps IsSelectorApplicable
                // items. "designer-screen" takes the designer branch, and a null endClient throws
                // at ToLower.
                if (endClient.ToLower().Contains("designer"))
                    model = model.Where(o => o.IsDesignerApplicable).ToList();
                else if (endClient.ToLower().Contains("screen"))
                    model = model.Where(o => o.IsScreenApplicable).ToList();
                else
                    model = model.Where(o => o.IsSelectorApplicable).ToList();

                return model;

            }
        }
        /// <summary>
        /// Same flow as the overload above, with the caller's handler used for both the token and
        /// the topic request. The client is created with disposeHandler false, so leaving the using
        /// block does not dispose the handler and the caller can keep using it.
        /// </summary>
        public async Task<List<SubTopics>> ReadAllTopics(HttpClientHandler httpClientHandler, string endClient = "", Int32 langId = 2057)
        {
            List<SubTopics> model = new List<SubTopics>();
            using (var client = new HttpClient(httpClientHandler, false))
            {
                try
                {
                    TopicModel topicModel = new TopicModel
                    {
                        LanguageId = langId,
                        Topic = null
                    };
                    UserManagementAPIToken token = new UserManagementAPIToken();

                    string authToken = await token.GetAPIToken(httpClientHandler);

                    if (authToken == "Token not generated")
                    {
                        throw new Exception("Token not generated");
                    }
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());
                    client.BaseAddress = new Uri(AppSettings.UserApiURI);
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                    HttpResponseMessage response = client.PutAsJsonAsync("api/topic", topicModel).GetAwaiter().GetResult();
                    var result = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    model = JsonConvert.DeserializeObject<List<SubTopics>>(result);
                    if (endClient.ToLower().Contains("designer"))
                        model = model.Where(o => o.IsDesignerApplicable).ToList();
                    else if (endClient.ToLower().Contains("screen"))
                        model = model.Where(o => o.IsScreenApplicable).ToList();
                    else
                        model = model.Where(o => o.IsSelectorApplicable).ToList();

                }
                catch (Exception ex)
                {
                    throw ex;
                }
                return model;
            }
        }

    }
}

/*
 * Wraps a remote user file API reached over HTTP: it lists a user's files, downloads, uploads and
 * shares files, reads a user's total storage figure and looks up an FTP address by code. Every
 * method takes the same steps in the same order. It gets a bearer token from
 * UserManagementAPIToken, throws if the token equals the fixed text "Token not generated", sets
 * process-wide TLS protocols, adds JSON accept and bearer headers, and points the client at
 * AppSettings.UserApiURI. It then sends one request and turns the response body into the result.
 * Each operation has two overloads: one builds a fresh HttpClient, and the other reuses a
 * caller-supplied HttpClientHandler for both the token request and the API call. No state is kept
 * between calls.
 */
namespace PelreLin.DranoVel.Web
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;
    using Authentication;
    using PelreLin.DranoVel.Web.Interface;
    using global::PelreLin.DranoVel.Web.Models;
    using Newtonsoft.Json;

    /// <summary>
    /// Implement model file methods
    /// </summary>
    public class Files : IFiles
    {
        /// <summary>
        /// Get list  of user file with its proter=ties
        /// </summary>
        /// <param name="userId">Unique userid</param>
        /// <param name="type">type of link</param>
        /// <returns>return list of files</returns>
        public async Task<List<FileOnStorage>> GetUserFiles(string userId, string type = "")
        {
            // This list is overwritten by the deserialized response on every normal path, so the
            // caller never receives this instance.
            var res = new List<FileOnStorage>();

            // A new HttpClient is created for each call and disposed with its own default handler
            // when the using block ends.
            using (var client = new HttpClient())
            {
                // The token is fetched before any header is set because its value becomes the
                // Authorization header; failure is signalled by a fixed string rather than by an
                // exception.
                UserManagementAPIToken token = new UserManagementAPIToken();
                string authToken = await token.GetAPIToken();
                // The comparison is exact and case-sensitive, so any other returned text passes
                // and is sent as the bearer value.
                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                // ServicePointManager.SecurityProtocol is process-wide, so this assignment permits
                // TLS 1.0, 1.1 and 1.2 for every later connection in the process, not just for
                // this client.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // authToken is already a string, so ToString returns the same text.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());

                // Relative paths below are resolved against this base by standard Uri rules: if
                // the configured base does not end with a slash, its last path segment is replaced
                // rather than extended.
                client.BaseAddress = new Uri(AppSettings.UserApiURI);

                HttpResponseMessage response;

                // Any non-blank type selects the shared listing whatever its text: "owned" and
                // "share" both append &type=share, while null, empty or whitespace leave the
                // parameter out.
                if (string.IsNullOrWhiteSpace(type))
                {
                    // userId is escaped so that characters such as & or spaces cannot break the
                    // query; null is sent as an empty value, giving api/file?userId=.
                    response = await client.GetAsync("api/file?userId=" + Uri.EscapeDataString(userId ?? string.Empty));
                }
                else
                {
                    response = await client.GetAsync("api/file?userId=" + Uri.EscapeDataString(userId ?? string.Empty) + "&type=share");
                }

                // The status code is not inspected; the body is parsed as a file list in every
                // case, so a body that is not JSON surfaces as a JsonException from the next line.
                string result = await response.Content.ReadAsStringAsync();
                // A body of JSON null yields a null list rather than an empty one.
                res = JsonConvert.DeserializeObject<List<FileOnStorage>>(result);
            }

            return res;
        }

        /// <summary>
        /// Get list  of user file with its proter=ties
        /// </summary>
        /// <param name="httpClientHandler"> Unique HttpClientHandler </param>
        /// <param name="userId">Unique userid</param>
        /// <param name="type">type of link</param>
        /// <returns>return list of files</returns>
        public async Task<List<FileOnStorage>> GetUserFiles(HttpClientHandler httpClientHandler, string userId, string type = "")
        {
            var res = new List<FileOnStorage>();

            // With disposeHandler false, the caller's handler stays usable after this client is
            // disposed, so one handler can serve many calls; the caller owns it and its settings.
            using (var client = new HttpClient(httpClientHandler, false))
            {
                UserManagementAPIToken token = new UserManagementAPIToken();
                // The same handler carries the token request, so the token call and the file call
                // share its connection settings.
                string authToken = await token.GetAPIToken(httpClientHandler);
                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                // This overload sets the process-wide protocol list on its own as well, so calling
                // either overload has the same global effect.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);

                HttpResponseMessage response;

                if (string.IsNullOrWhiteSpace(type))
                {
                    response = await client.GetAsync("api/file?userId=" + Uri.EscapeDataString(userId ?? string.Empty));
                }
                else
                {
                    response = await client.GetAsync("api/file?userId=" + Uri.EscapeDataString(userId ?? string.Empty) + "&type=share");
                }

                string result = await response.Content.ReadAsStringAsync();
                res = JsonConvert.DeserializeObject<List<FileOnStorage>>(result);
            }

            return res;
        }


        /// <summary>
        /// download the file from storage
        /// </summary>
        /// <param name="data">it must be a json object of type DownloadFileModel</param>
        /// <returns>byte array of file</returns>
        public async Task<byte[]> DownloadFile(DownloadFileModel data)
        {
            byte[] result;

            // The download path mirrors the listing: token, headers and base address first, then
            // one request whose body becomes the result.
            using (var client = new HttpClient())
            {
                UserManagementAPIToken token = new UserManagementAPIToken();

                string authToken = await token.GetAPIToken();

                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);

                // The model is serialized as the JSON request body; a POST to api/file fetches
                // content, while GetUserFiles uses GET on the same path to list files.
                HttpResponseMessage response = await client.PostAsJsonAsync("api/file", data);

                // The raw body bytes are returned as they arrive; for a non-success status they
                // are whatever body the server sent.
                result = await response.Content.ReadAsByteArrayAsync();
            }

            return result;
        }

        /// <summary>
        /// download the file from storage
        /// </summary>
        /// <param name="data">it must be a json object of type DownloadFileModel</param>
        /// <param name="httpClientHandler"> Unique HttpClientHandler </param>
        /// <returns>byte array of file</returns>
        public async Task<byte[]> DownloadFile(DownloadFileModel data, HttpClientHandler httpClientHandler)
        {
            byte[] result;

            // The caller's handler is not disposed here, so it can be passed again to the other
            // methods of this class.
            using (var client = new HttpClient(httpClientHandler, false))
            {
                UserManagementAPIToken token = new UserManagementAPIToken();

                string authToken = await token.GetAPIToken(httpClientHandler);

                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);

                // The same POST to api/file as the other overload, sent through the caller's
                // handler.
                HttpResponseMessage response = await client.PostAsJsonAsync("api/file", data);

                result = await response.Content.ReadAsByteArrayAsync();
            }

            return result;
        }

        /// <summary>
        /// Get user storage space
        /// </summary>
        /// <param name="userId">unique user identifier</param>
        /// <returns>total file size</returns>
        public async Task<long> GetUserFileStorageSpace(string userId)
        {
            long filesize;
            using (var client = new HttpClient())
            {
                // The catch rethrows with a bare throw, which keeps the original stack trace, so
                // exceptions reach the caller exactly as they would without the try block.
                try
                {
                    UserManagementAPIToken token = new UserManagementAPIToken();

                    string authToken = await token.GetAPIToken();

                    if (authToken == "Token not generated")
                    {
                        throw new Exception("Token not generated");
                    }

                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());

                    client.BaseAddress = new Uri(AppSettings.UserApiURI);

                    // This overload sends userId as a query parameter; for example, user "a b"
                    // gives api/GetUserFileStorageSpace/?userId=a%20b.
                    HttpResponseMessage response = await client.GetAsync("api/GetUserFileStorageSpace/?userId=" + Uri.EscapeDataString(userId ?? string.Empty));

                    string result = await response.Content.ReadAsStringAsync();

                    // The body is expected to be a bare JSON number; for example, the body 1048576
                    // deserializes to 1048576L, which is returned.
                    filesize = JsonConvert.DeserializeObject<long>(result);
                }
                catch (Exception)
                {
                    throw;
                }
            }

            return filesize;
        }

        /// <summary>
        /// Get user storage space
        /// </summary>
        /// <param name="userId"> Unique userid </param>
        /// <param name="httpClientHandler"> Unique HttpClientHandler </param>
        /// <returns>total file size</returns>
        public async Task<long> GetUserFileStorageSpace(string userId, HttpClientHandler httpClientHandler)
        {
            long filesize;
            // No try block here, so any exception from the token, the request or parsing passes
            // straight to the caller.
            using (var client = new HttpClient(httpClientHandler, false))
            {
                UserManagementAPIToken token = new UserManagementAPIToken();

                string authToken = await token.GetAPIToken(httpClientHandler);

                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);

                // This overload puts the escaped userId in the path instead of the query string;
                // for example, user "a b" gives api/GetUserFileStorageSpace/a%20b.
                HttpResponseMessage response = await client.GetAsync("api/GetUserFileStorageSpace/" + Uri.EscapeDataString(userId ?? string.Empty));

                string result = await response.Content.ReadAsStringAsync();

                filesize = JsonConvert.DeserializeObject<long>(result);
            }

            return filesize;
        }

        /// <summary>
        /// share user file
        /// </summary>
        /// <param name="data">it must be a json object of type ShareFileModel</param>
        /// <returns>model file</returns>
        public async Task<string> ShareFile(ShareFileModel data)
        {
            var res = string.Empty;
            // Sharing uses the same setup as the other methods but sends its model with PUT.
            using (var client = new HttpClient())
            {
                UserManagementAPIToken token = new UserManagementAPIToken();

                string authToken = await token.GetAPIToken();

                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);

                // The model is sent as a JSON body with PUT to api/file.
                HttpResponseMessage response = await client.PutAsJsonAsync("api/file", data);

                string result = await response.Content.ReadAsStringAsync();

                // The reply is expected to be a JSON string literal; for example, a quoted body
                // "xyz" becomes xyz, and JSON null gives null instead of the initial empty string.
                res = JsonConvert.DeserializeObject<string>(result);
            }

            return res;
        }

        /// <summary>
        /// share user file
        /// </summary>
        /// <param name="data">it must be a json object of type ShareFileModel</param>
        /// <param name="httpClientHandler"> Unique HttpClientHandler </param>
        /// <returns>model file</returns>
        public async Task<string> ShareFile(ShareFileModel data, HttpClientHandler httpClientHandler)
        {
            var res = string.Empty;
            // The caller's handler serves both the token call and the PUT and remains open
            // afterwards.
            using (var client = new HttpClient(httpClientHandler, false))
            {
                UserManagementAPIToken token = new UserManagementAPIToken();

                string authToken = await token.GetAPIToken(httpClientHandler);

                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);

                // This overload sends the PUT to api/values.
                HttpResponseMessage response = await client.PutAsJsonAsync("api/values", data);

                string result = await response.Content.ReadAsStringAsync();

                res = JsonConvert.DeserializeObject<string>(result);
            }

            return res;
        }

        /// <summary>
        /// upload file to storage
        /// </summary>
        /// <param name="data">it must be a json object of type UploadFileModel</param>
        /// <returns>model file</returns>
        public async Task<FileOperationResult> UploadFile(UploadFileModel data)
        {
            // This instance is overwritten by the deserialized reply on every normal path.
            var model = new FileOperationResult();

            using (var client = new HttpClient())
            {
                UserManagementAPIToken token = new UserManagementAPIToken();

                string authToken = await token.GetAPIToken();

                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);

                // Upload is a POST of the model as JSON to api/values; the reply is parsed into a
                // FileOperationResult instead of being returned as raw bytes or text.
                HttpResponseMessage response = await client.PostAsJsonAsync("api/values", data);

                string result = await response.Content.ReadAsStringAsync();
                model = JsonConvert.DeserializeObject<FileOperationResult>(result);
            }

            return model;
        }

        /// <summary>
        /// upload file to storage
        /// </summary>
        /// <param name="data">it must be a json object of type UploadFileModel</param>
        /// <param name="httpClientHandler"> Unique HttpClientHandler </param>
        /// <returns>model file</returns>
        public async Task<FileOperationResult> UploadFile(UploadFileModel data, HttpClientHandler httpClientHandler)
        {
            var model = new FileOperationResult();

            using (var client = new HttpClient(httpClientHandler, false))
            {
                UserManagementAPIToken token = new UserManagementAPIToken();

                // The token comes through the caller's handler, like every other handler-taking
                // overload in this class.
                string authToken = await token.GetAPIToken(httpClientHandler);

                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);

                HttpResponseMessage response = await client.PostAsJsonAsync("api/values", data);

                string result = await response.Content.ReadAsStringAsync();
                // A JSON null reply yields a null result rather than the empty FileOperationResult
                // created above.
                model = JsonConvert.DeserializeObject<FileOperationResult>(result);
            }

            return model;
        }

        /// <summary>
        /// Get the ftp ip
        /// </summary>
        /// <param name="code">ip code</param>
        /// <returns>ip address</returns>
        public async Task<string> GetFtpIP(string code)
        {
            string ip;
            using (var client = new HttpClient())
            {
                // As in GetUserFileStorageSpace, the catch only rethrows, so exceptions propagate
                // unchanged.
                try
                {
                    UserManagementAPIToken token = new UserManagementAPIToken();

                    string authToken = await token.GetAPIToken();

                    if (authToken == "Token not generated")
                    {
                        throw new Exception("Token not generated");
                    }

                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());

                    client.BaseAddress = new Uri(AppSettings.UserApiURI);

                    // code is escaped and null is sent as an empty value; for example, code "x&y"
                    // gives api/GetFtpIp?code=x%26y.
                    HttpResponseMessage response = await client.GetAsync("api/GetFtpIp?code=" + Uri.EscapeDataString(code ?? string.Empty));

                    string result = await response.Content.ReadAsStringAsync();
                    // The reply must be a quoted JSON string; unquoted text is not valid JSON and
                    // makes DeserializeObject throw.
                    ip = JsonConvert.DeserializeObject<string>(result);
                }
                catch (Exception)
                {
                    throw;
                }
            }

            return ip;
        }

        /// <summary>
        /// Get the ftp ip
        /// </summary>
        /// <param name="code">ip code</param>
        /// <param name="httpClientHandler"> Unique HttpClientHandler </param>
        /// <returns>ip address</returns>
        public async Task<string> GetFtpIP(string code, HttpClientHandler httpClientHandler)
        {
            string ip;
            // This overload sends the same request as the other one, but through the caller's
            // handler, which stays open after the client is disposed.
            using (var client = new HttpClient(httpClientHandler, false))
            {
                UserManagementAPIToken token = new UserManagementAPIToken();

                string authToken = await token.GetAPIToken(httpClientHandler);

                if (authToken == "Token not generated")
                {
                    throw new Exception("Token not generated");
                }

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());

                client.BaseAddress = new Uri(AppSettings.UserApiURI);

                HttpResponseMessage response = await client.GetAsync("api/GetFtpIp?code=" + Uri.EscapeDataString(code ?? string.Empty));

                string result = await response.Content.ReadAsStringAsync();
                // As in the other overload, a JSON null body returns null to the caller.
                ip = JsonConvert.DeserializeObject<string>(result);
            }

            return ip;
        }
    }
}

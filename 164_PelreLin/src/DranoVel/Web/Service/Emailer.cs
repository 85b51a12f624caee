/*
 * Sends email through the user API. The SendMessage overloads turn a sender, one or more
 * recipients, a subject, a body and an optional Attachment into an EmailModel, and
 * SendEmailMessage posts that model as JSON to api/email/ with a bearer token. Each path has a
 * default-handler form and a form whose HttpClientHandler carries both the token request and the
 * send. The result is the HTTP status code as a number, so callers decide what counts as success,
 * and error statuses do not throw.
 */
using PelreLin.DranoVel.Web.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Threading.Tasks;
using PelreLin.DranoVel.Web.Interface;
using PelreLin.DranoVel.Web.Authentication;
using Newtonsoft.Json;

namespace PelreLin.DranoVel.Web.Service
{
    /// <summary>
    /// Dispose does nothing because the class has no fields and each send creates its own client.
    /// </summary>
    public class Emailer : IEmailer, IDisposable
    {            
        public void Dispose()
        {
        }

        /// <summary>
        /// Builds an EmailModel for one recipient. A Document is always set on the model: it stays
        /// empty without an attachment, and otherwise gets the attachment's name and full byte
        /// content.
        /// </summary>
        public async Task<Int32> SendMessage(String sender, String recipient, String subject, String body, MailPriority priority, Attachment attachment)
        {
            EmailModel model = new EmailModel();
            Document document = new Document();
            if (attachment != null)
            {
                MemoryStream file1 = new MemoryStream();
                // Rewinding a seekable stream makes the copy hold the whole content even if the
                // stream was read before, while a non-seekable stream is copied from its current
                // position.
                if (attachment.ContentStream.CanSeek) attachment.ContentStream.Position = 0;
                attachment.ContentStream.CopyTo(file1);
                Byte[] bytes1 = file1.ToArray();
                String file =  Convert.ToBase64String(bytes1);
                document.DocumentName = attachment.Name;
                document.DocumentContent = bytes1;
            }           

            model.From = sender;
            List<string> receipents = new List<string>() { recipient };
            model.To = receipents;
            model.Subject = subject;
            model.Body = body;
            model.Document = document;         
            Int32 response = await SendEmailMessage(model);
            return response;
        }
        /// <summary>
        /// Multi-recipient form: recipients are added in their given order, and a null list throws
        /// in the foreach.
        /// </summary>
        public async Task<Int32> SendMessage(String sender, List<String> recipients, String subject, String body, MailPriority priority, Attachment attachment)
        {
            EmailModel model = new EmailModel();
            Document document = new Document();
            if (attachment != null)
            {
                MemoryStream file1 = new MemoryStream();
                if (attachment.ContentStream.CanSeek) attachment.ContentStream.Position = 0;
                attachment.ContentStream.CopyTo(file1);
                Byte[] bytes1 = file1.ToArray();
                String file = Convert.ToBase64String(bytes1);
                document.DocumentName = attachment.Name;
                document.DocumentContent = bytes1;              
            }
            model.From = sender;
            foreach(string to in recipients) {
                model.To.Add(to);
            }
            model.Subject = subject;
            model.Body = body;
            model.Document = document;
            Int32 response = await SendEmailMessage(model);
            return response;

        }
        /// <summary>
        /// Posts the model and returns the numeric status, such as 200 for OK or 401 for
        /// Unauthorized. Only a token failure or a transport error throws.
        /// </summary>
        public async Task<Int32> SendEmailMessage(EmailModel emailModel)
        {       
            HttpClient client = new HttpClient();
            UserManagementAPIToken token = new UserManagementAPIToken();

            string authToken = await token.GetAPIToken();

            // The token call reports failure with this exact text, which is turned into an
            // exception before anything is sent.
            if (authToken == "Token not generated")
            {
                throw new Exception("Token not generated");
            }
            // This is process-wide: it enables TLS 1.0 to 1.2 for every later connection in the
            // application.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.ToString());
            client.BaseAddress = new Uri(AppSettings.UserApiURI);
            MediaTypeWithQualityHeaderValue mediaType = new MediaTypeWithQualityHeaderValue("application/json");
            client.DefaultRequestHeaders.Accept.Add(mediaType);
            String JSonmodel = JsonConvert.SerializeObject(emailModel);
            // Blocks on the send. Byte arrays in the model, such as the document content, are
            // serialized as Base64 strings inside the JSON.
            HttpResponseMessage response = client.PostAsJsonAsync("api/email/", emailModel).Result;
            Int32 responese = (Int32)response.StatusCode;
            return responese;
        }

        /// <summary>
        /// Handler form of the single-recipient SendMessage: it builds the same model and sends it
        /// through the handler form of SendEmailMessage.
        /// </summary>
        public async Task<Int32> SendMessage(String sender, String recipient, String subject, String body, MailPriority priority, Attachment attachment, HttpClientHandler httpClientHandler)
        {
            EmailModel model = new EmailModel();
            Document document = new Document();
            if (attachment != null)
            {
                MemoryStream file1 = new MemoryStream();
                if (attachment.ContentStream.CanSeek) attachment.ContentStream.Position = 0;
                attachment.ContentStream.CopyTo(file1);
                Byte[] bytes1 = file1.ToArray();
                String file = Convert.ToBase64String(bytes1);
                document.DocumentName = attachment.Name;
                document.DocumentContent = bytes1;
            }

            model.From = sender;
            List<string> receipents = new List<string>() { recipient };
            model.To = receipents;
            model.Subject = subject;
            model.Body = body;
            model.Document = document;
            Int32 response = await SendEmailMessage(model, httpClientHandler);
            return response;
        }
        /// <summary>
        /// Handler form of the multi-recipient SendMessage, with the same model-building steps and
        /// recipient order.
        /// </summary>
        public async Task<Int32> SendMessage(String sender, List<String> recipients, String subject, String body, MailPriority priority, Attachment attachment, HttpClientHandler httpClientHandler)
        {
            
            EmailModel model = new EmailModel();
            Document document = new Document();
            if (attachment != null)
            {
                MemoryStream file1 = new MemoryStream();
                if (attachment.ContentStream.CanSeek) attachment.ContentStream.Position = 0;
                attachment.ContentStream.CopyTo(file1);
                Byte[] bytes1 = file1.ToArray();
                String file = Convert.ToBase64String(bytes1);
                document.DocumentName = attachment.Name;
                document.DocumentContent = bytes1;
            }
            model.From = sender;
            foreach (string to in recipients)
            {
                model.To.Add(to);
            }
            model.Subject = subject;
            model.Body = body;
            model.Document = document;
            Int32 response = await SendEmailMessage(model, httpClientHandler);
            return response;

        }
        /// <summary>
        /// Same request as the other SendEmailMessage, with the caller's handler used for both the
        /// token request and the send.
        /// </summary>
        public async Task<Int32> SendEmailMessage(EmailModel emailModel, HttpClientHandler httpClientHandler)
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
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            client.BaseAddress = new Uri(AppSettings.UserApiURI);
            MediaTypeWithQualityHeaderValue mediaType = new MediaTypeWithQualityHeaderValue("application/json");
            client.DefaultRequestHeaders.Accept.Add(mediaType);
            String JSonmodel = JsonConvert.SerializeObject(emailModel);
            HttpResponseMessage response = client.PostAsJsonAsync("api/email/", emailModel).Result;
            Int32 responese = (Int32)response.StatusCode;
            return responese;
        }
    }
}

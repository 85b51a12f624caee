/*
 * Contract for sending mail to one or many recipients, or from an EmailModel, each with an
 * HttpClientHandler overload; every send returns an int.
 */
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;
using PelreLin.DranoVel.Web.Models;

namespace PelreLin.DranoVel.Web.Interface
{
  interface   IEmailer
    {
        /// <summary>
        /// Priority and the attachment use System.Net.Mail types; the list and single-recipient
        /// forms differ only in the recipient parameter.
        /// </summary>
        Task<int> SendMessage(string sender, List<string> recipients, string subject, string body, MailPriority priority, Attachment attachment);
        Task<int> SendMessage(string sender, List<string> recipients, string subject, string body, MailPriority priority, Attachment attachment, System.Net.Http.HttpClientHandler httpClientHandler);

        Task<int> SendMessage(string sender, string recipient, string subject, string body, MailPriority priority, Attachment attachment);
        Task<int> SendMessage(string sender, string recipient, string subject, string body, MailPriority priority, Attachment attachment, System.Net.Http.HttpClientHandler httpClientHandler);

        Task<int> SendEmailMessage(EmailModel emailModel);
        Task<int> SendEmailMessage(EmailModel emailModel, System.Net.Http.HttpClientHandler httpClientHandler);

    }
}

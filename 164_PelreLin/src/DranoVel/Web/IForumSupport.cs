/*
 * Contract for posting to forum support and reading its topic list; each operation has a second
 * overload that also takes an HttpClientHandler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelreLin.DranoVel.Web.Models;

namespace PelreLin.DranoVel.Web
{
  interface  IForumSupport
    {
        /// <summary>
        /// One named attachment plus two optional lists, null by default, for further attachment
        /// names and contents.
        /// </summary>
        Task<bool> ForumSupportPost(String topic,String title, String content, Guid userId, String userName, String userRegion, String attachmentName, Byte[] attachment, List<string> multipleAttachmentNames = null, List<Byte[]> multipleAttachment = null);
        Task<bool> ForumSupportPost(String topic, String title, String content, Guid userId, String userName, String userRegion, String attachmentName, Byte[] attachment, System.Net.Http.HttpClientHandler httpClientHandler, List<string> multipleAttachmentNames = null, List<Byte[]> multipleAttachment = null);

        Task<bool> ForumSupportPost(ForumPost post);
        Task<bool> ForumSupportPost(ForumPost post, System.Net.Http.HttpClientHandler httpClientHandler);

        Task<List<SubTopics>> ReadAllTopics(string endClient = "", int langId = 2057);
        /// <summary>
        /// The handler comes first here because optional parameters must follow every required one.
        /// </summary>
        Task<List<SubTopics>> ReadAllTopics(System.Net.Http.HttpClientHandler httpClientHandler, string endClient = "", int langId = 2057);
    }
}

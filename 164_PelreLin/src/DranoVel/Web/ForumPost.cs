    /*
     * Holds a forum post's text, author and attachment data in settable properties, with no logic
     * of its own.
     */
    using System;
    using System.Collections.Generic;

    namespace PelreLin.DranoVel.Web
    {
        public class ForumPost
        {
            public string Topic { get; set; }

            public string Title { get; set; }

            public string Content { get; set; }

            public string ParentId { get; set; }

            public Guid UserId { get; set; }

            public string UserName { get; set; }

            public string UserRegion { get; set; }

            public byte[] Attachment { get; set; }

            public string AttachmentName { get; set; }

            /// <summary>
            /// Names and bytes sit in separate lists, and nothing here keeps their counts or order
            /// matched or ties them to the single Attachment and AttachmentName pair.
            /// </summary>
            public List<string> AttachmentNames { get; set; }

            public List<byte[]> Attachments { get; set; }
        }
    }

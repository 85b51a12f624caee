    /*
     * Holds one subtopic's id, name, code, description, a count and the modifying user and date,
     * plus the same three applicability flags that RatingParam carries.
     */
    using System;

    namespace PelreLin.DranoVel.Web
    {
        public class SubTopics
        {
            public Guid SubTopicId { get; set; }

            public string Name { get; set; }

            public string SubTopicCode { get; set; }

            public string MutUser { get; set; }

            /// <summary>
            /// DateTime is a value type, so an unset MutDate reads as DateTime.MinValue, not null.
            /// </summary>
            public DateTime MutDate { get; set; }

            public int Count { get; set; }

            public bool IsSelectorApplicable { get; set; }

            public bool IsDesignerApplicable { get; set; }

            public bool IsScreenApplicable { get; set; }

            public string Description { get; set; }
        }
    }

    /*
     * Describes a rating parameter by Guid and name, with three flags for whether it applies to
     * selector, designer or screen.
     */
    using System;

    namespace PelreLin.DranoVel.Web.Models
    {
        public class RatingParam
        {
            public Guid Id { get; set; }

            public string Name { get; set; }

            public bool IsSelectorApplicable { get; set; }

            public bool IsDesignerApplicable { get; set; }

            public bool IsScreenApplicable { get; set; }
        }
    }

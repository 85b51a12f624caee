    /*
     * Records one user's float rating for one parameter, identified by two Guids, with the
     * application held as a free-form string.
     */
    using System;

    namespace PelreLin.DranoVel.Web.Models
    {
        public class UserRating
        {
            public Guid ParameterId { get; set; }

            public Guid UserId { get; set; }

            public float Rating { get; set; }

            public string Application { get; set; }
        }
    }

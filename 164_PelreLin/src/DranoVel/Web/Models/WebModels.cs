using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Web.Models
{
    // The records that the web services send and receive as JSON, with the members that the code
    // reads or sets; the rest of each record passes through unread.

    public class AppModel
    {
    }

    public class BouquetModel
    {
    }

    public class Subscription
    {
    }

    public class UserRatingV2
    {
    }

    /// <summary>
    /// A user's profile as the identity service returns it, and the sign-in outcome kept with it.
    /// </summary>
    public class User
    {
        public string name { get; set; }
        public string email { get; set; }
        public string organization { get; set; }
        public int? LCID { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string CountryRegion { get; set; }
        public bool? IsRegistrationCompleted { get; set; }
        public bool? ToseveFirstConfirmationCheckBox { get; set; }
        public bool? ToseveSecondConfirmationCheckBox { get; set; }

        public string Uid { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Domain { get; set; }
        public string SignedInStatus { get; set; }
        public string Output { get; set; }
    }

    public class EmailModel
    {
        public string From { get; set; }
        public List<string> To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public Document Document { get; set; }
    }

    public class FileOnStorage
    {
    }

    public class DownloadFileModel
    {
    }

    public class ShareFileModel
    {
    }

    public class UploadFileModel
    {
    }

    public class FileOperationResult
    {
    }
}

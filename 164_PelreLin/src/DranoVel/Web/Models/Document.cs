    /*
     * Pairs a document's name with its raw byte content.
     */
    namespace PelreLin.DranoVel.Web.Models
    {
        public class Document
        {
            public string DocumentName { get; set; }

            public byte[] DocumentContent { get; set; }
        }
    }

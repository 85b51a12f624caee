using PelreLin.DIAStudio.Interface;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Plc.Function.SystemErrInfo
{
    /// <summary>
    /// Class PlcSystemInfoReloadEventaArgs.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class PlcSystemInfoReloadEventaArgs : EventArgs, IReloadDocumentEventArgs
    {
        /// <summary>
        /// Gets the content ID.
        /// </summary>
        /// <value>The content ID.</value>
        public object ContentID { get; private set; }

        /// <summary>
        /// Gets the content XML.
        /// </summary>
        /// <value>The content XML.</value>
        public XElement ContentXml { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is success.
        /// </summary>
        /// <value><c>true</c> if this instance is success; otherwise, <c>false</c>.</value>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcSystemInfoReloadEventaArgs"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public PlcSystemInfoReloadEventaArgs(XElement element)
        {
            // ContentXml must be set before ReadXml, which reads it.
            ContentXml = element;
            ReadXml();
        }

        /// <summary>
        /// Reads the XML.
        /// </summary>
        private void ReadXml()
        {
            // ContentID is set only when GlobalId is present and parses as a Guid. Otherwise it
            // stays null. Example: GlobalId="abc" leaves ContentID null.
            string sGlobalId = ContentXml.Attribute("GlobalId")?.Value;

            if (!string.IsNullOrEmpty(sGlobalId))
            {
                Guid gDid = Guid.Empty;

                if (Guid.TryParse(sGlobalId, out gDid))
                {
                    ContentID = gDid;
                }
            }
        }
    }
}

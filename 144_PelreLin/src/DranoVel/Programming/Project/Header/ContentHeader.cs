/*
 * Holds a content header's descriptive fields and writes them as one XML element. The name and the
 * online change id are always written, and each other text or date field is written only when it
 * has a value. Coordinate info is always appended as a child, followed by security info when that
 * is set. The class is exported for MEF with a non-shared policy, so each import gets its own
 * instance and its own online change id.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using System.Xml.XPath;

namespace PelreLin.DranoVel.Programming.Project.Header
{
    [Export(typeof(ContentHeader))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ContentHeader : IXMLObject
    {
        private string name;
        private string version = string.Empty;
        private DateTime? modificationDateTime;
        private string organization = string.Empty;
        private string author = string.Empty;
        private string language = string.Empty;
        private Security securityInfo;
        private CoordinateInfo coordinateInfo = new CoordinateInfo();
        /// <summary>
        /// A new Guid per instance, written on every AppendXml unless replaced through
        /// OnlineChangedId.
        /// </summary>
        private Guid onlineChangedId = Guid.NewGuid();

        public ContentHeader(string name)
        {
            this.name = name;
        }

        public Guid OnlineChangedId
        {
            get { return onlineChangedId; }
            set { onlineChangedId = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public Security SecurityInfo
        {
            get { return securityInfo; }
            set { securityInfo = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }
        public DateTime? ModificationDateTime
        {
            get { return modificationDateTime; }
            set { modificationDateTime = value; }
        }
        public string Organization
        {
            get { return organization; }
            set { organization = value; }
        }
        public string Author
        {
            get { return author; }
            set { author = value; }
        }
        public string Language
        {
            get { return language; }
            set { language = value; }
        }
        public CoordinateInfo CoordinateInfo
        {
            get { return coordinateInfo; }
            set { coordinateInfo = value; }
        }


        public void AppendXml(XElement source)
        {
            XElement element = new XElement(PLCopenXMLTag.ContentHeader);
            // The name attribute is always written. XAttribute rejects a null value, so a header
            // built with a null name throws here.
            element.Add(new XAttribute(PLCopenXMLTag.Name, this.name));
            // Empty and null strings are both treated as unset, so these attributes are omitted
            // rather than written empty.
            if (string.IsNullOrEmpty(version) == false)
                element.Add(new XAttribute(PLCopenXMLTag.Version, this.version));
            // A set date is written by XAttribute in XML date-time form; a null one leaves the
            // attribute out.
            if (modificationDateTime.HasValue)
                element.Add(new XAttribute(PLCopenXMLTag.ModificationDateTime, this.modificationDateTime));
            if (string.IsNullOrEmpty(organization) == false)
                element.Add(new XAttribute(PLCopenXMLTag.Organization, this.organization));
            if (string.IsNullOrEmpty(author) == false)
                element.Add(new XAttribute(PLCopenXMLTag.Author, this.author));
            if (string.IsNullOrEmpty(language) == false)
                element.Add(new XAttribute(PLCopenXMLTag.Language, this.language));

            #region 1.1.03 <Attribute> OnlineChangeId
            element.Add(new XAttribute(PLCopenXMLTag.OnlineChangeId, this.onlineChangedId));
            #endregion

            // Coordinate info is the first child, and security info, if any, comes after it.
            coordinateInfo.AppendXml(element);

            if (securityInfo != null)
            {
                securityInfo.AppendXml(element);
            }

            source.Add(element);
        }

        public void ParseXml(XElement source)
        {

        }
    }
}

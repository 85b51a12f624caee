/*
 * Holds the descriptive header of a saved program file and writes it as a single XML element. The
 * file format version is built from two constants, and the software version is read from an
 * assembly's file version info when the object is constructed. AppendXml writes the required
 * attributes and stamps the current time as the creation time. It adds the CompanyURL,
 * ProductRelease and ContentDescription attributes only when they are non-empty.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.Header
{
    /// <summary>
    /// MEF attributes: the class is exported under its own type, and NonShared gives each import a
    /// separate instance.
    /// </summary>
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    [System.ComponentModel.Composition.Export(typeof(FileHeader))]
    public class FileHeader : IXMLObject
    {
        /// <summary>
        /// Major and minor parts of the file format version, which fileVersion below combines.
        /// </summary>
        public const int PROG_FILE_VERSION_MAIN = 2;
        public const int PROG_FILE_VERSION_SUBN = 0;


        private string companyName;
        private string productName;
        private DateTime creationDateTime;
        private string productVersion = "1";
        private string companyURL = string.Empty;
        private string productRelease = string.Empty;
        private string contentDescription = string.Empty;
        /// <summary>
        /// With the two constants above, this evaluates to "2.0".
        /// </summary>
        private string fileVersion = PROG_FILE_VERSION_MAIN.ToString() + "." + PROG_FILE_VERSION_SUBN.ToString();
        /// <summary>
        /// Runs before the constructor body and reads the assembly that holds this class; the
        /// constructor may then replace the value.
        /// </summary>
        private string swVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString();

        public FileHeader(string companyName, string productName, string productVersion, DateTime creationDateTime)
        {
            this.companyName = companyName;
            this.productName = productName;
            this.productVersion = productVersion;
            this.creationDateTime = creationDateTime;

            // GetEntryAssembly can return null, in which case the executing-assembly value from
            // the field initializer is kept.
            if (System.Reflection.Assembly.GetEntryAssembly() != null)
            {
                swVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion.ToString();
            }
        }

        public string CompanyName
        {
            get
            {
                return this.companyName;
            }
            set
            {
                this.companyName = value;
            }
        }
        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
            }
        }
        public string ProductVersion
        {
            get
            {
                return productVersion;
            }
            set
            {
                productVersion = value;
            }
        }

        public DateTime CreationDateTime
        {
            get
            {
                return creationDateTime;
            }
            set
            {
                creationDateTime = value;
            }
        }

        public string CompanyURL
        {
            get
            {
                return companyURL;
            }
            set
            {
                companyURL = value;
            }
        }
        public string ProductRelease
        {
            get
            {
                return productRelease;
            }
            set
            {
                productRelease = value;
            }
        }

        public string ContentDescription
        {
            get
            {
                return contentDescription;
            }
            set
            {
                contentDescription = value;
            }
        }

        public string FileVersion
        {
            get
            {
                return fileVersion;
            }
            set
            {
                fileVersion = value;
            }
        }

        public string SwVersion
        {
            get
            {
                return this.swVersion;
            }
            set
            {
                this.swVersion = value;
            }
        }

        public void AppendXml(XElement source)
        {
            XElement element = new XElement(PLCopenXMLTag.FileHeader);
            element.Add(new XAttribute(PLCopenXMLTag.FileVersion, fileVersion));
            element.Add(new XAttribute(PLCopenXMLTag.SwVersion, swVersion));
            element.Add(new XAttribute(PLCopenXMLTag.CompanyName, companyName));
            element.Add(new XAttribute(PLCopenXMLTag.ProductName, productName));
            element.Add(new XAttribute(PLCopenXMLTag.ProductVersion, productVersion));
            // Each export overwrites the stored time with the current local time. The value passed
            // to the constructor or the CreationDateTime setter is therefore replaced, and
            // afterwards the property reflects the last export.
            creationDateTime = DateTime.Now;
            // XAttribute formats the DateTime through XmlConvert, giving round-trip ISO 8601 text
            // that includes the local offset.
            element.Add(new XAttribute(PLCopenXMLTag.CreationDateTime, creationDateTime));
            // These optional fields start as empty strings, so by default none of the three
            // attributes appears. For example, setting only ProductRelease adds just that one
            // attribute.
            if (!string.IsNullOrEmpty(companyURL))
            {
                element.Add(new XAttribute(PLCopenXMLTag.CompanyURL, companyURL));
            }
            if (!string.IsNullOrEmpty(productRelease))
            {
                element.Add(new XAttribute(PLCopenXMLTag.ProductRelease, productRelease));
            }
            if (!string.IsNullOrEmpty(contentDescription))
            {
                element.Add(new XAttribute(PLCopenXMLTag.ContentDescription, contentDescription));
            }

            source.Add(element);
        }

        public void ParseXml(XElement source)
        {
        }
    }
}

/*
 * Holds the descriptive metadata of one library as change-notifying properties and converts it to
 * and from an "information" XML element. ParseXml overwrites the properties from attributes and
 * GenerateXml writes them back as attributes, so the two form a round trip, apart from DeviceType,
 * IsSupportNameSpace and DefaultNameSpace, which are not serialized. NameSpace falls back to
 * DefaultNameSpace when given null or empty text, so DefaultNameSpace should be set before
 * parsing. A fixed set of namespaces marks the library as not uninstallable regardless of the XML.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using GalaSoft.MvvmLight;
using System.ComponentModel;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Base
{
    public class  LibraryInformation : ObservableObject, ILibraryInformation, IComment, INotifyPropertyChanged
    {
        private string company = string.Empty;
        private string author = string.Empty;
        private string nameSpace = string.Empty;
        private string version = string.Empty;
        private string title = string.Empty;
        private string placeHolder = string.Empty;
        private string comment = string.Empty;
        private bool isCompiled = false;
        private string filePath = string.Empty;
        private bool canNotUninstall = false;
        private string series = string.Empty;
        private bool isSupportNameSpace=false;
        private bool isDefault=false;
        /// <summary>
        /// Read only by the NameSpace setter as its fallback; changing it raises no notification
        /// and does not alter a NameSpace already stored.
        /// </summary>
        public string DefaultNameSpace { get; set; } = string.Empty;

        #region Properties
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                Set("FilePath", ref filePath, value);
            }
        }
        public string Series
        {
            get
            {
                return series;
            }
            set
            {
                Set("Series", ref series, value);
            }
        }

        public bool CanNotUninstall
        {
            get
            {
                return canNotUninstall;
            }
            set
            {
                Set("CanNotUninstall", ref canNotUninstall, value);
            }
        }
        public string Author
        {
            get
            {
                return author;
            }
            set
            {
                Set("Author", ref author, value);
            }
        }
        public string Company
        {
            get
            {
                return company;
            }
            set
            {
                Set("Company", ref company, value);
            }
        }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                Set("Title", ref title, value);
            }
        }

        /// <summary>
        /// This setter and the IsDefault setter store the value directly without raising
        /// PropertyChanged, so bound views do not refresh when they change.
        /// </summary>
        public bool IsSupportNameSpace
        {
            get
            {
                return isSupportNameSpace;
            }
            set
            {
                isSupportNameSpace = value;
            }
        }

        public bool IsDefault
        {
            get
            {
                return isDefault;
            }
            set
            {
                isDefault = value;
            }
        }
        public string NameSpace
        {
            get
            {
                return nameSpace;
            }
            set
            {
                // For example, with DefaultNameSpace "Lib", assigning "" or null stores "Lib" and
                // raises the change for that value.
                if (string.IsNullOrEmpty(value))
                {
                    value = DefaultNameSpace;
                }
                Set("NameSpace", ref nameSpace, value);
            }
        }
        public string PlaceHolder
        {
            get
            {
                return placeHolder;
            }
            set
            {
                Set("PlaceHolder", ref placeHolder, value);
            }
        }
        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                Set("Version", ref version, value);
            }
        }
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                Set("Comment", ref comment, value);
            }
        }
        public bool IsCompiled
        {
            get
            {
                return isCompiled;
            }
            set
            {
                Set("IsCompiled", ref isCompiled, value);
            }
        }
        private string deviceType = string.Empty;
        public string DeviceType
        {
            get
            {
                return deviceType;
            }

            set
            {
                Set("DeviceType", ref deviceType, value);
            }
        }

        #endregion

        public bool ParseXml(XElement xml)
        {
            // A missing attribute yields null, which is stored as is in the plain string
            // properties.
            Author = xml.Attribute("author")?.Value;
            Company = xml.Attribute("company")?.Value;
            // A missing nameSpace attribute goes through the setter fallback and becomes
            // DefaultNameSpace.
            NameSpace = xml.Attribute("nameSpace")?.Value;
            Version = xml.Attribute("version")?.Value;
            Title = xml.Attribute("title")?.Value;
            Comment = xml.Attribute("comment")?.Value;
            PlaceHolder = xml.Attribute("placeHolder")?.Value;
            // The explicit bool conversion of XAttribute reads XML booleans such as "true",
            // "false", "1" or "0" and throws FormatException on any other text.
            IsCompiled = xml.Attribute("isCompiled") != null ? (bool)xml.Attribute("isCompiled") : false;
            FilePath = xml.Attribute("filePath")?.Value;
            CanNotUninstall = xml.Attribute("canNotUninstall") != null ? (bool)xml.Attribute("canNotUninstall") : false;
            IsDefault = xml.Attribute("isDefault") != null ? (bool)xml.Attribute("isDefault") : false;
            // Series is overwritten only when the attribute is present and non-empty, so otherwise
            // the previous value is kept.
            if (!string.IsNullOrEmpty(xml.Attribute("series")?.Value))
            {
                Series = xml.Attribute("series")?.Value;
            }

            // Comparison is case-sensitive, and it runs after the attribute was read, so for these
            // four namespaces it overrides whatever canNotUninstall said. It needs NameSpace to be
            // non-null, which holds while DefaultNameSpace is non-null.
            if (NameSpace.Equals("QUAMEVIK") || NameSpace.Equals("MC") || NameSpace.Equals("Corner") || NameSpace.Equals("ECAT"))
            {
                CanNotUninstall = true;
            }
            // Always returns true; malformed input surfaces as an exception instead of a false
            // result.
            return true;
        }

        public XElement GenerateXml()
        {
            var information = new XElement("information");
            // XAttribute rejects null values, so null string properties write an empty string.
            information.Add(new XAttribute("company" , Company != null ? Company : string.Empty));
            information.Add(new XAttribute("author" , Author != null ? Author : string.Empty));
            // NameSpace has no null guard because its setter replaces null with DefaultNameSpace.
            information.Add(new XAttribute("nameSpace" , (NameSpace)));
            information.Add(new XAttribute("version" , Version != null ? Version : string.Empty));
            information.Add(new XAttribute("title" , Title != null ? Title : string.Empty));
            information.Add(new XAttribute("comment" , Comment != null ? Comment : string.Empty));
            information.Add(new XAttribute("placeHolder" , PlaceHolder != null ? PlaceHolder : string.Empty));
            // Booleans are written in XML form ("true" or "false"), which the casts in ParseXml
            // read back.
            information.Add(new XAttribute("isCompiled" , IsCompiled));
            information.Add(new XAttribute("isDefault" , IsDefault));
            information.Add(new XAttribute("series" , Series != null ? Series : string.Empty));
            information.Add(new XAttribute("canNotUninstall", CanNotUninstall));
            information.Add(new XAttribute("filePath" , FilePath != null ? FilePath : string.Empty));
            return information;
        }
    }
}

/*
 * Holds program and subroutine identifiers and project password fields as strings, and writes them
 * as attributes of one Security element.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.Header
{
    public class Security : IXMLObject
    {
        /// <summary>
        /// Every field starts as an empty string, so a fresh object still writes all four
        /// attributes, with empty values.
        /// </summary>
        private string progID = string.Empty;
        private string subRoutineID = string.Empty;
        private string projectPassword = string.Empty;
        private string projectPasswordCount = string.Empty;

        public Security()
        {
        }

        public string ProgID
        {
            get
            {
                return progID;
            }
            set
            {
                this.progID = value;
            }
        }

        public string SubRoutineID
        {
            get
            {
                return subRoutineID;
            }
            set
            {
                subRoutineID = value;
            }
        }

        public string ProjectPassword
        {
            get
            {
                return projectPassword;
            }
            set
            {
                projectPassword = value;
            }
        }

        public string ProjectPasswordCount
        {
            get
            {
                return projectPasswordCount;
            }
            set
            {
                projectPasswordCount = value;
            }
        }

        public void AppendXml(XElement source)
        {
            XElement element = new XElement(PLCopenXMLTag.Security);
            // Each null check drops the attribute instead of letting XAttribute throw on a null
            // value. Only a null assigned through a setter is skipped; empty strings are still
            // written.
            if (progID != null)
            {
                element.Add(new XAttribute(PLCopenXMLTag.ProgID, progID));
            }
            if (subRoutineID != null)
            {
                element.Add(new XAttribute(PLCopenXMLTag.SubRoutineID, subRoutineID));
            }
            if (projectPassword != null)
            {
                element.Add(new XAttribute(PLCopenXMLTag.ProjectPassword, projectPassword));
            }
            if (projectPasswordCount != null)
            {
                element.Add(new XAttribute(PLCopenXMLTag.ProjectPasswordCount, projectPasswordCount));
            }
            // The element is added to source even when every attribute was skipped, which leaves
            // an empty Security element.
            source.Add(element);
        }

        public void ParseXml(XElement source)
        {
        }
    }
}

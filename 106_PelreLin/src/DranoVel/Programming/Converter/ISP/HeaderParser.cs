/*
 * Reads project header settings from the attributes and Comment child of one XML element, each
 * method reading a single value independently of the others. Missing or empty attributes fall back
 * to an empty string, 0 or false, except the project name.
 */
using PelreLin.DranoVel.Programming.Project.Header;
using System;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    [Export(typeof(HeaderParser))]
    public class HeaderParser
    {
        public HeaderParser()
        {
        }

        public ContentHeader ParsingProjectHeader(XElement projectHeaderElement)
        {
            // Prj_Name has no fallback: the header must carry it, since a missing attribute makes
            // Attribute return null before Value is read.
            ContentHeader contentHeader = new ContentHeader(projectHeaderElement.Attribute("Prj_Name").Value);

            return contentHeader;
        }

        public string ParsingProjectPassword(XElement projectHeaderElement)
        {
            return projectHeaderElement.Attribute("Prj_PLCPwd")?.Value ?? string.Empty;
        }

        /// <summary>
        /// Returns 0 when the attribute is missing, empty or not an int, so "3" gives 3 and "three"
        /// gives 0.
        /// </summary>
        public int ParsingProjectPasswordRetryCount(XElement projectHeaderElement)
        {
            var attribute = projectHeaderElement.Attribute("Prj_PLCPwdCount");
            if (attribute != null && !string.IsNullOrEmpty(attribute.Value))
            {
                int retryCount = 0;
                if (int.TryParse(attribute.Value, out retryCount))
                {
                    return retryCount;
                }
            }

            return 0;
        }

        public string ParsingProgramId(XElement projectHeaderElement)
        {
            return projectHeaderElement.Attribute("Prj_ProgID")?.Value ?? string.Empty;
        }

        public string ParsingSubProgramPassword(XElement projectHeaderElement)
        {
            return projectHeaderElement.Attribute("Prj_SubRID")?.Value ?? string.Empty;
        }

        public string ParsingSubProgramTitle(XElement projectHeaderElement)
        {
            return projectHeaderElement.Attribute("Prj_Title")?.Value ?? string.Empty;
        }

        public string ParsingSubProgramCompany(XElement projectHeaderElement)
        {
            return projectHeaderElement.Attribute("Prj_Company")?.Value ?? string.Empty;
        }

        public string ParsingSubProgramAuthor(XElement projectHeaderElement)
        {
            return projectHeaderElement.Attribute("Prj_Designer")?.Value ?? string.Empty;
        }

        /// <summary>
        /// Returns the text of the first child element named Comment with no namespace, or an empty
        /// string if there is none.
        /// </summary>
        public string ParsingSubProgramComment(XElement projectHeaderElement)
        {
            foreach (var element in projectHeaderElement.Elements())
            {
                if (element.Name == "Comment")
                {
                    return element.Value;
                }
            }

            return "";
        }

        public int ParsingCDataExchangeStartNumber(XElement projectHeaderElement)
        {
            int startNumber = 0;
            var value = projectHeaderElement.Attribute("Prj_C_DataExSrtNo")?.Value ?? string.Empty;
            if (!string.IsNullOrEmpty(value))
            {
                // A failed parse leaves startNumber at 0, the same value returned for a missing
                // attribute.
                int.TryParse(value, out startNumber);

                return startNumber;
            }

            return startNumber;
        }

        public bool ParsingCSourceCodeLocked(XElement projectHeaderElement)
        {
            bool isLocked = false;
            var value = projectHeaderElement.Attribute("Prj_C_SourceCodeLocked")?.Value ?? string.Empty;
            if (!string.IsNullOrEmpty(value))
            {
                // bool.TryParse accepts "true" or "false" in any letter case; any other text, such
                // as "1", yields false.
                bool.TryParse(value, out isLocked);

                return isLocked;
            }

            return isLocked;
        }
    }
}

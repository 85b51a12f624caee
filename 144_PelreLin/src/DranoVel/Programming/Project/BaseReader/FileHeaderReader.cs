/*
 * Fills a project's file header from the attributes of a PLCopen file header element. The company
 * name is forced to one fixed value, and missing version fields default to "1.0". MEF exports it
 * as non-shared, so each import gets a new instance.
 */
using System;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.Header;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(FileHeaderReader))]
    public class FileHeaderReader
    {
        /// <summary>
        /// If the source company attribute already equals the fixed name, company and product are
        /// copied as they are. Otherwise the fixed name is written and the source company text
        /// becomes the product name, so a company of "X" ends up as product "X".
        /// </summary>
        public void Read(XElement fileHeader,IProjectHeader project)
        {
            //CompanyName needs to be the vendor's own
           if (fileHeader.Attribute(PLCopenXMLTag.CompanyName)?.Value == "Example Automation Co.")
            {
                project.FileHeader.CompanyName = fileHeader.Attribute(PLCopenXMLTag.CompanyName)?.Value;
                project.FileHeader.ProductName = fileHeader.Attribute(PLCopenXMLTag.ProductName)?.Value;
            }
            else
            {
                project.FileHeader.CompanyName = @"Example Automation Co.";
                project.FileHeader.ProductName = fileHeader.Attribute(PLCopenXMLTag.CompanyName)?.Value;
            }

            project.FileHeader.CompanyURL = fileHeader.Attribute(PLCopenXMLTag.CompanyURL)?.Value;
            project.FileHeader.ProductVersion = fileHeader.Attribute(PLCopenXMLTag.ProductVersion)?.Value;
            project.FileHeader.ProductRelease = fileHeader.Attribute(PLCopenXMLTag.ProductRelease)?.Value;
            project.FileHeader.FileVersion = fileHeader.Attribute(PLCopenXMLTag.FileVersion)?.Value;
            project.FileHeader.SwVersion = fileHeader.Attribute(PLCopenXMLTag.SwVersion)?.Value;

            // The defaults apply only when an attribute is absent; an attribute that is present
            // but empty stays empty.
            if (project.FileHeader.FileVersion == null)
            {
                project.FileHeader.FileVersion = @"1.0";
            }

            if (project.FileHeader.SwVersion == null)
            {
                project.FileHeader.SwVersion = @"1.0";
            }

            var str = fileHeader.Attribute(PLCopenXMLTag.CreationDateTime)?.Value; 

            if (str != null)
            {
                // DateTime.Parse uses the current culture and throws FormatException on text it
                // cannot parse. An absent attribute leaves CreationDateTime untouched.
                project.FileHeader.CreationDateTime = DateTime.Parse(str);
            }

            project.FileHeader.ContentDescription = fileHeader.Attribute(PLCopenXMLTag.ContentDescription)?.Value;
        }
    }
}

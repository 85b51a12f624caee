/*
 * Copies a content header XML element into the ContentHeader of a project header. It reads name,
 * version, timestamp, online change id, organization, author and language, then the page size and
 * the fbd, ld and sfc scaling pairs under coordinate info, then optional security data. Read runs
 * six setters in sequence, each writing its own part of ContentHeader, so none uses another's
 * result, but an exception in one stops the rest. The class is exported through MEF with a
 * non-shared policy, so each import gets a new instance, and it keeps no state.
 */
using PelreLin.DranoVel.Programming.Project.Header;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    [Export(typeof(ContentHeaderReader))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ContentHeaderReader
    {

        public ContentHeaderReader()
        {
        }

        /// <summary>
        /// Mutates project.ContentHeader in place. ContentHeader and its CoordinateInfo sub-objects
        /// must already exist, because the setters assign into them rather than creating them.
        /// </summary>
        public void Read(XElement contentHeader, IProjectHeader project)
        {
            SetContentHeaderAttribute(contentHeader, project);
            SetPageSize(contentHeader, project);
            SetFbdScaling(contentHeader, project);
            SetLdScaling(contentHeader, project);
            SetSfcScaling(contentHeader, project);
            SetSecurity(contentHeader, project);
        }

        private void SetContentHeaderAttribute(XElement contentHeader, IProjectHeader project)
        {
            /// Set ContentHeader name, version, ModificationDateTime, OnlineChangeId, OrganizationLanguage
            project.ContentHeader.Name = contentHeader.Attribute(PLCopenXMLTag.Name)?.Value;
            project.ContentHeader.Version = contentHeader.Attribute(PLCopenXMLTag.Version)?.Value;
            // A missing timestamp leaves the existing value. A present one is parsed by
            // DateTime.Parse with the current culture and throws FormatException if it cannot be
            // read.
            string strDateTimeTemp = contentHeader.Attribute(PLCopenXMLTag.ModificationDateTime)?.Value;
            if (strDateTimeTemp != null)
            {
                project.ContentHeader.ModificationDateTime = DateTime.Parse(strDateTimeTemp);
            }

            XAttribute onlineChangeId = contentHeader.Attribute(PLCopenXMLTag.OnlineChangeId);
            // An absent or malformed id is skipped silently, unlike the timestamp, so
            // OnlineChangedId keeps whatever value it had.
            if (onlineChangeId != null && Guid.TryParse(onlineChangeId.Value, out var id))
            {
                project.ContentHeader.OnlineChangedId = id;
            }

            project.ContentHeader.Organization = contentHeader.Attribute(PLCopenXMLTag.Organization)?.Value;
            project.ContentHeader.Author = contentHeader.Attribute(PLCopenXMLTag.Author)?.Value;
            project.ContentHeader.Language = contentHeader.Attribute(PLCopenXMLTag.Language)?.Value;
        }

        private void SetPageSize(XElement contentHeader, IProjectHeader project)
        {
            /// Set ContentHeader coordinateInfo pageSize
            string strXpagesize =
                contentHeader.Element(PLCopenXMLTag.CoordinateInfo).Element(PLCopenXMLTag.PageSize).Attribute(PLCopenXMLTag.X)?.Value;
            string strYpagesize =
                contentHeader.Element(PLCopenXMLTag.CoordinateInfo).Element(PLCopenXMLTag.PageSize).Attribute(PLCopenXMLTag.Y)?.Value;
            // Convert.ToInt32 turns a missing attribute (null) into 0, so a pageSize without x
            // gives X = 0, while a non-numeric value such as "12a" throws FormatException. The
            // coordinateInfo and pageSize elements themselves must be present.
            project.ContentHeader.CoordinateInfo.PageSize.X = Convert.ToInt32(strXpagesize);
            project.ContentHeader.CoordinateInfo.PageSize.Y = Convert.ToInt32(strYpagesize);
        }

        private void SetFbdScaling(XElement contentHeader, IProjectHeader project)
        {
            /// Set ContentHeader coordinateInfo fbdScaling
            string strXfbdscaling =
                contentHeader.Element(PLCopenXMLTag.CoordinateInfo).Element(PLCopenXMLTag.fbd).Element(PLCopenXMLTag.Scaling).Attribute(PLCopenXMLTag.X)?.Value;
            string strYfbdscaling =
                contentHeader.Element(PLCopenXMLTag.CoordinateInfo).Element(PLCopenXMLTag.fbd).Element(PLCopenXMLTag.Scaling).Attribute(PLCopenXMLTag.Y)?.Value;
            // Follows the page size rules: scaling with x="1" and no y sets FBD.X = 1 and FBD.Y =
            // 0.
            project.ContentHeader.CoordinateInfo.FBD.X = Convert.ToInt32(strXfbdscaling);
            project.ContentHeader.CoordinateInfo.FBD.Y = Convert.ToInt32(strYfbdscaling);
        }

        private void SetLdScaling(XElement contentHeader, IProjectHeader project)
        {
            /// Set ContentHeader coordinateInfo ldScaling
            string strXldscaling =
                contentHeader.Element(PLCopenXMLTag.CoordinateInfo).Element(PLCopenXMLTag.ld).Element(PLCopenXMLTag.Scaling).Attribute(PLCopenXMLTag.X)?.Value;
            string strYldscaling =
                contentHeader.Element(PLCopenXMLTag.CoordinateInfo).Element(PLCopenXMLTag.ld).Element(PLCopenXMLTag.Scaling).Attribute(PLCopenXMLTag.Y)?.Value;
            // As with fbd, the ld element and its scaling child are required, and only the x and y
            // attributes may be absent.
            project.ContentHeader.CoordinateInfo.LD.X = Convert.ToInt32(strXldscaling);
            project.ContentHeader.CoordinateInfo.LD.Y = Convert.ToInt32(strYldscaling);
        }

        private void SetSfcScaling(XElement contentHeader, IProjectHeader project)
        {
            /// Set ContentHeader coordinateInfo sfcScaling
            string strXsfcscaling =
                contentHeader.Element(PLCopenXMLTag.CoordinateInfo).Element(PLCopenXMLTag.sfc).Element(PLCopenXMLTag.Scaling).Attribute(PLCopenXMLTag.X)?.Value;
            string strYsfcscaling =
                contentHeader.Element(PLCopenXMLTag.CoordinateInfo).Element(PLCopenXMLTag.sfc).Element(PLCopenXMLTag.Scaling).Attribute(PLCopenXMLTag.Y)?.Value;
            // Mirrors the ld scaling read for the sfc element.
            project.ContentHeader.CoordinateInfo.SFC.X = Convert.ToInt32(strXsfcscaling);
            project.ContentHeader.CoordinateInfo.SFC.Y = Convert.ToInt32(strYsfcscaling);
        }

        private void SetSecurity(XElement contentHeader, IProjectHeader project)
        {
            /// Set ContentHeader Security
            string progId = contentHeader.Element(PLCopenXMLTag.Security)?.Attribute(PLCopenXMLTag.ProgID)?.Value;
            // SecurityInfo is replaced by a new object only when a non-empty ProgID is present;
            // otherwise it is left untouched.
            if (!string.IsNullOrEmpty(progId))
            {
                project.ContentHeader.SecurityInfo = new Header.Security();
                // The remaining attributes are copied as raw strings and are null when absent,
                // with no parsing, even for the count.
                project.ContentHeader.SecurityInfo.ProgID = contentHeader.Element(PLCopenXMLTag.Security).Attribute(PLCopenXMLTag.ProgID)?.Value;
                project.ContentHeader.SecurityInfo.SubRoutineID = contentHeader.Element(PLCopenXMLTag.Security).Attribute(PLCopenXMLTag.SubRoutineID)?.Value;
                project.ContentHeader.SecurityInfo.ProjectPassword = contentHeader.Element(PLCopenXMLTag.Security).Attribute(PLCopenXMLTag.ProjectPassword)?.Value;
                project.ContentHeader.SecurityInfo.ProjectPasswordCount = contentHeader.Element(PLCopenXMLTag.Security).Attribute(PLCopenXMLTag.ProjectPasswordCount)?.Value;
            }
        }
    }
}

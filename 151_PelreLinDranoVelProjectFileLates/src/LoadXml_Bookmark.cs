/*
 * Reads bookmarks from an XML file into a Project_Bookmark. LoadXmlBookmark loads the file, finds
 * the BookMarkManager element directly under the root, and turns each BookMarkItem beneath it into
 * a Project_BookmarkItem through GetProject_BookmarkItem. That method calls itself for items
 * nested inside BookMarkChild elements. Any exception is logged and reported as false.
 */
using PelreLin.DranoVel.IO;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_Bookmark
    {
        private static readonly string BOOKMARK_NODENAME = "BookMarkManager";
        private static readonly string BOOKMARKITEM_NODENAME = "BookMarkItem";
        private static readonly string BOOKMARKCHILD_NODENAME = "BookMarkChild";
        private readonly string _fullPath;
        private readonly Project_Bookmark _projectBookmark;

        public LoadXml_Bookmark(Project_Bookmark projectBookmark, string fullPath)
        {
            _fullPath = fullPath;
            _projectBookmark = projectBookmark;
        }

        /// <summary>
        /// Returns true both when items were read and when the root has no BookMarkManager child.
        /// Items are appended to the existing list without clearing it first, so items added before
        /// an exception stay in the list when false is returned.
        /// </summary>
        public bool LoadXmlBookmark()
        {
            try
            {
                XElement doc = XElement.Load(_fullPath);
                // Element searches only the direct children of the loaded root, so a
                // BookMarkManager nested deeper is not found.
                XElement bookmarkRootnode = doc.Element(BOOKMARK_NODENAME);
                if (bookmarkRootnode == null)
                {
                    return true;
                }

                foreach (XElement child in bookmarkRootnode.Elements(BOOKMARKITEM_NODENAME))
                {
                    _projectBookmark.BookmarkItemList.Add(GetProject_BookmarkItem(child));
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadXmlBookmark failed", ex);
                return false;
            }
        }

        /// <summary>
        /// Builds one item from its attributes, then recurses into each BookMarkChild/BookMarkItem
        /// pair below it, so nesting depth in the file becomes nesting depth of BookmarkItemList
        /// collections.
        /// </summary>
        private Project_BookmarkItem GetProject_BookmarkItem(XElement element)
        {
            Project_BookmarkItem projectBookmarkItem = new Project_BookmarkItem();
            projectBookmarkItem.ContentId = element.Attribute("ContentId")?.Value;
            projectBookmarkItem.Location = element.Attribute("Location")?.Value;
            projectBookmarkItem.Comment = element.Attribute("Comment")?.Value;
            var tmpint = element.Attribute("Line")?.Value;
            // A missing, blank or non-integer Line such as "12a" leaves Line as the new item had
            // it. The three flags below behave the same way and accept only "true" or "false", in
            // any letter case.
            if (!string.IsNullOrWhiteSpace(tmpint) && int.TryParse(tmpint, out int intValue))
            {
                projectBookmarkItem.Line = intValue;
            }
            var tmp = element.Attribute("IsExpanded")?.Value;
            if (!string.IsNullOrWhiteSpace(tmp) && bool.TryParse(tmp, out bool isExpanded))
            {
                projectBookmarkItem.IsExpanded = isExpanded;
            }
            var tmpVisible = element.Attribute("IsVisible")?.Value;
            if (!string.IsNullOrWhiteSpace(tmpVisible) && bool.TryParse(tmpVisible, out bool isVisible))
            {
                projectBookmarkItem.IsVisible = isVisible;
            }

            var tmpEnable = element.Attribute("IsEnable")?.Value;
            if (!string.IsNullOrWhiteSpace(tmpEnable) && bool.TryParse(tmpEnable, out bool isEnable))
            {
                projectBookmarkItem.IsEnable = isEnable;
            }

            foreach (XElement child in element.Elements(BOOKMARKCHILD_NODENAME))
            {
                foreach (XElement grandchild in child.Elements(BOOKMARKITEM_NODENAME))
                {
                    projectBookmarkItem.BookmarkItemList.Add(GetProject_BookmarkItem(grandchild));
                }
            }
            return projectBookmarkItem;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.BookMark
{
    /// <summary>The bookmarks of the open project: one item per document, holding the document's bookmarks.</summary>
    public interface IBookMarkManager
    {
        ObservableCollection<IBookMarkItem> items { get; }

        /// <summary>The bookmark chosen in the bookmark list; null when none is.</summary>
        IBookMarkItem SelectedItem { get; set; }

        /// <summary>The bookmark item of the document, made (and kept) the first time it is asked for.</summary>
        IBookMarkItem GetItem(string displayName, object contentId);

        IEnumerable<IBookMarkItem> GetItemsByID(object contentId);

        /// <summary>Writes the bookmarks under the element, as the project file keeps them.</summary>
        void AppendXml(XElement source);

        /// <summary>Replaces the bookmarks with those of a project file's BookMarkManager element.</summary>
        void Load(XElement source);
    }

    [Export(typeof(IBookMarkManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BookMarkManager : IBookMarkManager
    {
        private const string ItemNodeName = "BookMarkItem";
        private const string ChildNodeName = "BookMarkChild";

        public ObservableCollection<IBookMarkItem> items { get; } = new ObservableCollection<IBookMarkItem>();

        public IBookMarkItem SelectedItem { get; set; }

        public IBookMarkItem GetItem(string displayName, object contentId)
        {
            IBookMarkItem item = GetItemsByID(contentId).FirstOrDefault();
            if (item == null)
            {
                item = new BookMarkItem(displayName, contentId);
                items.Add(item);
            }
            return item;
        }

        public IEnumerable<IBookMarkItem> GetItemsByID(object contentId)
        {
            return items.Where(item => Equals(item.ContentId, contentId)).ToList();
        }

        public void AppendXml(XElement source)
        {
            foreach (IBookMarkItem item in items)
            {
                source.Add(ToXml(item));
            }
        }

        public void Load(XElement source)
        {
            foreach (IBookMarkItem item in items)
            {
                item.Dispose();
            }
            items.Clear();
            foreach (XElement element in source.Elements(ItemNodeName))
            {
                items.Add(FromXml(element, null));
            }
        }

        private static XElement ToXml(IBookMarkItem item)
        {
            var element = new XElement(ItemNodeName,
                new XAttribute("ContentId", item.ContentId?.ToString() ?? string.Empty),
                new XAttribute("Location", item.Location ?? string.Empty),
                new XAttribute("Comment", item.Comment ?? string.Empty),
                new XAttribute("Line", item.Line ?? 0),
                new XAttribute("IsExpanded", item.IsExpanded),
                new XAttribute("IsVisible", item.IsVisible),
                new XAttribute("IsEnable", item.IsEnable));
            if (item.ChildItems.Any())
            {
                element.Add(new XElement(ChildNodeName, item.ChildItems.Select(ToXml)));
            }
            return element;
        }

        private static IBookMarkItem FromXml(XElement element, object parentId)
        {
            string id = (string)element.Attribute("ContentId");
            int line = (int?)element.Attribute("Line") ?? 0;
            var item = new BookMarkItem((string)element.Attribute("Location"), (string)element.Attribute("Comment"), parentId == null ? null : line,
                (bool?)element.Attribute("IsEnable") ?? true, (bool?)element.Attribute("IsVisible") ?? true, (bool?)element.Attribute("IsExpanded") ?? false,
                Guid.TryParse(id, out Guid guid) ? guid : id, parentId);
            foreach (XElement child in element.Elements(ChildNodeName).Elements(ItemNodeName))
            {
                item.AddChildItem(FromXml(child, item.ContentId));
            }
            return item;
        }
    }
}

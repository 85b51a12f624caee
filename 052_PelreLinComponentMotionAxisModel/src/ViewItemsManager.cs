/*
 * Keeps the axis's view items keyed by name and saves or restores those that implement
 * ISourceCodeXmlData inside one view-items XML element. Loading never adds items: it only
 * refreshes items already registered under the same name as each saved child element.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model.FileManager;
using PelreLin.Component.Motion.Axis.Model.ViewItemBase;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model
{
    public class ViewItemsManager
    {
        private readonly Dictionary<string, IViewItem> viewItemsDictionary = new Dictionary<string, IViewItem>();

        public IViewItem AddViewItem(IViewItem item)
        {
            // Dictionary.Add throws on a repeated name, so each item's Name must be unique within
            // the manager.
            viewItemsDictionary.Add(item.Name, item);
            return item;
        }

        public IViewItem GetViewItemByName(string name)
        {
            IViewItem item = null;
            // TryGetValue leaves item null when the name is absent, so callers get null rather
            // than an exception.
            viewItemsDictionary.TryGetValue(name, out item);
            return item;
        }

        /// <summary>
        /// 同Dictionary.ToList() = Values.ToList()
        /// </summary>
        public IEnumerable<IViewItem> GetViewItemList()
        {
            // ToList copies the values, so callers may change the manager while iterating the
            // result.
            return viewItemsDictionary.Values.ToList();
        }

        public XmlElement ToXmlElement(XmlDocument document)
        {
            XmlElement viewItemsElement = document.CreateElement(ComponentAxisXmlKeyWords.Key_ViewItems);

            foreach (var item in this.GetViewItemList())
            {
                ISourceCodeXmlData source = item as ISourceCodeXmlData;
                if (source != null)
                {
                    // Items that are not ISourceCodeXmlData, or that return null, are left out of
                    // the saved element.
                    XmlElement temp = source.ToXmlElement(document);
                    if (temp != null)
                    {
                        viewItemsElement.AppendChild(temp);
                    }
                }
            }
            return viewItemsElement;
        }

        public void FromXmlElement(XmlElement element)
        {
            if (element.HasChildNodes)
            {
                foreach (XmlElement item in element[ComponentAxisXmlKeyWords.Key_ViewItems])
                {
                    string name = item.Name;
                    IViewItem viewItem = this.GetViewItemByName(name);
                    if (viewItem != null)
                    {
                        ISourceCodeXmlData source = viewItem as ISourceCodeXmlData;
                        if (source != null)
                        {
                            source.FromXmlElement(item);
                        }
                    }
                }
            }
        }
    }
}

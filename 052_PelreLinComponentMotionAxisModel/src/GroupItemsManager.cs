/*
 * Holds one group view item per runtime type, keyed by the type's name, and writes all of them as
 * children of one XML element. FromXmlElement restores only items registered beforehand, matching
 * child element names to those keys.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.Axis.Model.FileManager;
using PelreLin.Component.Motion.Axis.Model.GroupViewItem;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// 屬性管理器類別。
    /// </summary>
    public class GroupItemsManager
    {
        /// <summary>
        /// 參數字典。
        /// </summary>
        private readonly Dictionary<string, GroupViewItemBase> groupItemsDictionary = new Dictionary<string, GroupViewItemBase>();

        /// <summary>
        /// 建構元。
        /// </summary>
        public GroupItemsManager()
        {
        }

        /// <summary>
        /// 新增屬性條目的方法。
        /// </summary>
        /// <param name="propItem">屬性條目。</param>
        /// <returns>新增的屬性條目。</returns>
        public GroupViewItemBase AddGroupViewItem(GroupViewItemBase propItem)
        {
            // The key is the item's runtime type name, so adding a second item of the same type
            // throws from Dictionary.Add, and a null item fails on GetType.
            this.groupItemsDictionary.Add(propItem.GetType().Name, propItem);
            return propItem;
        }

        /// <summary>
        /// 由屬性名稱取得屬性條目的方法。
        /// </summary>
        /// <param name="propName">屬性名稱。</param>
        /// <returns>屬性條目，找不到時為null。</returns>
        public GroupViewItemBase GetGroupItemByPropName(string propName)
        {
            GroupViewItemBase gViewPropItem = null;
            // TryGetValue leaves the result null for an unknown name, so callers get null rather
            // than an exception.
            groupItemsDictionary.TryGetValue(propName, out gViewPropItem);

            return gViewPropItem;
        }

        /// <summary>
        /// 取得全部屬性條目列表。
        /// </summary>
        /// <returns>屬性條目列表。</returns>
        public IEnumerable<GroupViewItemBase> GetGroupItemList()
        {
            // ToList returns a snapshot, so later additions do not change a list that was already
            // handed out.
            return this.groupItemsDictionary.Values.ToList();
        }

        /// <summary>
        /// 將這個屬性管理器儲存為XMLElement。
        /// </summary>
        /// <param name="document">屬性管理器的xml文件。</param>
        /// <returns>屬性管理器的xml element。</returns>
        public XmlElement ToXmlElement(XmlDocument document)
        {
            XmlElement element = document.CreateElement(ComponentAxisXmlKeyWords.Key_GroupItems);

            // Null items and items that produce no element are skipped, so the output can hold
            // fewer children than there are registered items.
            foreach (GroupViewItemBase item in this.GetGroupItemList())
            {
                if (item != null)
                {
                    XmlElement paraElement = item.ToXmlElement(document);
                    if (paraElement != null)
                    {
                        element.AppendChild(paraElement);
                    }
                }
            }

            return element;
        }

        /// <summary>
        /// 將xml Element資料轉成這個屬性管理器的資料內容。
        /// </summary>
        /// <param name="element">設定的xml element檔。</param>
        public void FromXmlElement(XmlElement element)
        {
            if (element.HasChildNodes)
            {
                // The items are read from the Key_GroupItems child, so the caller passes the
                // parent that contains the element ToXmlElement created. Children whose name
                // matches no registered type name are ignored.
                foreach (XmlElement itemElement in element[ComponentAxisXmlKeyWords.Key_GroupItems])
                {
                    string propName = itemElement.Name;
                    GroupViewItemBase gViewItemeBase = GetGroupItemByPropName(propName);
                    if (gViewItemeBase != null)
                    {
                        gViewItemeBase.FromXmlElement(itemElement);
                    }
                }
            }
        }
    }
}

// Stand-in for DevExpress XtraBars: the bar items that ribbons and status bars hold (gallery, header,
// link container, button group) and the links that open a popup on hover.
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;

namespace DevExpress.XtraBars
{
    public class RibbonGalleryBarItem : BarItem
    {
        public RibbonGalleryBarItemGallery Gallery { get; } = new RibbonGalleryBarItemGallery();
    }

    public class BarHeaderItem : BarItem
    {
    }

    public class BarLinkContainerItem : BarSubItem
    {
    }

    public class BarButtonGroup : BarSubItem
    {
    }

    public class BarButtonItemLink : BarItemLink
    {
        public BarButtonItemLink(BarItem item, bool beginGroup) : base(item, beginGroup) { }

        /// <summary>A plain button has no drop-down here, so there is no popup to show.</summary>
        public void ShowPopup()
        {
        }
    }

    public class BarSubItemLink : BarItemLink
    {
        public BarSubItemLink(BarItem item, bool beginGroup) : base(item, beginGroup) { }

        /// <summary>Opens the sub-item's links as a menu at the pointer; a ribbon's manager can close it.</summary>
        public void OpenMenu()
        {
            var sub = (BarSubItem)Item;
            if (sub.ItemLinks.Count == 0) sub.LinksPersistInfo.AppendTo(sub.ItemLinks);
            var menu = BarStripBuilder.CreateMenu(sub.ItemLinks);
            (Item.Manager as RibbonBarManager)?.OpenMenus.Add(menu);
            menu.Show(Cursor.Position);
        }
    }
}

// Stand-in for DevExpress XtraBars: how the designer lists the items of a bar or menu; turned into item links when the bar is built.
using System.Collections.ObjectModel;

namespace DevExpress.XtraBars
{
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }

        public LinkPersistInfo(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        /// <summary>A link whose paint style the user settings override.</summary>
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, BarItemPaintStyle paintStyle) : this(item, false)
        {
            UserDefine = userDefine;
            PaintStyle = paintStyle;
        }

        /// <summary>A link with user settings; with Width, the width of the item's editor.</summary>
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string keyTip, bool beginGroup, bool pinned, bool visible, int width) : this(item, beginGroup)
        {
            UserDefine = userDefine;
            Width = width;
        }

        /// <summary>A link with user settings, a glyph of its own and a paint style.</summary>
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string keyTip, bool beginGroup, bool pinned, bool visible, int width, System.Drawing.Image glyph, BarItemPaintStyle paintStyle)
            : this(userDefine, item, keyTip, beginGroup, pinned, visible, width)
        {
            PaintStyle = paintStyle;
        }

        public int Width { get; }

        public BarLinkUserDefines UserDefine { get; }
        public BarItemPaintStyle PaintStyle { get; }

        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public class LinksInfo : Collection<LinkPersistInfo>
    {
        public void AddRange(LinkPersistInfo[] links)
        {
            foreach (LinkPersistInfo link in links) Add(link);
        }

        internal void AppendTo(BarItemLinkCollection links)
        {
            foreach (LinkPersistInfo info in this)
            {
                if (info.Item == null) continue;
                links.Add(info.Item, info.BeginGroup).PaintStyle = info.PaintStyle;
                if ((info.UserDefine & BarLinkUserDefines.Width) != 0 && info.Item is BarEditItem edit) edit.EditWidth = info.Width;
            }
        }
    }

    [System.Flags]
    public enum BarLinkUserDefines
    {
        None = 0,
        PaintStyle = 1,
        Width = 2
    }

    public enum BarItemPaintStyle
    {
        Standard,
        Caption,
        CaptionGlyph
    }
}

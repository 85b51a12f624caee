// Stand-in for DevExpress XtraBars: the custom-draw event data of a bar item link, and the header item's link, that the
// EtherNet/IP data-exchange table draws.
using System;
using System.Drawing;

namespace DevExpress.XtraBars
{
    public class BarHeaderItemLink : BarItemLink
    {
        public BarHeaderItemLink(BarHeaderItem item, bool beginGroup) : base(item, beginGroup) { }
    }

    /// <summary>The link being drawn.</summary>
    public class BarLinkViewInfo
    {
        public BarLinkViewInfo(BarItemLink link) { Link = link; }

        public BarItemLink Link { get; }
    }

    public class BarItemCustomDrawEventArgs : EventArgs
    {
        public BarItemCustomDrawEventArgs(Graphics graphics, Rectangle bounds, BarLinkViewInfo linkInfo)
        {
            Graphics = graphics; Bounds = bounds; LinkInfo = linkInfo;
        }

        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public BarLinkViewInfo LinkInfo { get; }
        public bool Handled { get; set; }

        /// <summary>Draws the link's caption in its item's fore colour.</summary>
        public void DrawText()
        {
            var item = LinkInfo?.Link?.Item;
            if (item == null) return;
            using (var brush = new SolidBrush(item.Appearance.ForeColor.IsEmpty ? SystemColors.ControlText : item.Appearance.ForeColor))
                Graphics.DrawString(item.Caption, SystemFonts.DefaultFont, brush, Bounds);
        }
    }

    public delegate void BarItemCustomDrawEventHandler(object sender, BarItemCustomDrawEventArgs e);
}

namespace DevExpress.XtraBars
{
    public partial class BarItem
    {
        /// <summary>The item's own colours and font, used when it is drawn.</summary>
        public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();
    }
}

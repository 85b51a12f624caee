// Stand-in for DevExpress XtraBars: the bar link that the mouse now highlights (null for none).
using System;

namespace DevExpress.XtraBars
{
    public class HighlightedLinkChangedEventArgs : EventArgs
    {
        public HighlightedLinkChangedEventArgs(BarItemLink link) { Link = link; }

        public BarItemLink Link { get; }
    }
}

namespace DevExpress.XtraBars
{
    public delegate void HighlightedLinkChangedEventHandler(object sender, HighlightedLinkChangedEventArgs e);

    public enum BarItemContentAlignment { Default, Near, Center, Far, Stretch }
}

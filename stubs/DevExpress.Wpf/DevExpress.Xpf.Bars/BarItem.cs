// Stand-in for DevExpress Xpf.Bars: an item that bars show through item links.
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars
{
    public class BarItem : FrameworkContentElement
    {
        public string BarItemName { get; set; }
        public object Content { get; set; }
        public ImageSource Glyph { get; set; }
        public GlyphSize GlyphSize { get; set; }
        public Thickness Padding { get; set; }
        public Brush Foreground { get; set; }
        public System.Windows.Input.ICommand Command { get; set; }
        public System.Windows.Input.KeyGesture KeyGesture { get; set; }
        public BarItemDisplayMode BarItemDisplayMode { get; set; }

        public event ItemClickEventHandler ItemClick;
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarItemSeparator : BarItem
    {
    }
}

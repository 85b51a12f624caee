// Stand-in for DevExpress Xpf.Bars: a toolbar holding its items, and the container that lays toolbars out.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Bars
{
    [ContentProperty("Items")]
    public class ToolBarControl : Control, Native.IBar
    {
        public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();

        public BarItemDisplayMode BarItemDisplayMode { get; set; }

        public bool AllowCustomizationMenu { get; set; } = true;

        public bool AllowQuickCustomization { get; set; } = true;

        public bool ShowDragWidget { get; set; } = true;
    }

    public class BarContainerControl : ItemsControl
    {
        public Orientation Orientation { get; set; }

        /// <summary>The toolbars the container holds.</summary>
        public System.Collections.Generic.List<Native.IBar> Bars => System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<Native.IBar>(Items));
    }
}

namespace DevExpress.Xpf.Bars.Native
{
    /// <summary>A bar that a bar container lays out.</summary>
    public interface IBar
    {
    }
}

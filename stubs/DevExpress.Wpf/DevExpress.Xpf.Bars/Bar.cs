// Stand-in for DevExpress Xpf.Bars: a toolbar, docked where its DockInfo says, showing the linked items.
using System.Collections.ObjectModel;
using System.Windows;

namespace DevExpress.Xpf.Bars
{
    public class Bar : FrameworkContentElement
    {
        public BarDockInfo DockInfo { get; set; }

        public ObservableCollection<BarItemLinkBase> ItemLinks { get; } = new ObservableCollection<BarItemLinkBase>();
    }

    public class BarDockInfo : DependencyObject
    {
        public BarContainerType ContainerType { get; set; }
    }

    public enum BarContainerType
    {
        Top
    }

    public class BarItemLinkBase : FrameworkContentElement
    {
    }

    /// <summary>Shows the bar item of the name in a bar.</summary>
    public class BarButtonItemLink : BarItemLinkBase
    {
        public string BarItemName { get; set; }

        /// <summary>The content the link shows (its item's content).</summary>
        public object ActualContent { get; set; }

        /// <summary>The link is shown in its bar or menu.</summary>
        public bool IsVisible { get; set; } = true;
    }

    public class BarSplitButtonItemLink : BarButtonItemLink
    {
    }
}

namespace DevExpress.Xpf.Bars
{
    /// <summary>Shows the edit item of the name (BarItemName) in a toolbar; kept in the toolbar's item list.</summary>
    public class BarEditItemLink : BarItem
    {
    }
}

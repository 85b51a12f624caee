// Stand-in for DevExpress Xpf.Bars: a context menu of bar items; BarManager.DXContextMenu attaches one to an element.
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace DevExpress.Xpf.Bars
{
    [ContentProperty("Items")]
    public partial class PopupMenu : Popup
    {
        public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();

        /// <summary>Chooses the template that makes a bar item of each object of ItemLinksSource.</summary>
        public System.Windows.Controls.DataTemplateSelector ItemTemplateSelector { get; set; }

        /// <summary>The objects that the menu's items are made from, through ItemTemplate.</summary>
        public static readonly System.Windows.DependencyProperty ItemLinksSourceProperty =
            System.Windows.DependencyProperty.Register(nameof(ItemLinksSource), typeof(System.Collections.IEnumerable), typeof(PopupMenu));

        public System.Collections.IEnumerable ItemLinksSource
        {
            get { return (System.Collections.IEnumerable)GetValue(ItemLinksSourceProperty); }
            set { SetValue(ItemLinksSourceProperty, value); }
        }

        public System.Windows.DataTemplate ItemTemplate { get; set; }

        /// <summary>The links that show the menu's items.</summary>
        public ObservableCollection<BarItemLinkBase> ItemLinks { get; } = new ObservableCollection<BarItemLinkBase>();

        /// <summary>Opens the menu over the element.</summary>
        public void ShowPopup(System.Windows.UIElement control)
        {
            PlacementTarget = control;
            IsOpen = true;
        }
    }
}

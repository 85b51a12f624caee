// Stand-in for DevExpress Xpf.Core: a tab control; a plain WPF tab control whose headers use ItemHeaderTemplate.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class DXTabControl : TabControl
    {
        public DataTemplate ItemHeaderTemplate { get; set; }

        /// <summary>The tab item of the selected tab.</summary>
        public DXTabItem SelectedContainer => ItemContainerGenerator.ContainerFromIndex(SelectedIndex) as DXTabItem ?? SelectedItem as DXTabItem;

        protected override DependencyObject GetContainerForItemOverride() => new DXTabItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is DXTabItem;

        /// <summary>Raised when another tab is selected, with the indexes and items before and after.</summary>
        public new event TabControlSelectionChangedEventHandler SelectionChanged;

        int selectedIndexBefore = -1;
        object selectedItemBefore;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var args = new TabControlSelectionChangedEventArgs(selectedIndexBefore, SelectedIndex, selectedItemBefore, SelectedItem);
            selectedIndexBefore = SelectedIndex;
            selectedItemBefore = SelectedItem;
            SelectionChanged?.Invoke(this, args);
        }
    }

    public delegate void TabControlSelectionChangedEventHandler(object sender, TabControlSelectionChangedEventArgs e);

    public class TabControlSelectionChangedEventArgs : RoutedEventArgs
    {
        public TabControlSelectionChangedEventArgs(int oldSelectedIndex, int newSelectedIndex, object oldSelectedItem, object newSelectedItem)
        {
            OldSelectedIndex = oldSelectedIndex;
            NewSelectedIndex = newSelectedIndex;
            OldSelectedItem = oldSelectedItem;
            NewSelectedItem = newSelectedItem;
        }

        public int OldSelectedIndex { get; }
        public int NewSelectedIndex { get; }
        public object OldSelectedItem { get; }
        public object NewSelectedItem { get; }
    }
}

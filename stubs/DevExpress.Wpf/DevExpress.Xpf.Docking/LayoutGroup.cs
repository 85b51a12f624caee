// Stand-in for DevExpress Xpf.Docking: a group of docked panels or groups (its items), shown side by side.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Docking
{
    [ContentProperty(nameof(Items))]
    public class LayoutGroup : BaseLayoutItem
    {
        private readonly ItemsControl host = new ItemsControl();
        private Orientation orientation;

        public LayoutGroup()
        {
            Items = new BaseLayoutItemCollection(this);
            host.ItemsSource = Items;
            Orientation = Orientation.Horizontal;
            Content = host;
        }

        public BaseLayoutItemCollection Items { get; }

        /// <summary>Whether the items stand side by side or one above the other.</summary>
        public Orientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                var panel = new FrameworkElementFactory(typeof(StackPanel));
                panel.SetValue(StackPanel.OrientationProperty, value);
                host.ItemsPanel = new ItemsPanelTemplate(panel);
            }
        }

        /// <summary>Whether the group goes away when its last item closes.</summary>
        public bool DestroyOnClosingChildren { get; set; }

        public void Add(BaseLayoutItem item) => Items.Add(item);

        public void AddRange(IEnumerable<BaseLayoutItem> items)
        {
            foreach (BaseLayoutItem item in items)
            {
                Items.Add(item);
            }
        }

        public void Insert(int index, BaseLayoutItem item) => Items.Insert(index < 0 ? Items.Count : index, item);

        public bool Remove(BaseLayoutItem item) => Items.Remove(item);

        public void Clear() => Items.Clear();
    }

    /// <summary>The items of a group; an item added here has the group as its Parent.</summary>
    public class BaseLayoutItemCollection : ObservableCollection<BaseLayoutItem>
    {
        private readonly LayoutGroup owner;

        public BaseLayoutItemCollection(LayoutGroup owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, BaseLayoutItem item)
        {
            if (item.Parent != null && item.Parent != owner)
            {
                item.Parent.Items.Remove(item);
            }
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, BaseLayoutItem item)
        {
            this[index].Parent = null;
            item.Parent = owner;
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (BaseLayoutItem item in this)
            {
                item.Parent = null;
            }
            base.ClearItems();
        }
    }
}

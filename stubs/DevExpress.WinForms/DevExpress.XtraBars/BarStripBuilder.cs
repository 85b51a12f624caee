// Stand-in for DevExpress XtraBars: turns item links into tool strip items that follow their bar item and click it.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    internal static class BarStripBuilder
    {
        public static void AddLinks(ToolStripItemCollection target, BarItemLinkCollection links)
        {
            foreach (BarItemLink link in links)
            {
                if (link.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                target.Add(CreateItem(link));
            }
        }

        static ToolStripItem CreateItem(BarItemLink link)
        {
            BarItem item = link.Item;
            ToolStripItem stripItem;
            var sub = item as BarSubItem;
            if (sub != null)
            {
                var dropDown = new ToolStripDropDownButton();
                if (sub.ItemLinks.Count == 0) sub.LinksPersistInfo.AppendTo(sub.ItemLinks);
                AddLinks(dropDown.DropDownItems, sub.ItemLinks);
                stripItem = dropDown;
            }
            else if (item is BarStaticItem) stripItem = new ToolStripLabel();
            else if (item is BarEditItem)
            {
                var edit = (BarEditItem)item;
                var combo = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = edit.EditWidth };
                combo.SelectedIndexChanged += (s, e) => edit.EditValue = combo.SelectedItem;
                stripItem = combo;
            }
            else
            {
                stripItem = new ToolStripButton();
                stripItem.Click += (s, e) => item.PerformClick(link);
            }
            if (link.PaintStyle == BarItemPaintStyle.CaptionGlyph) stripItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            else if (link.PaintStyle == BarItemPaintStyle.Caption) stripItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            stripItem.Tag = link;
            Update(stripItem, item);
            item.Changed += (s, e) => Update(stripItem, item);
            return stripItem;
        }

        static void Update(ToolStripItem stripItem, BarItem item)
        {
            stripItem.Text = item.Caption;
            stripItem.ToolTipText = item.Hint;
            stripItem.Enabled = item.Enabled;
            stripItem.Visible = item.IsVisible;
            stripItem.Image = item.ImageOptions.Image;
            var combo = stripItem as ToolStripComboBox;
            var edit = item as BarEditItem;
            var comboItems = edit?.Edit as DevExpress.XtraEditors.Repository.RepositoryItemComboBox;
            if (combo != null && comboItems != null)
            {
                combo.Items.Clear();
                foreach (object entry in comboItems.Items) combo.Items.Add(entry ?? string.Empty);
                combo.SelectedItem = edit.EditValue;
            }
            var button = stripItem as ToolStripButton;
            var check = item as BarCheckItem;
            if (button != null && check != null) button.Checked = check.Checked;
            var push = item as BarButtonItem;
            if (button != null && push != null) button.Checked = push.Down;
        }

        public static ContextMenuStrip CreateMenu(BarItemLinkCollection links)
        {
            var menu = new ContextMenuStrip();
            foreach (BarItemLink link in links)
            {
                if (link.BeginGroup && menu.Items.Count > 0) menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(CreateMenuItem(link));
            }
            return menu;
        }

        static ToolStripMenuItem CreateMenuItem(BarItemLink link)
        {
            BarItem item = link.Item;
            var menuItem = new ToolStripMenuItem(item.Caption, item.ImageOptions.Image) { Enabled = item.Enabled, Visible = item.IsVisible };
            var check = item as BarCheckItem;
            if (check != null) menuItem.Checked = check.Checked;
            if (item.ItemShortcut != null) menuItem.ShortcutKeyDisplayString = new KeysConverter().ConvertToString(item.ItemShortcut.Key);
            var sub = item as BarSubItem;
            if (sub != null)
            {
                if (sub.ItemLinks.Count == 0) sub.LinksPersistInfo.AppendTo(sub.ItemLinks);
                foreach (BarItemLink child in sub.ItemLinks) menuItem.DropDownItems.Add(CreateMenuItem(child));
            }
            else menuItem.Click += (s, e) => item.PerformClick(link);
            return menuItem;
        }
    }
}

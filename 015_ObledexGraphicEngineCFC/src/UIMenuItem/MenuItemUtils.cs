using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraBars;

namespace Obledex.GraphicEngine.CFC.UIMenuItem
{
    /// <summary>
    /// Ties the editor's bar items to its commands: a bar item shows the command's caption, image,
    /// state and visibility, and follows its change notices.
    /// </summary>
    public class MenuItemUtils
    {
        /// <summary>Makes one bar item per application command; the command is kept in the item's Tag.</summary>
        public IEnumerable<BarItem> CreateMenuItem(BarManager barManager, IEnumerable<IMenuItem> menuItemList)
        {
            var barItems = new List<BarItem>();
            foreach (IMenuItem menuItem in menuItemList)
            {
                var barItem = new BarButtonItem(barManager, menuItem.Caption) { Tag = menuItem };
                if (menuItem is TBarSubItemButton button)
                {
                    BindingBarButtonItem(barItem, button);
                    barItem.ItemClick += (sender, e) => button.PerformClick();
                }
                else
                {
                    barItem.Enabled = menuItem.Enabled;
                    barItem.Visibility = menuItem.Visible ? BarItemVisibility.Always : BarItemVisibility.Never;
                    barItem.ImageOptions.Image = menuItem.Image;
                }

                barItems.Add(barItem);
            }

            return barItems;
        }

        public void BindingBarButtonItem(BarItem barItem, TBarSubItemButton sourceItem)
        {
            if (barItem == null || sourceItem == null)
            {
                return;
            }

            Apply(barItem, sourceItem, null);
            sourceItem.PropertyChanged += (sender, e) => Apply(barItem, sourceItem, e.PropertyName);
        }

        public void BindingCheckBarButtonItem(BarCheckItem checkItem, TBarSubItemCheckButton sourceItem)
        {
            if (checkItem == null || sourceItem == null)
            {
                return;
            }

            BindingBarButtonItem(checkItem, sourceItem);
            checkItem.Checked = sourceItem.Down;
            sourceItem.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(TBarSubItemCheckButton.Down))
                {
                    checkItem.Checked = sourceItem.Down;
                }
            };
        }

        private static void Apply(BarItem barItem, TBarSubItemButton sourceItem, string propertyName)
        {
            if (propertyName == null || propertyName == nameof(IMenuItem.Caption))
            {
                if (!string.IsNullOrEmpty(sourceItem.Caption))
                {
                    barItem.Caption = sourceItem.Caption;
                }
            }

            if (propertyName == null || propertyName == nameof(IMenuItem.Enabled))
            {
                barItem.Enabled = sourceItem.Enabled;
            }

            if (propertyName == null || propertyName == nameof(IMenuItem.Visible))
            {
                barItem.Visibility = sourceItem.Visible ? BarItemVisibility.Always : BarItemVisibility.Never;
            }

            if ((propertyName == null || propertyName == nameof(IMenuItem.Image)) && sourceItem.Image != null)
            {
                barItem.ImageOptions.Image = sourceItem.Image;
            }
        }
    }
}

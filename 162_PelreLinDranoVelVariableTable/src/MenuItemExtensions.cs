using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// Makes checkable menu items of one group behave like radio buttons: checking one item
    /// unchecks the other items of the same group in the same menu.
    /// </summary>
    public static class MenuItemExtensions
    {
        public static readonly DependencyProperty GroupNameProperty =
            DependencyProperty.RegisterAttached("GroupName", typeof(string), typeof(MenuItemExtensions),
                                                new PropertyMetadata(null, OnGroupNameChanged));

        public static void SetGroupName(this MenuItem element, string value)
        {
            element.SetValue(GroupNameProperty, value);
        }

        public static string GetGroupName(MenuItem element)
        {
            return (string)element.GetValue(GroupNameProperty);
        }

        private static void OnGroupNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MenuItem menuItem)
            {
                menuItem.Checked -= MenuItem_Checked;
                if (!string.IsNullOrEmpty(e.NewValue as string))
                {
                    menuItem.Checked += MenuItem_Checked;
                }
            }
        }

        private static void MenuItem_Checked(object sender, RoutedEventArgs e)
        {
            var menuItem = (MenuItem)sender;
            var groupName = GetGroupName(menuItem);
            if (!(ItemsControl.ItemsControlFromItemContainer(menuItem) is ItemsControl parent))
            {
                return;
            }

            foreach (var item in parent.Items)
            {
                if (item is MenuItem other && other != menuItem && other.IsChecked && GetGroupName(other) == groupName)
                {
                    other.IsChecked = false;
                }
            }
        }
    }
}

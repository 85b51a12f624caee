// Stand-in for DevExpress Xpf.Grid: the arguments of a data control's SelectedItemChanged event, and how columns are made from the rows.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        public SelectedItemChangedEventArgs(object oldItem, object newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public object OldItem { get; }
        public object NewItem { get; }
    }

    public enum AutoGenerateColumnsMode
    {
        None,
        AddNew
    }
}

using System;

namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>The item that a view model (the source) has changed to.</summary>
    public class ItemChangedEventArgs : EventArgs
    {
        public ItemChangedEventArgs(object source, object item)
        {
            Source = source;
            Item = item;
        }

        public object Source { get; }

        public object Item { get; }

        /// <summary>The item after the change (the Item).</summary>
        public object NewItem => Item;
    }

    /// <summary>The selected item of a source before and after the change.</summary>
    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object source, object oldItem, object newItem)
        {
            Source = source;
            OldItem = oldItem;
            NewItem = newItem;
        }

        public object Source { get; }

        public object OldItem { get; }

        public object NewItem { get; }
    }

    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);
}

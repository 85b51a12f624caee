using System;
using System.ComponentModel;

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// A BindingList that the tables of the project expose as their rows. The Fire* delegates run
    /// around each insert and remove with the row concerned.
    /// </summary>
    public class BindingListEx<T> : BindingList<T>
    {
        public Action<T> FireBeforeInsert;
        public Action<T> FireAfterInsert;
        public Action<T> FireBeforeRemove;
        public Action<T> FireAfterRemove;

        protected override void InsertItem(int index, T item)
        {
            FireBeforeInsert?.Invoke(item);
            base.InsertItem(index, item);
            FireAfterInsert?.Invoke(item);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            FireBeforeRemove?.Invoke(item);
            base.RemoveItem(index);
            FireAfterRemove?.Invoke(item);
        }
    }
}

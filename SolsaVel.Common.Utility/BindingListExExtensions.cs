namespace SolsaVel.Common.Utility
{
    public static class BindingListExExtensions
    {
        /// <summary>
        /// Puts the item in place of the one at the index: the old one is removed and the new one
        /// inserted there, so both the remove and the insert are notified (the EtherCAT tree, 032).
        /// </summary>
        public static void ReplaceIntoBindingListEx<T>(this BindingListEx<T> list, int index, T item)
        {
            list.RemoveAt(index);
            list.Insert(index, item);
        }
    }
}

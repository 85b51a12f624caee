namespace PelreLin.DranoVel.Programming.Utility.EventArg
{
    using System;

    /// <summary>
    /// The event arg for NameChanged
    /// </summary>
    public class NameChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Both names are fixed at construction and are exposed read-only.
        /// </summary>
        private string oldItem;
        private string newItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="NameChangedEventArgs"/> class.
        /// </summary>
        /// <param name="oldItem">The old item name.</param>
        /// <param name="newItem">The new item name</param>
        public NameChangedEventArgs(string oldItem, string newItem)
        {
            this.oldItem = oldItem;
            this.newItem = newItem;
        }

        /// <summary>
        /// Gets the old item name.
        /// </summary>
        public string OldItem
        {
            get
            {
                return this.oldItem;
            }
        }

        /// <summary>
        /// Gets the new item name.
        /// </summary>
        public string NewItem
        {
            get
            {
                return this.newItem;
            }
        }
    }
}

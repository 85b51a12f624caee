namespace PelreLin.DranoVel.Programming.Utility.EventArg
{
    using System;

    /// <summary>
    /// Check item name duplicated event arg.
    /// </summary>
    public class CheckNameDuplicatedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the item name to be checked.
        /// </summary>
        public string NameToBeChecked { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the item name is duplicated.
        /// </summary>
        public bool IsDuplicated { get; set; }

        /// <summary>
        /// Gets or sets reason string.
        /// </summary>
        public string Reason { get; set; } = string.Empty;
    }
}

/*
 * Message payload handed to IBasicUIProvider.ShowGeneralMessage, pairing an item type with its
 * description text.
 */
namespace PelreLin.DranoVel.CommonComponentAdapter
{
    public class ShowGeneralMessageArgs
    {
        public ShowGeneralMessageArgs(ComponentErrorListItemType itemType, string description)
        {
            this.ItemType = itemType;
            this.Description = description;
        }
        /// <summary>
        /// The internal setters mean only code in this assembly can change the values after the
        /// constructor sets them.
        /// </summary>
        public ComponentErrorListItemType ItemType { get; internal set; }
        public string Description { get; internal set; }
    }

    
}

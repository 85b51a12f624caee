/*
 * Event data that wraps the single Item given to the constructor, holds it in a readonly field and
 * exposes it read-only.
 */
using System;

namespace PelreLin.DranoVel.UIFramework.Modules.ComboBox
{
    public class ProductEventArgs : EventArgs
    {
        private readonly Item item;

        public ProductEventArgs(Item prodType)
        {
            this.item = prodType;
        }

        public Item Item
        {
            get
            {
                return this.item;
            }
        }
    }
}

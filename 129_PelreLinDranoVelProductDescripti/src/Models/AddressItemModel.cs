/*
 * Addressed item with a definition text and a list of bit-range entries.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class AddressItemModel : IDataModel
    {
        public AddressItemModel()
        {
            // Created once here; the getter-only property keeps this same list instance.
            RangeBitItems = new List<RangeBitItemModel>();
        }

        public string Definition { get; internal set; }
        public int Address { get; internal set; }
        public List<RangeBitItemModel> RangeBitItems { get; }
    }
}

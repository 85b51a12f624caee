/*
 * Pairs a definition and range text with a list of bit items. The list is created in the
 * constructor and has no setter, so it is never null and is only filled, never replaced.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class RangeBitItemModel : IDataModel
    {
        public RangeBitItemModel()
        {
            BitItems = new List<BitItemModel>();
        }

        public string Definition
        {
            get;
            internal set;
        }

        public string Range
        {
            get;
            internal set;
        }

        public List<BitItemModel> BitItems
        {
            get;
        }
    }
}

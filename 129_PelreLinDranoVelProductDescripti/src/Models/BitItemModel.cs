/*
 * Plain title and value pair used as a data model.
 */
using System;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class BitItemModel : IDataModel
    {
        public BitItemModel() { }

        public string Title { get; internal set; }
        public string Value { get; internal set; }
    }
}

/*
 * Description entry with a name and content name, each also stored in CHS and CHT variants.
 */
using System;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class DDFDescrItemModel : Models.IDataModel
    {
        public DDFDescrItemModel()
        {

        }

        public string Name { get; internal set; }
        public string ContentName { get; internal set; }

        public string Name_CHS { get; internal set; }
        public string ContentName_CHS { get; internal set; }

        public string Name_CHT { get; internal set; }
        public string ContentName_CHT { get; internal set; }
    }
}

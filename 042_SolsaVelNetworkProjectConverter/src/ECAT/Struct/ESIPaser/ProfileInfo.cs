/*
 * Holds a profile's dictionary and diag file strings, plus data type and object lists; these lists
 * are public fields that the constructor starts empty.
 */
using System.Collections.Generic;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public class ProfileInfo
    {
        public ProfileInfo()
        {
            DataTypes = new List<DicDataTypeInfo>();
            Objects = new List<DicObjectInfo>();
        }
        public string DictionaryFile { get; set; }
        public string DiagFile { get; set; }
        public List<DicDataTypeInfo> DataTypes;
        public List<DicObjectInfo> Objects;
    }
}

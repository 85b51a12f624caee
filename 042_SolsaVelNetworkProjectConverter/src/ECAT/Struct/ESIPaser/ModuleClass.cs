/*
 * Holds a module class string, an optional vendor id and an image string; the constructor creates
 * an empty NameList so callers can add names directly.
 */
using System.Collections.Generic;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public class ModuleClass
    {
        public ModuleClass()
        {
            NameList = new List<NameTypeInfo>();
        }

        public string Class { get; set; }
        public uint? VendorId { get; set; }
        public List<NameTypeInfo> NameList { get; set; }
        public string ImageData16x14 { get; set; }
    }
}

/*
 * Holds one group's type string, localized name and comment lists, and three image strings; there
 * is no constructor, so both lists start null.
 */
using System.Collections.Generic;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public class GroupInfo
    {
        public string Type { get; set; }
        public List<NameTypeInfo> NameList { get; set; }
        public List<NameTypeInfo> CommentList { get; set; }
        public string Image16x14 { get; set; }
        public string ImageFile16x14 { get; set; }
        public string ImageData16x14 { get; set; }
    }
}

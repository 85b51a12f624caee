using System.Collections.Generic;

namespace SolsaVel.Network.EtherCAT
{
    /// <summary>
    ///     模块类
    /// </summary>
    public class ModuleClass
    {
        /// <summary>
        /// NameList starts empty rather than null, so entries can be added without a null check.
        /// </summary>
        public ModuleClass()
        {
            NameList = new List<NameTypeInfo>();
        }

        /// <summary>
        ///     Class
        /// </summary>
        public string Class { get; set; }

        /// <summary>
        ///     VendorId
        /// </summary>
        public uint? VendorId { get; set; }

        /// <summary>
        ///     多语言资讯 NameList
        /// </summary>
        public List<NameTypeInfo> NameList { get; set; }

        /// <summary>
        ///     图片数据
        /// </summary>
        public string ImageData16x14 { get; set; }
    }
}

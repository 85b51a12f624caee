using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    /// <summary>
    /// 储存在线变更电文信息的结构类
    /// </summary>
    public class OnlineCodeChangeInfo
    {
        /// <summary>
        /// 变更程序的开始位置，在目标机上的实际地址
        /// </summary>
        public int StartLocation { get; set; }

        /// <summary>
        /// 即将要插入【目标机】的代码大小
        /// </summary>
        public int InsertSize { get; set; }

        /// <summary>
        /// 即将要删除【目标机】的代码大小
        /// </summary>
        public int DeleteSize { get; set; }

        /// <summary>
        /// 即将要插入【目标机】的二进制码,初始化为空数组
        /// </summary>
        public byte[] InsertCode { get; set; } = new byte[0];

        /// <summary>
        /// Carries the in-place change applied to the running controller: DeleteSize bytes are
        /// removed at StartLocation and InsertCode is written there.
        /// </summary>
        public List<List<string>> ActionGroups { get; set; }

        /// <summary>
        /// 是否使用新的代码变更方法
        /// </summary>
        public bool UseNewMethodToDownload { get; set; }
    }
}

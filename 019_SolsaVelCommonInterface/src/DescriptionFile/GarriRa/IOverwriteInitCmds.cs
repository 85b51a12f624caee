using System;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// 裝置初始化指令覆寫資訊
    /// </summary>
    public interface IOverwriteInitCmds : ICloneable, IEsiDeviceOverwritable
    {
        /// <summary>
        /// 是否為唯讀的 InitCmd
        /// </summary>
        bool IsReadonly { get; }


        /// <summary>
        /// 初始化指令集
        /// </summary>
        IEnumerable<IDeviceOverwriteInitCmdInfo> InitCmds { get; }
    }
}

using System;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// 裝置 OpModes 覆寫資訊
    /// </summary>
    public interface IOverwriteOpModes : ICloneable, IEsiDeviceOverwritable
    {
        /// <summary>
        /// OpMode 名稱集合
        /// </summary>
        IEnumerable<string> OpModes { get; }


        /// <summary>
        /// 預設 OpMode
        /// </summary>
        string DefaultOpMode { get; }
    }
}

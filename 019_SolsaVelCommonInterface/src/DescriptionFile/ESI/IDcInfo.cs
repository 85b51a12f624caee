/*
 * Exposes a device's selectable operation modes as a read-only list.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IDcInfo
    {
        /// <summary>
        /// 可設定的運作模式
        /// </summary>
        IReadOnlyList<IOpModeInfo> OpModeList { get; }
    }
}

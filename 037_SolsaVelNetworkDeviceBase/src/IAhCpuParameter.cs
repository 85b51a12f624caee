using SolsaVel.Common.Communication.Protocol.AH;
using System.Collections.Generic;
using AsParameterInfo = SolsaVel.Common.Communication.Protocol.AS.ParameterInfo;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 定義介面功能，讓 IDevice 介面可以在 FormDisplayPlcParam 設定 CPU 參數功能。
    /// </summary>
    public interface IAhCpuParameter
    {
        /// <summary>
        ///  取得 CPU 參數清單
        /// </summary>
        List<ParameterInfo> GetCpuParameterInfoList();
        /// <summary>
        /// 取得參數完整資訊
        /// </summary>
        ParameterInfo GetCpuParameterInfo(string areaCode);
        /// <summary>
        /// 依據參數編碼，設定參數
        /// </summary>
        bool SetCpuParameterByAreaCode(string areaCode, string data);

        /// <summary>
        /// Gets the cpu parameter info list of CPU.
        /// </summary>
        /// <returns>The list of CPU parameter info.</returns>
        List<AsParameterInfo> GetAsCpuParameterInfoList();
    }
}

using SolsaVel.Common.Interface.DeviceBase;
using System;
using System.Collections.Generic;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 定義介面功能，讓 IDevice 介面可以在 FormDisplayPlcParam 設定 CPU 參數功能。
    /// </summary>
    public interface IAsCpuParameter
    {
        /// <summary>
        /// Returns the CPU parameters whose addresses SetCpuParameterByAddress accepts.
        /// </summary>
        List<Common.Communication.Protocol.AS.ParameterInfo> GetCpuParameterInfoList();
        /// <summary>
        /// 透過參數的位址 (結合多字的參數資訊應為起始索引，如 0, 4, 8 ... 等等)，來設定該參數內容。
        /// </summary>
        /// <param name="address">參數索引</param>
        /// <param name="data">設定的長度，會依據參數長度改變。(若為文字類型，內容是字串 hex，非字串。)</param>
        /// <param name="confirmLoadParam">若此參數在閘道下次開機時會載入，則會呼叫此方法，詢問使用者是否要更改。</param>
        bool SetCpuParameterByAddress(string address, string data, Func<IDdfParameterValue, bool> confirmLoadParam);
    }
}

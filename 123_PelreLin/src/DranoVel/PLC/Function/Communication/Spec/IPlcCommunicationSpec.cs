using System.Collections.Generic;
using PelreLin.DranoVel.Communication.Setup;

namespace PelreLin.DranoVel.Plc.Function.Communication.Spec
{
    /// <summary>
    /// PLC 通訊規格介面
    /// </summary>
    public interface IPlcCommunicationSpec : IDeviceCommunicationSpec
    {
        /// <summary>
        /// 取得乙太網路埠的識別碼
        /// </summary>
        List<byte> EthernetPortIds { get; }
    }
}

using SolsaVel.Common.Communication;
using SolsaVel.Common.Interface;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 介面提供通訊功能
    /// </summary>
    public interface ICommunication
    {
        /// <summary>
        /// Gets a value indicating whether support upload.
        /// </summary>
        bool SupportUpload { get; }
        /// <summary>
        /// Capability flags the UI can check before it offers each operation.
        /// </summary>
        bool SupportDownload { get; }
        bool SupportScan { get; }
        bool SupportOnline { get; }
        bool SupportForceCoil { get; }
    }
}

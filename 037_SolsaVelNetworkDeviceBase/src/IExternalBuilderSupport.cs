/*
 * Reports the external builders a device supports, and separately the ones it currently supports.
 */
using SolsaVel.Common.Utility;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 支援外部建置工具的設備
    /// </summary>
    public interface IExternalBuilderSupport
    {
        Builder[] SupportBuilder { get; }
        Builder[] CurrentSupportBuilder { get; }
    }
}

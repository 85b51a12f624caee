/*
 * Names third-generation DVP device types by fixed short codes.
 */
namespace Communication
{
    /// <summary>
    /// DVP第三代設備類型定義
    /// </summary>
    public enum DVPDeviceType_G3 : short
    {
        PLC67_DVP_SV3 = 34,
        PLC67_DVP_SX3 = 35,
        /// <summary>
        /// This code is explicit and does not follow on from 35.
        /// </summary>
        PLC67_DVP_SV3_SX3_SIM = 86
    }
}

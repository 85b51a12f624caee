using PelreLin.DranoVel.Solradex.Communication.Protocol;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Modbus;

namespace PelreLin.DranoVel.Solradex.Function.Communication.Spec
{
    /// <summary>
    /// solradex 通訊設定規格
    /// </summary>
    public interface ISolradexCommunicationSpec : IDeviceCommunicationSpec
    {
        #region 標準規格
        /// <summary>
        /// 取得 Modbus 標準規格
        /// </summary>
        IModbusSerialPortSpec StandardSpec
        {
            get;
        }
        #endregion

        #region 自訂規格
        /// <summary>
        /// 取得 Modbus 自定義規格
        /// </summary>
        IModbusSerialPortSpec CustomProtocolSpec
        {
            get;
        }

        /// <summary>
        /// 自定義規格之通訊協定
        /// </summary>
        SolradexProtocolType CustomProtoclType
        {
            get;
        }
        #endregion

    }
}

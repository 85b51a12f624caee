using PelreLin.DranoVel.Solradex.Communication.Protocol;
using PelreLin.DranoVel.Solradex.Function.Communication.Spec;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Solradex.Function.Communication
{
    /// <summary>
    /// Modbus-level communication with one drive. Each raw read and write reports success as its
    /// return value and a drive-side cause through SolradexCommunicationExceptionType; check both.
    /// </summary>
    public interface ISolradexCommunication : IDeviceCommunication
    {
        /// <summary>
        /// 設備型號(SOLRADEX-A2等)
        /// </summary>
        SolradexDeviceTypeCode DeviceTypeCode
        {
            get;
        }

        /// <summary>
        /// 設備規格結構
        /// </summary>
        ISolradexCommunicationSpec Spec
        {
            get;
        }

        #region ISSUE : 8843(CommunicationInterface,ProtocolType新機制)
        /// <summary>
        /// 取得或設定連接器類型
        /// </summary>
        CnConnectorName ConnectorName
        {
            get; set;
        }

        /// <summary>
        /// 取得或設定通訊協定
        /// </summary>
        SolradexProtocolType Protocol
        {
            get; set;
        }

        /// <summary>
        /// 是否支援scope/T掃頻功能
        /// </summary>
        /// <remarks>
        /// 只有有使用A2-CX220或正遞錄協定的才支援掃頻功能
        /// 此屬性用於掃頻功能之前及重置設備通訊的方法重置通訊連接
        /// </remarks>
        bool IsSupportedOscilloscpe
        {
            get;
        }
        #endregion

        #region 參數的長度
        /// <summary>
        /// 取得各區段可用的參數長度總合(以word為單位)
        /// </summary>
        /// <param name="visableLength">可見參數的總長度</param>
        /// <param name="hiddenLength">隱藏參數的總長度</param>
        /// <param name="semiHiddenLength">半隱藏參數的總長度</param>
        /// <returns>是否成功取得</returns>
        bool GetGroupLength(out int visableLength, out int hiddenLength, out int semiHiddenLength);

        /// <summary>
        /// 取得可見參數群組的參數長度
        /// </summary>
        /// <param name="groupIndex">設定要取得的群組索引值</param>
        /// <param name="parameterLength">傳出參數的長度</param>
        /// <returns>是否成功取得</returns>
        bool GetVisableParameterLengthByGroup(short groupIndex, out short parameterLength);
      
        /// <summary>
        /// 取得隱藏參數群組的參數長度
        /// </summary>
        /// <param name="groupIndex">設定要取得的群組索引值</param>
        /// <param name="parameterLength">傳出參數的長度</param>
        /// <returns>是否成功取得</returns>
        bool GetHiddenParameterLengthByGroup(short groupIndex, out short parameterLength);

        /// <summary>
        /// 取得半隱藏參數群組的參數長度
        /// </summary>
        /// <param name="hiddenLength">隱藏參數的長度</param>
        /// <param name="groupIndex">設定要取得的群組索引值</param>
        /// <param name="parameterLength">傳出參數的長度</param>
        /// <returns>是否成功取得</returns>
        bool GetSemiHiddenParameterLengthByGroup(int hiddenLength, short groupIndex, out short parameterLength);
        #endregion

        #region 參數組織
        /// <summary>
        /// 取得可見參數的組織與設定區段
        /// </summary>
        /// <param name="section">Secition代號</param>
        /// <param name="number">參數編號</param>
        /// <param name="configuration">參數組織與設定值，若此xml資料是神明則代表沒有此參數</param>
        /// <returns>是否成功</returns>
        bool GetVisableConfiguration(byte section, byte number, out XElement configuration);

        /// <summary>
        /// 取得隱藏參數的組織與設定區段
        /// </summary>
        /// <param name="section">Secition代號</param>
        /// <param name="number">參數編號</param>
        /// <param name="configuration">參數組織與設定值，若此xml資料是神明則代表沒有此參數</param>
        /// <returns>是否成功</returns>
        bool GetHiddenConfiguration(byte section, byte number, out XElement configuration);

        /// <summary>
        /// 取得半隱藏參數的組織與設定區段
        /// </summary>
        /// <param name="hiddenLength">隱藏參數的長度</param>
        /// <param name="section">Secition代號</param>
        /// <param name="number">參數編號</param>
        /// <param name="configuration">參數組織與設定值，若此xml資料是神明則代表沒有此參數</param>
        /// <returns>是否成功</returns>
        bool GetSemiHiddenConfiguration(int hiddenLength, byte section, byte number, out XElement configuration);
        #endregion

        #region 波形示波器
        /// <summary>
        /// 開始波形示波器
        /// </summary>
        void StartOscilloscope(IOscilloscope scope);

        /// <summary>
        /// 停止波形示波器
        /// </summary>
        void StopOscilloscope();

        /// <summary>
        /// 輸出示波器錯誤記錄 
        /// </summary>
        void DumpOscilloscopeErrorLog();
        #endregion

        #region 原生通訊指令

        #region 直接以位址取得/設定參數
        /// <summary>
        /// 以embu方式取得設備ID與設備型號
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="deviceType"></param>
        bool EmbuGetDeviceId(out SolradexInternalDeviceIdCode deviceId, out  SolradexInternalDeviceTypeCode deviceType);

        /// <summary>
        /// to write a single register
        /// if value instance of int, write 32 bit data
        /// if value instance of short, write 16 bit data
        /// !!!!!NOTE:16 bit is used to write some old model, like SOLRADEX-B
        /// </summary>
        /// <param name="address">0x00- 0xFFFE</param>
        /// <param name="value">0- 0xFFFFFFFF/0- 0xFFFF</param>
        /// <returns></returns>
        bool SetValue(int address, int value, out SolradexCommunicationExceptionType exceptionType);

        /// <summary>
        /// to write a 32 bit data
        /// </summary>
        /// <param name="address"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool SetValue(int address, int[] value, out SolradexCommunicationExceptionType exceptionType);

        /// <summary>
        /// to write a 16 bit data 
        /// </summary>
        /// <param name="address"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool SetValue(int address, short[] value, out SolradexCommunicationExceptionType exceptionType);

        /// <summary>
        /// Reads one register at address. On failure exceptionType holds the cause reported by the
        /// drive.
        /// </summary>
        bool GetValue(int address, out int value, out SolradexCommunicationExceptionType exceptionType);
        #endregion
        #endregion

        #region Reconnect
        /// <summary>
        /// 透過新的通訊設定驗證與這部設備的即時資料傳輸
        /// </summary>
        /// <returns>成功與否</returns>
        bool ReconnectWithNewConfiguration(IModbusSerialPortSetupData newSetupData, out VerifyDeviceResultType result);
        #endregion
    }
}

using SolsaVel.Define.Project;

namespace SolsaVel.Network.DeviceBase
{

    /// <summary>
    /// 只能在設備功能(serial)連入 port 時才能取得。
    /// </summary>
    public interface IIOLinkDeviceProcessData : ITagBehavior
    {
        /// <summary>
        /// 輸入的 data，bit 型態，在 UI 綁定 meta data 上。
        /// </summary>
        ProcessData Input { get; }

        /// <summary>
        /// 輸出的 data，bit 型態，在 UI 綁定 meta data 上。
        /// </summary>
        ProcessData Output { get; }

        /// <summary>  Occurs when the IO-Link master got data from IO-Link slave. .</summary>
        System.Action ProcessDataChangedNotified { get; set; }

        /// <summary>
        /// Store raw process data bytes received for input and output.
        /// </summary>
        void SetProcessDataInData(byte[] data);
        void SetProcessDataOutData (byte[] data);
    }
}

using SolsaVel.Define.Enum;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 提供離線監測資訊，讓 UI 層有相關資料。.
    /// </summary>
    public interface IOnlineInfo
    {
        /// <summary>
        /// 判斷是哪一組在跑物件。
        /// </summary>
        string Mode { get; }

        /// <summary>
        /// CPU type. 判斷使用的 CPU 類型，avager 需要不同 type 判斷內容。
        /// </summary>
        string Type { get; }

        /// <summary>
        /// IP Address or COM port.
        /// </summary>
        string Source { get; }

        /// <summary>
        /// Dic key. 若有唯一 key 值，string 或 int 都可以。
        /// </summary>
        string Instance { get; }

        /// <summary>
        /// IOLink 離線監測狀態。
        /// </summary>
        IOLinkPortOnlineStatus DeviceStatus { get; set; }

        /// <summary>
        /// IOLink 離線監測時其他回傳資訊。
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// IOLink 離線監測時 PDInput 值。
        /// </summary>
        byte[] PdInputArray { get; }

        /// <summary>
        /// IOLink 離線監測時 PDOntput值。
        /// </summary>
        byte[] PdOutputArray { get; }
    }
}

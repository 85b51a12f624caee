using System.Drawing;

namespace SolsaVel.Network.DeviceBase
{

    /// <summary>
    /// 只能在設備加入工程時使用，data 只有 iodd 內容，不包括設定。
    /// </summary>
    public interface IIOLinkDeviceInformation
    {
        /// <summary>
        /// 廠商的設備名稱。
        /// 可以在 UI 顯示該 Node 的 Name。
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Vendor name taken from the IODD.
        /// </summary>
        string VendorName { get; }

        /// <summary>
        /// 廠商連結，網址。
        /// 可以在 UI 顯示資訊。
        /// </summary>
        string VendorURL { get; }

        /// <summary>
        /// Text value taken from the IODD; its meaning is not defined here.
        /// </summary>
        string SioIsduDs { get; }

        /// <summary>
        /// 廠商描述。
        /// 可以在 UI 顯示資訊。
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 對应合法供應商標誌（公司 Log）的圖形對象
        /// 可以在 UI 顯示資訊。
        /// </summary>
        Image VendorLogo { get; }

        /// <summary>
        /// Device icon taken from the IODD, for display in the UI.
        /// </summary>
        Image DeviceIcon { get; }
    }
}

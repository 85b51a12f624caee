using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Product.DDF;
using System;

namespace PelreLin.DranoVel.Solradex
{
    /// <summary>
    /// Identity of a connected drive as read back from it. MainVersion and SubVersion are the two
    /// parts of FirmwareVersion, so "2.18" gives 2 and 18; keep them consistent with each other.
    /// </summary>
    public interface ISolradexDeviceInfo
    {
        /// <summary>
        /// 設備名稱(或是適用機種)
        /// </summary>
        /// <remarks>
        /// ASDA  / ASDB  / ASDB3E 等
        /// </remarks>
        string DeviceName { get; }

        /// <summary>
        /// Series code of the drive; Null (-1) marks a series that is not known.
        /// </summary>
        SolradexDeviceTypeCode DeviceTypeCode { get; }

        /// <summary>
        /// SOLRADEX8911 的ID值
        /// </summary>
        SolradexDeviceIdCode DeviceIdCode { get; }

        /// <summary>
        /// 韌體版本
        /// </summary>
        /// <remarks>
        /// SOLRADEX8901
        /// </remarks>
        string FirmwareVersion { get; }

        /// <summary>
        /// 韌體主版本
        /// ex:2.18 MainVersion => 2
        /// </summary>
        long MainVersion { get; }

        /// <summary>
        /// 韌體子版本
        /// ex:2.18 SubVersion = 18
        /// </summary>
        long SubVersion { get; }

        /// <summary>
        /// Device description matching this drive.
        /// </summary>
        IDeviceDescription DeviceDescription { get; }

        /// <summary>
        /// Raised when DeviceName changes, so views showing the name can refresh.
        /// </summary>
        event EventHandler DeviceNameChanged;
    }
}

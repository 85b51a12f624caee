using SolsaVel.Common.Utility;
using System;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 定義工業互聯網功能。
    /// </summary>
    public interface IIndustrialInternetOfThings
    {
        /// <summary>
        /// ftp 密碼
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Names of the nodes used for FTP, OPC UA and log settings.
        /// </summary>
        string FTP_NODE { get; }

        string OPCUA_NODE { get; }

        /// <summary>
        /// 只能透過此部份來調整 opcua 啟用管理
        /// </summary>
        string OPCUA_MANAGEMENT_NODE { get; }

        string LOG_NODE { get; }

        /// <summary>
        /// Gets or sets whether opcua allow anonymous.
        /// </summary>
        bool IsOpcuaAllowAnonymous { get; set; }

        /// <summary>
        /// Gets the certification information.
        /// </summary>
        /// <value>The certification information.</value>
        CertificationInformation CertificationInformation { get; }

        /// <summary>
        /// Gets the log setting information.
        /// </summary>
        /// <value>The log setting information.</value>
        LogSettingInformation LogSettingInformation { get; }

        /// <summary>Calculates the checksum.</summary>
        /// <exception cref="InvalidOperationException">Incomplete imformation.</exception>
        uint CalculateChecksum();
        /// <summary>Whether it is a parameter file name.</summary>
        /// <param name="paramN">The parameter n.</param>
        /// <param name="allowEmptyInput">Is it allowed to enter an empty string?.</param>
        /// <returns>It is a parameter file name.</returns>
        bool IsParameterFilename(uint paramN, out bool allowEmptyInput);

        /// <summary>Determines whether [is ftp server setting valid].</summary>
        /// <returns>the result of valid.</returns>
        MyResult IsFtpServerSettingValid();

        /// <summary>Determines whether [is opcua server setting valid]</summary>
        /// <returns>the result of valid.</returns>
        MyResult IsOpcuaServerSettingValid();
    }
}

/*
 * Gathers IIoT settings behind one contract that also inherits the credential secret and its
 * reset: log and certificate objects, node-name strings, an anonymous-access flag for OPC UA,
 * read-only port and log-filename lookups, and CSV file info.
 */
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.Certification;
using System.Collections.Generic;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings
{
    public interface IIndustrialInternetOfThings : ICredential
    {
        LogSettingInformation LogSettingInformation { get; }

        CertificationManagement CertificationManagement { get; }

        string FTP_NODE { get; }

        string OPCUA_NODE { get; }

        string OPCUA_USER_NODE { get; }

        string OPCUA_CERTIFICATE_NODE { get; }

        string LOG_TABLE_NODE { get; }

        bool IsOpcuaAllowAnonymous { get; set; }

        IReadOnlyList<uint> ParamListenPortList { get; }

        IReadOnlyDictionary<uint, bool> ParamLogFilenameAllowEmptyInputDict { get; }

        /// <summary>
        /// Each check returns false on failure and passes its text back through the out argument;
        /// the certificate check calls that text a warning.
        /// </summary>
        bool IsFtpServerSettingValid(out string errorMessage);

        bool IsOpcuaServerSettingValid(out string errorMessage);

        bool IsOpcuaServerCertificationValid(out string warningMessage);

        ICsvInfo CSV { get; }
    }
}

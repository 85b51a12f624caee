using System;

namespace SolsaVel.Define.Enum
{
    public enum CommunicationAction
    {
        /// <summary>
        /// Download and Scan take 1 and 2 by position after Upload.
        /// </summary>
        Upload = 0,
        Download,
        Scan,
        // Module parameters taken from a module's uploaded configuration data.
        UploadFromModuleBase,
        // Members that the AS device view (006) names.
        AnyWay,
        // Members that the EtherNet/IP network view (011) names.
        UploadFromPlc,
        RestoreToPlc,
        AdapterScan,
        // Actions that the AH device view raises under one name and its action dialog's tab factory takes under another:
        // the scan (raised as Scan) and the upload (raised as ExecuteUploadDdf).
        DevScan = Scan,
        ExecuteUploadDdf = Upload,
    }
}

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
        // Actions that a view raises under one name and its action dialog's tab factory takes under another: the
        // EtherNet/IP network view's (011) upload, download and scan, and the AH device view's scan and upload.
        UploadFromPlc = Upload,
        RestoreToPlc = Download,
        AdapterScan = Scan,
        DevScan = Scan,
        ExecuteUploadDdf = Upload,
    }
}

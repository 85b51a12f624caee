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
        // Members that the AH device view (005) names.
        DevScan,
        ExecuteUploadDdf,
        UploadFromPlc,
        RestoreToPlc,
        AdapterScan,
    }
}

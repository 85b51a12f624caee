/*
 * Read-only view of one cam record: every scalar setting is a string, the transfer info is string
 * arrays, and the control-point and tappet-point rows come as sequences.
 */
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model
{
    public interface IECamNode
    {
        string FileVer { get; }
        string CamName { get; }
        string CamID { get; }
        string Password { get; }
        string CamMode { get; }
        string Periodic { get; }
        string MasterMin { get; }
        string MasterMax { get; }
        string SlaveMin { get; }
        string SlaveMax { get; }
        string TotalResolution { get; }
        string FR_CheckFlag { get; }
        string[] FR_TransInfo { get; }
        string[] Servo_TransInfo { get; }
        string Trans_SecNum { get; }

        /// <summary>
        /// Both tables are returned as IEnumerable, so callers get no indexer or count without
        /// enumerating them.
        /// </summary>
        IEnumerable<ControlPointNode> GetControlPointTable();
        IEnumerable<TappetPointNode> GetTappetPointTable();

    }
}

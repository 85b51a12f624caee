/*
 * Plain holders for one cam's settings and its control and tappet points, with every value kept as
 * text and parsed later, for instance by FileReader.RestoreBasicSettingProperties_ISP through
 * IECamNode. ECamNode's getters return its two lists themselves, so points added to ControlPoints
 * or TappetPoints also show up when an enumeration obtained earlier is walked again.
 */
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model
{
    public class ControlPointNode
    {
        /// <summary>
        /// Empty-string defaults mean a value that was never set reaches the parsers as empty text
        /// rather than null.
        /// </summary>
        public string MasterPosition { get; set; } = string.Empty;
        public string SlavePosition { get; set; } = string.Empty;
        public string SlaveVelocity { get; set; } = string.Empty;
        public string SlaveAcceleration { get; set; } = string.Empty;
        public string CamCurveId { get; set; } = string.Empty;
        public string Resolution { get; set; } = string.Empty;
        public string Tag { get; set; } = string.Empty;
    }

    class ECamNode: IECamNode
    {
        internal List<ControlPointNode> ControlPoints = new List<ControlPointNode>();
        internal List<TappetPointNode> TappetPoints = new List<TappetPointNode>();
        public string FileVer { get; set; } = string.Empty;
        public string CamName { get; set; } = string.Empty;
        public string CamID { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string CamMode { get; set; } = string.Empty;
        public string Periodic { get; set; } = string.Empty;
        public string MasterMin { get; set; } = string.Empty;
        public string MasterMax { get; set; } = string.Empty;
        public string SlaveMin { get; set; } = string.Empty;
        public string SlaveMax { get; set; } = string.Empty;
        public string TotalResolution { get; set; } = string.Empty;
        public string Folder_DisChart { get; set; } = string.Empty;
        public string Folder_VelChart { get; set; } = string.Empty;
        public string Folder_AccChart { get; set; } = string.Empty;
        /// <summary>
        /// Unlike the string properties, these two arrays have no default and stay null until set.
        /// </summary>
        public string[] FR_TransInfo { get; set; }
        public string[] Servo_TransInfo { get; set; }
        public string FR_CheckFlag { get; set; } = string.Empty;
        public string Trans_SecNum { get; set; } = string.Empty;

        public IEnumerable<ControlPointNode> GetControlPointTable()
        {
            return ControlPoints;
        }

        public IEnumerable<TappetPointNode> GetTappetPointTable()
        {
            return TappetPoints;
        }
    }
}

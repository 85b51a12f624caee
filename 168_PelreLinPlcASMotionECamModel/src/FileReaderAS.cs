/*
 * Loads AS cams either from a parsed project tree or from a communication buffer. For the tree,
 * each cam node gets a new cam registered with the manager, which is then filled with its transfer
 * settings, basic properties and control points. A setting check limits what counts as a valid AS
 * cam. Buffer data is handed to the cam's own restore method.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using PelreLin.Component.Motion.ECam.Model.FileManager;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    /// <summary>
    /// FileReader.
    /// </summary>
    internal class FileReaderAS : FileReader
    {
        #region Constructors

        public FileReaderAS(ECamManagerAS manager) : base(manager)
        {
        }

        #endregion

        #region Overridden protected virtual method

        protected override void RestoreDataFromIspParser(IRootFileNode root)
        {
            var manager = _Manager;
            foreach (var node in root.GetECamNodes())
            {
                // The cam is added to the manager before its data is restored, so if restoring
                // throws, the cam stays registered without its control points.
                var ecamData = manager.CreateECamData() as ECamData;
                manager.AddECam(ecamData);
                ResotreECamData(ecamData, node);
            }

        }

        protected override void RestoreECamDataFromBuffer(IECamData camData, byte[] camBuffer)
        {
            // Only ECamDataAS cams are restored; any other cam type is left unchanged without
            // error.
            if (camData is ECamDataAS eCamData)
            {
                eCamData.RestoreCommunicationDataToObject(camBuffer);
            }
        }

        /// <summary>
        /// Accepts only fixed pattern mode with no periodic or password setting, a master range of
        /// exactly 0 to 360, a slave range inside int, and a slave maximum above the master
        /// minimum. The ref mode becomes ASDAFileMode as soon as the first check passes, even if a
        /// later check fails.
        /// </summary>
        protected override bool IsSettingPropertyValid_ISP(IECamNode node, ref int ecamMode,
            double masterMin, double masterMax, double slaveMin, double slaveMax)
        {
            double dMinValue = Convert.ToDouble(int.MinValue);
            double dMaxValue = Convert.ToDouble(int.MaxValue);

            if (ecamMode != (int)ECamPropertiesAS.ECamModeAS.FixedPatternMode ||
                node.Periodic != string.Empty || node.Password != string.Empty)
            {
                return false;
            }

            ecamMode = (int)ECamPropertiesAS.ECamModeAS.ASDAFileMode;
            if (masterMin != 0 || masterMax != 360)
            {
                return false;
            }

            // The master minimum is 0 by this point, so slaveMax <= masterMin requires a positive
            // slave maximum: 0 fails and 0.5 passes.
            if (slaveMin < dMinValue || slaveMin > dMaxValue || slaveMax > dMaxValue || slaveMax <= masterMin)
            {
                return false;
            }

            return true;

        }
        #endregion

        #region private Methods
        private void ResotreECamData(ECamData ecamData, IECamNode node)
        {
            var properties = _Manager.Properties as ECamProperties;

            // Transfer settings are read only when the check flag text is present. In that case
            // FR_TransInfo must hold two entries and Servo_TransInfo four, and Parse throws on
            // text that is not a number, unlike the TryParse calls further down.
            if (node.FR_CheckFlag != string.Empty)
            {
                (ecamData as ECamDataAS).TransferConfig.FRChecked = BoolParseHelper.Parse(node.FR_CheckFlag);
                (ecamData as ECamDataAS).TransferConfig.FRStartPos = uint.Parse(node.FR_TransInfo[0]);
                (ecamData as ECamDataAS).TransferConfig.FREndPos = uint.Parse(node.FR_TransInfo[1]);

                (ecamData as ECamDataAS).TransferConfig.ServoNum = ushort.Parse(node.Servo_TransInfo[0]);
                (ecamData as ECamDataAS).TransferConfig.ServoStartPos = uint.Parse(node.Servo_TransInfo[1]);
                (ecamData as ECamDataAS).TransferConfig.ServoEndPos = uint.Parse(node.Servo_TransInfo[2]);

                (ecamData as ECamDataAS).TransferConfig.IsSyncToPLC = BoolParseHelper.Parse(node.Servo_TransInfo[3]);
            }

            RestoreBasicSettingProperties_ISP(ecamData, node, false, false);

            var controlpointTable = node.GetControlPointTable();
            var controlPointNodeList = new List<ControlPoint>();

            foreach (var item in controlpointTable)
            {
                // Unparsable master, slave, velocity or acceleration text leaves that value at 0.
                ControlPoint ctrlPoint = new ControlPoint(0, 0);

                double.TryParse(item.MasterPosition, out double masterPos);
                ctrlPoint.MasterPosition = masterPos;

                double.TryParse(item.SlavePosition, out double slavePos);
                ctrlPoint.SlavePosition = slavePos;

                double.TryParse(item.SlaveVelocity, out double velocity);
                ctrlPoint.SlaveVelocity = velocity;

                double.TryParse(item.SlaveAcceleration, out double acceleration);
                ctrlPoint.SlaveAcceleration = acceleration;

                // The curve id of the first point is ignored; every later point must carry
                // PlcCurve, and a mismatch aborts the whole node with
                // PLCTypeNotConsistentException.
                if (item != controlpointTable.First())
                {
                    int.TryParse(item.CamCurveId, out int nCurveId);
                    if (nCurveId != (int)ECamPropertiesAS.ECamCurveAS.PlcCurve)
                    {
                        throw new PLCTypeNotConsistentException(PelreLin.Component.Common.MultiLangMsg.ResourceGeneral.PLCTypeNotConsistent);
                    }
                }
                // Every point except the last gets the curve at index 0 of the manager's
                // properties; the last point is not assigned one here.
                if (item != controlpointTable.Last())
                {
                    ctrlPoint.CurveInfo = properties.Curves.GetCurveByIndex(0);
                }

                controlPointNodeList.Add(ctrlPoint);
            }

            // Points are added in one call after the loop, so an exception above adds none of this
            // node's points.
            ecamData.ControlPointManager.AddControlPointRange(controlPointNodeList);
        }
        #endregion
    }
      
}

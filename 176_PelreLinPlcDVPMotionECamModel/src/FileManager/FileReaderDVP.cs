/*
 * Rebuilds DVP electronic cam data from a parsed project file tree and writes it back out as byte
 * streams. The reader creates one cam per cam node, registers it with the manager, and then fills
 * it. It rejects a file with PLCTypeNotConsistentException when its flags, curve ids or cam
 * settings do not match what this PLC type supports. The writer encodes every cam and keeps each
 * encoded buffer, so the table data must be built after the cam data in the same write.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Plc.DVP.Motion.ECam.Model.FileManager
{
    class FileReaderDVP : FileReader
    {
        internal FileReaderDVP(ECamManagerDVP manager)
            : base(manager)
        {
        }

        /// <summary>
        /// Fills ecamData from one cam node. Basic settings come first, then the control points.
        /// All points are handed to the control point manager in one batch at the end, so a throw
        /// partway leaves no points added.
        /// </summary>
        public void ResotreECamData(ECamData ecamData, IECamNode node, bool isForceRestore)
        {
            var ecamProperties = _Manager.Properties as ECamProperties;

            // A non-empty check flag means the node came from a different PLC type.
            if (node.FR_CheckFlag != string.Empty)
            {
                throw new PLCTypeNotConsistentException(ResourceGeneral.PLCTypeNotConsistent);
            }

            RestoreBasicSettingProperties_ISP(ecamData, node, isForceRestore, false);

            var controlPointTable = node.GetControlPointTable();
            var controlPointList = new List<ControlPoint>();

            // Each numeric field that fails to parse is stored as 0 rather than rejected.
            foreach (var controlPointNode in controlPointTable)
            {
                var controlPoint = new ControlPoint(0, 0);

                double masterPosition;
                double.TryParse(controlPointNode.MasterPosition, out masterPosition);
                controlPoint.MasterPosition = masterPosition;

                double slavePosition;
                double.TryParse(controlPointNode.SlavePosition, out slavePosition);
                controlPoint.SlavePosition = slavePosition;

                double slaveVelocity;
                double.TryParse(controlPointNode.SlaveVelocity, out slaveVelocity);
                controlPoint.SlaveVelocity = slaveVelocity;

                double slaveAcceleration;
                double.TryParse(controlPointNode.SlaveAcceleration, out slaveAcceleration);
                controlPoint.SlaveAcceleration = slaveAcceleration;

                // Every point after the first must use curve id 4; a missing or unparsable id
                // becomes 0 and is rejected.
                if (controlPointNode != controlPointTable.First())
                {
                    int curveTypeIndex = 0;
                    int.TryParse(controlPointNode.CamCurveId, out curveTypeIndex);
                    if (curveTypeIndex != 4)
                    {
                        throw new PLCTypeNotConsistentException(ResourceGeneral.PLCTypeNotConsistent);
                    }
                }

                // The last point starts no segment, so it keeps no curve; the others get curve 0
                // for tag "3" and curve 1 for any other tag.
                if (controlPointNode != controlPointTable.Last())
                {

                    if (controlPointNode.Tag == "3")
                    {
                        controlPoint.CurveInfo = ecamProperties.Curves.GetCurveByIndex(0);
                    }
                    else
                    {
                        controlPoint.CurveInfo = ecamProperties.Curves.GetCurveByIndex(1);
                    }
                }
                controlPointList.Add(controlPoint);
            }
            ecamData.ControlPointManager.AddControlPointRange(controlPointList);
        }

        protected override void RestoreDataFromIspParser(IRootFileNode root)
        {
            var deltaManager = _Manager;

            // Each cam is added to the manager before it is filled, so a failed restore still
            // leaves that cam registered.
            foreach (var ecamNode in root.GetECamNodes())
            {
                var camData = deltaManager.CreateECamData() as ECamData;
                deltaManager.AddECam(camData);
                ResotreECamData(camData, ecamNode, false);
            }
        }

        protected override void RestoreECamDataFromBuffer(IECamData camData, byte[] camBuffer)
        {
        }

        /// <summary>
        /// Accepts only mode 3 with no periodic flag, a master range of exactly 0 to 360, and a
        /// slave range inside the int range with max above min. For example, 0..360 with slave
        /// -100..100 passes, and 0..180 fails.
        /// </summary>
        protected override bool
            IsSettingPropertyValid_ISP(IECamNode node, ref int ecamMode, double masterMin, double masterMax,
                double slaveMin, double slaveMax)
        {
            double minSlaveAxisPosition = System.Convert.ToDouble(int.MinValue);
            double maxSlaveAxisPosition = System.Convert.ToDouble(int.MaxValue);

            if (ecamMode != 3 || node.Periodic != string.Empty)
            {
                return false;
            }
            // The ref mode is rewritten to 0 as soon as the mode check passes, even if a later
            // range check returns false.
            ecamMode = 0;
            if (masterMin != 0 || masterMax != 360)
            {
                return false;
            }
            // Checking min against the lower bound and requiring max above min also keeps max
            // above int.MinValue.
            if (slaveMin < minSlaveAxisPosition || slaveMin > maxSlaveAxisPosition ||
                slaveMax > maxSlaveAxisPosition || slaveMax <= slaveMin)
            {
                return false;
            }
            return true;
        }
    }
}

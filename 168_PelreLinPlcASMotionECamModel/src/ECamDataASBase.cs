/*
 * Adds the behaviour this device family shares on top of the common cam model. It covers export
 * and import of slave positions as comma-separated text, default control points, and a hook that
 * rebuilds the cam from a device buffer. Import resets the master axis to 0–360, non-periodic, and
 * spaces points evenly on it. Every curve comes from curve index 0 of the manager's
 * ECamProperties.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.ECam.Model;
using System;
using System.Collections.Generic;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    public abstract class ECamDataASBase : ECamData
    {
        public ECamDataASBase(ECamManager eCamMgr)
            : base(eCamMgr)
        {
            // The jerk chart is hidden for this family.
            this.CamEditorProp.JerkChartProp.IsShow = false;
        }

        /// <summary>
        /// Each slave position is rounded to an integer and followed by a comma, including the
        /// last: 0 and 1.6 give "0,2,". No points give an empty string.
        /// </summary>
        public string GetExportSlavePositionData()
        {
            string resultStr = string.Empty;
            foreach (ControlPoint cp in this.ControlPointManager.ControlPointList)
            {
                resultStr += cp.SlavePosition.ToString("#0") + ",";
            }
            return resultStr;
        }

        public void ImportSlavePositionData(string importText)
        {
            ECamProperties prop = this.SuperManager.Properties as ECamProperties;
            // Line breaks also act as separators. Empty pieces, such as the one after the trailing
            // comma from export, are dropped.
            string[] positions = importText.Trim().Replace("\r\n", ",").Split(',');

            List<string> posArray = new List<string>();
            foreach (string pos in positions)
            {
                string fixStr = pos.Trim();
                if (fixStr != string.Empty)
                {
                    posArray.Add(fixStr);
                }
            }

            int arrayCount = posArray.Count;
            // The count is checked against the property limits before any state changes.
            if (arrayCount < prop.ControlPointProperties.MinCpNumber)
            {
                throw new System.Exception(ResourceECam.LessThanMinControlPoints.Replace("%d", prop.ControlPointProperties.MinCpNumber.ToString()));
            }
            else if (arrayCount > prop.ControlPointProperties.MaxCpNumber)
            {
                throw new System.Exception(ResourceECam.ExceedMaxControlPoints.Replace("%d", prop.ControlPointProperties.MaxCpNumber.ToString()));
            }
            this.MaxMasterPosition = 360;
            this.MinMasterPosition = 0;
            this.IsPeriodic = false;
            // Five values give a spacing of 360 / 4 = 90, placing points at 0, 90, 180, 270 and
            // 360.
            double masterDifference = (this.MaxMasterPosition - this.MinMasterPosition) / (arrayCount - 1);

            var cpList = new List<ControlPoint>();

            for (int i = 0; i < arrayCount; i++)
            {
                ControlPoint cp = new ControlPoint(0, 0);
                int slavePos = 0;
                // Non-integer text, including decimals, throws before any control point is added.
                if (!int.TryParse(posArray[i], out slavePos))
                {
                    throw new System.Exception(ResourceGeneral.NotIntegerFormat + "\n" + ResourceGeneral.PositionAt + posArray[i]);
                }
                cp.MasterPosition = masterDifference * i;
                cp.SlavePosition = slavePos;
                cp.CurveInfo = prop.Curves.GetCurveByIndex(0);

                cpList.Add(cp);
                if (i == 0)
                {
                    // The first value seeds both slave bounds; later values widen them.
                    this.MinSlavePosition = this.MaxSlavePosition = cp.SlavePosition;
                }
                else
                {
                    if (cp.SlavePosition < this.MinSlavePosition) this.MinSlavePosition = cp.SlavePosition;
                    if (cp.SlavePosition > this.MaxSlavePosition) this.MaxSlavePosition = cp.SlavePosition;
                }
            }
            this.ControlPointManager.AddControlPointRange(cpList);
        }

        /// <summary>
        /// Six points 72 apart over 0–360 with slaves 1 to 6. The last point gets no curve, as in
        /// ECamDataC2000CommDecoder.
        /// </summary>
        protected override void DoCreateDefaultControlPoints()
        {
            var cp1 = new ControlPoint(0, 1);
            var cp2 = new ControlPoint(72, 2);
            var cp3 = new ControlPoint(144, 3);
            var cp4 = new ControlPoint(216, 4);
            var cp5 = new ControlPoint(288, 5);
            var cp6 = new ControlPoint(360, 6);

            ECamProperties prop = this.SuperManager.Properties as ECamProperties;
            cp1.CurveInfo = prop.Curves.GetCurveByIndex(0);
            cp2.CurveInfo = prop.Curves.GetCurveByIndex(0);
            cp3.CurveInfo = prop.Curves.GetCurveByIndex(0);
            cp4.CurveInfo = prop.Curves.GetCurveByIndex(0);
            cp5.CurveInfo = prop.Curves.GetCurveByIndex(0);

            this.ControlPointManager.AddControlPointRange(new List<ControlPoint>() { cp1, cp2, cp3, cp4, cp5, cp6 });
        }

        /// <summary>
        /// Rebuilds the cam's id and control points from one communication buffer.
        /// </summary>
        public abstract void RestoreCommunicationDataToObject(byte[] commData);
    }
}

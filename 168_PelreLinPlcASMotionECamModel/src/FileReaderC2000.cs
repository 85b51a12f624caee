/*
 * Reads project files for this device. ISP-format data is rejected with
 * PLCTypeNotConsistentException, and cam buffers are restored only into ECamDataC2000 items. ISP
 * settings are checked against what this device accepts.
 */
using PelreLin.Component.Motion.ECam.Model;
using System;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    internal class FileReaderC2000
        : FileReader
    {
        public FileReaderC2000(ECamManagerC2000 manager)
            : base(manager)
        { }

        protected override void RestoreDataFromIspParser(IRootFileNode root)
        {
            throw new PLCTypeNotConsistentException(ResourceGeneral.PLCTypeNotConsistent);
        }

        protected override void RestoreECamDataFromBuffer(IECamData camData, byte[] camBuffer)
        {
            // Cams of other types are ignored without error.
            if (camData is ECamDataC2000 Data)
            {
                Data.RestoreCommunicationDataToObject(camBuffer);
            }
        }

        /// <summary>
        /// Accepts only mode 2 with empty periodic and password fields, a master range of exactly 0
        /// to 360, and a slave range inside Int32 with max above min. The mode is rewritten to 0
        /// once the first check passes, even if a later check fails. A slave range of 0 to 0 fails.
        /// </summary>
        protected override bool IsSettingPropertyValid_ISP(IECamNode node, ref int ecamMode, double masterMin, double masterMax, double slaveMin, double slaveMax)
        {
            double s32Min = System.Convert.ToDouble(int.MinValue);
            double s32Max = System.Convert.ToDouble(int.MaxValue);
            if (ecamMode != 2
                || node.Periodic != string.Empty
                || node.Password != string.Empty)
            {
                return false;
            }
            ecamMode = 0;
            if (masterMin != 0 || masterMax != 360)
            {
                return false;
            }
            if (slaveMin < s32Min
                    || slaveMin > s32Max
                    || slaveMax > s32Max
                    || slaveMax <= slaveMin)

            {
                return false;
            }
            return true;
        }
    }
}

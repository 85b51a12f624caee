using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Plc.WJ.Motion.ECam.Model
{
    /// <summary>
    /// Project-file reader for the WJ series: the cams come from the XML segment; the series has no
    /// ISP cam files, so such a file is refused.
    /// </summary>
    class FileReaderWJ : FileReader
    {
        public FileReaderWJ(ECamManagerWJ manager) : base(manager)
        {
        }

        protected override void RestoreDataFromIspParser(IRootFileNode root)
        {
            throw new PLCTypeNotConsistentException(ResourceGeneral.PLCTypeNotConsistent);
        }

        protected override void RestoreECamDataFromBuffer(IECamData camData, byte[] camBuffer)
        {
        }

        protected override bool IsSettingPropertyValid_ISP(IECamNode node, ref int ecamMode, double masterMin, double masterMax, double slaveMin, double slaveMax)
        {
            return false;
        }
    }
}

using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.FileManager;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Plc.Corner.Motion.ECam.Model.FileManager
{
    /// <summary>
    /// Responsible to read file or other device ECam data.note: image only show the reader part things,and  writer part to FileWriter.
    /// </summary>
    /// <remarks>One time only known one file content and convert to ECam data in the memory.</remarks>
    internal class FileReaderCorner : FileReader
    {
        /// <summary>
        /// Initializes a new instance of <see cref="FileReaderCorner"/>.
        /// </summary>
        /// <param name="manager"><see cref="ECamManager"/> to be used to convert data read.</param>
        public FileReaderCorner(ECamManagerCorner manager) : base(manager)
        {
        }

        /// <summary>
        /// ISP data cannot be loaded for this device family, so this always throws
        /// PLCTypeNotConsistentException.
        /// </summary>
        protected override void RestoreDataFromIspParser(IRootFileNode root)
        {
            throw new PLCTypeNotConsistentException(ResourceGeneral.PLCTypeNotConsistent);
        }

        /// <summary>
        /// The buffer is ignored, and camData is left as it was.
        /// </summary>
        protected override void RestoreECamDataFromBuffer(IECamData camData, byte[] camBuffer)
        {

        }

        /// <summary>
        /// Every ISP setting is accepted, and ecamMode is left unchanged.
        /// </summary>
        protected override bool IsSettingPropertyValid_ISP(IECamNode node, ref int ecamMode, double masterMin, double masterMax, double slaveMin, double slaveMax)
        {
            return true;
        }
    }
}

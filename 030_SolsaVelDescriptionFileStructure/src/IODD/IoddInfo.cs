/*
 * Wraps a parsed IO-Link device description model together with its file path, and always reports
 * the file type as IODD.
 */
namespace SolsaVel.DescriptionFile.Structure.IODD
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DescriptionFile.IODD;
    using SolsaVel.Define.Enum;
    using TEConcept.IOLink.IODD.Types;

    public class IoddInfo : IIoddInfo
    {
        public IoddInfo()
        {

        }

        public FileTypeCode Type
        {
            get { return FileTypeCode.IODD; }
        }

        /// <summary>
        /// Stays null until assigned, because nothing here builds the model.
        /// </summary>
        public IOLinkDeviceDescription_t IoddModel { get; set; }

        public string FilePath { get; set; }
    }
}

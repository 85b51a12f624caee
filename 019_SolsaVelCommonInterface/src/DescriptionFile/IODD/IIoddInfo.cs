/*
 * Exposes a parsed IODD device description model as a settable property.
 */
using TEConcept.IOLink.IODD.Types;

namespace SolsaVel.Common.Interface.DescriptionFile.IODD
{
    public interface IIoddInfo : IFile
    {
        IOLinkDeviceDescription_t IoddModel { get; set; }
    }
}

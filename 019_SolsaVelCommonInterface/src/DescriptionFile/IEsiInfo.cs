/*
 * Describes one ESI device file: source and INI paths, vendor, name, revision and product code as
 * text, and 16x14 image data as a string. DeviceImage is settable and sits beside an ImgChanged
 * flag.
 */
using System.Drawing;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEsiInfo : IFileInfo
    {
        string SourceFilePath { get; }

        string VendorId { get; }

        string Name { get; }

        string ImageData16x14 { get; }

        string VendorName { get; }

        string ESIFileName { get; }

        string Description { get; }
        
        string RevisionNo { get; }
        
        string ProductCode { get; }
        
        string IniPath { get; }

        Image DeviceImage { get; set; }

        bool ImgChanged { get; set; }
    }
}

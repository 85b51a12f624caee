/*
 * Holds the list of operation modes for the Dc section of a device; the list starts empty rather
 * than null.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class DcInfo : IDcInfo
    {
        public DcInfo()
        {
            OpModeList = new List<IOpModeInfo>();
        }

        public IReadOnlyList<IOpModeInfo> OpModeList { get; set; }
    }
}

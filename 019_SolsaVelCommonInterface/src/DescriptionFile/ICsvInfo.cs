/*
 * Collects the per-file entries of the CSV information.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ICsvInfo
    {
        IEnumerable<ICsvFileInfo> FileInfoList { get; }
    }
}

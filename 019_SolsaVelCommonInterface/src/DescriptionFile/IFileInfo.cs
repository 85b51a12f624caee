/*
 * Base shared by IEdsDevice and IEsiInfo, giving each its FileTypeCode.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IFileInfo
    {
        FileTypeCode Type { get; }
    }
}

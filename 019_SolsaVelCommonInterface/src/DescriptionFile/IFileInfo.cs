using SolsaVel.Common.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IFileInfo
    {
        FileTypeCode Type { get; }
    }
}

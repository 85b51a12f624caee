/*
 * EDS identity values held as 64-bit numbers, wider than the ushort and byte fields of IEds; the
 * file type comes from IFileInfo.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsDevice : IFileInfo
    {
        long VendCode { get; }
        long ProdType { get; }
        long ProdCode { get; }
        long MajRev { get; }
        long MinRev { get; }
    }
}

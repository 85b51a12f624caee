/*
 * One EDS reference listed in a DDF's user-defined section, with an Id, vendor code, product type,
 * product code and major and minor revision bytes.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEds
    {
        ushort Id { get; }
        ushort VendCode { get; }
        ushort ProdType { get; }
        ushort ProdCode { get; }
        byte MajRev { get; }
        byte MinRev { get; }

    }
}

/*
 * One parameter read/write entry: read and write functions, area, address, parameter number,
 * checksum and write limit. Every member except Id is text.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IParamRW
    {

        ushort Id { get; }
        string Name { get; }
        string ReadFunc { get; }
        string WriteFunc { get; }
        string AreaCode { get; }
        string Address { get; }
        string ParamNo { get; }
        string Checksum { get; }
        string WriteLimit { get; }

    }
}

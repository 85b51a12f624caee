/*
 * Access rights and the PDO mapping kind of an object.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IFlagInfo
    {
        IFlagAccess Access { get; }
        PdoMappingType PdoMapping { get; }
    }
}

/*
 * One fixed bit of a parameter, as a bit number and its byte value.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IFixed
    {
        byte BitNumber { get; }
        byte Value { get; }
    }
}

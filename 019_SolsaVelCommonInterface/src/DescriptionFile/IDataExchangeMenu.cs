/*
 * A menu entry with a 64-bit id and a name, pointing at one data exchange.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IDataExchangeMenu
    {
        long Id { get; }
        string Name { get; }
        IDataExchange DataExchange { get; }
    }
}

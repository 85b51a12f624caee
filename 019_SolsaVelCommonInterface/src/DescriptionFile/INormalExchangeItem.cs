/*
 * One exchange item, placed by data unit, start word, start bit and length, with a main name and
 * the English name NameENG.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface INormalExchangeItem
    {
        long Id { get; }
        long ItemId { get; }
        string Name { get; }
        DataUnit DataUnit { get; }
        long WordBegin { get; }
        long BitBegin { get; }
        long Length { get; }

        string NameENG { get; }
    }
}

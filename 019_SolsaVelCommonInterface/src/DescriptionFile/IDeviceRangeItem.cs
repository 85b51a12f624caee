/*
 * One range: a data type plus a size and a fill size held as 64-bit values.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IDeviceRangeItem
    {
        DataType Type { get; }
        long Size { get; }
        long FillSize { get; }
    }
}

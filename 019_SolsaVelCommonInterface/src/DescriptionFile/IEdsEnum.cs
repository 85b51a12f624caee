/*
 * A keyed, numbered EDS enumeration whose EnumN list pairs numeric values with strings.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsEnum
    {
        string Key { get; }
        int Number { get; }
        List<IEdsEnumItem> EnumN { get; }
    }
}

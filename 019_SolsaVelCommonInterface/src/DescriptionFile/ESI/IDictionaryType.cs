/*
 * Holds an object dictionary as a read-only list of objects.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IDictionaryType
    {
        IReadOnlyList<IObjectType> ObjectList { get; }
    }
}

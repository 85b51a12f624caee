/*
 * One slot: its id, module id and the detailed module types listed for it.
 */
using SolsaVel.Define.Enum;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ISlot
    {
        ushort Id { get; }
        string ModuleId { get; }

        IEnumerable<DetailModuleType> TypeList { get; }

    }
}

/*
 * A menu entry that groups parameter read/write entries under one id and name.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IParamMenu
    {
        long Id { get; }
        string Name { get; }
        IReadOnlyList<IParamRW> ParamRwList { get; }

    }
}

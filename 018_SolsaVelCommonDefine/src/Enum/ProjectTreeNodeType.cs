/*
 * Project tree node kinds; ProjectName is fixed at 0 and the rest count up to Module at 6.
 */
using SolsaVel.Define.Language;
using System;

namespace SolsaVel.Define.Enum
{
    public enum ProjectTreeNodeType : int
    {
        ProjectName = 0,
        Station,
        ProgramingBlock,
        PlcTag,
        NetworkFolder,
        NodeFolder,
        Module
    }
}

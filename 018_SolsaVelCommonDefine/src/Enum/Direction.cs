using System;

namespace SolsaVel.Common.Define.Enum
{
    public enum Direction : int
    {
        Client = 0,
        Server
    }
}

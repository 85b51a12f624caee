/*
 * Client is 0 and the default; Server is 1.
 */
using System;

namespace SolsaVel.Define.Enum
{
    public enum Direction : int
    {
        Client = 0,
        Server
    }
}

/*
 * None is 0; MS_and_NS_Both (3) equals MS_Only | NS_Only.
 */
using System;

namespace SolsaVel.Define.Enum
{
    public enum LedSupport : int
    {
        None = 0,
        MS_Only,
        NS_Only,
        MS_and_NS_Both
    }
}

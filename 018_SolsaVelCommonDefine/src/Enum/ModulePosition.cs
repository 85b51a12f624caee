using System;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Middle is 0 and is the default.
    /// </summary>
    public enum ModulePosition
    {
        Middle=0,   // midlle
        Left,       // left
        Right,       // right
        Bottom,
        // Members that the network device model names.
        DC = 4,
        First = 5,
        SFC = 6,
        Second = 7,
        TypeXFor3Axis = 8,
        Xalia = 9,
        XaliaSlave = 10,
        // Members that the network model (036) names.
        Center = 20,
        ExpansionAndSpecial = 21,
        Local = 22,
        Main = 23,
        MainModule = 24,
        Power = 25,
        PowerModule = 26,
        Remote = 27,
        SingleExtend = 28,
        SingleMain = 29,
        // Members that the AS device view (006) names.
        End,
        Front,
        // Named by the configurator (209 HWCONFIG).
        InRack,
    }
}

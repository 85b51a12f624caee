namespace PelreLin.DranoVel.Programming.Utility.Option
{
    /// <summary>
    /// Each Level_n is stored as n+1, so None (0) stays distinct from Level_0 (1). To get the level
    /// number, subtract 1.
    /// </summary>
    public enum CompilerOption_Optimization_C
    {
        None = 0,
        Level_0 = 1,
        Level_1 = 2,
        Level_2 = 3,
        Level_3 = 4,
        // The C compiler page's choices: the levels chosen one by one (Specific) or left to the
        // compiler (Auto).
        Specific = 5,
        Auto = 6
    }
}

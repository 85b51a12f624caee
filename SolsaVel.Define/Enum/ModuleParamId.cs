namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Numbers of the module parameters that the code names.
    /// </summary>
    public enum ModuleParamId : uint
    {
        Param0 = 0,
        Param1 = 1,
        Param20 = 20,
        Param21 = 21,
    }
}

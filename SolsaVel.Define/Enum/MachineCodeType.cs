namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// What a machine code of a DDF user-define identifies.
    /// </summary>
    public enum MachineCodeType
    {
        Cpu,
        Module,
        Power,
        MainRack,
        ExtensionRack,
        As,
        AS324mt
    }
}

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The access type of a module parameter as the parameter table file (PTF) numbers it: field 3
    /// of a bus module's ParamN line in the hardware files. The numbers are kept as they are read;
    /// R (0) is the unclassified type a line falls back to.
    /// </summary>
    public enum MdsFieldType
    {
        R = 0,
        OTHER,
    }
}

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Bits of a parameter's descriptor field.
    /// </summary>
    public enum Descriptor : ushort
    {
        ReadOnly = 0x10
    }
}

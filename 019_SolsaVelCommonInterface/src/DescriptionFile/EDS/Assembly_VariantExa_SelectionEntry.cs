namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Entry kinds a selection in an extended variant may refer to.
    /// </summary>
    public enum Assembly_VariantExa_SelectionEntry
    {
        ParamN = 0,
        AssemN,
        AssemExaN,
        ArrayN,
        // Kinds that the EDS parser adds.
        AssemByAddress = 100,
        AssemBySize = 101,
    }
}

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
        // Names that the EDS parser uses: the same values, and the kinds it adds.
        Params = ParamN,
        Array = ArrayN,
        AssemByAddress = 100,
        AssemBySize = 101,
    }
}

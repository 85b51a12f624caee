namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// The kind of a tag the project keeps. It stands in this assembly because ITag names it.
    /// </summary>
    public enum TagType
    {
        Variable,
        PlcRegister,
    }
}

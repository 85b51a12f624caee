namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// The use of an EtherCAT sync manager, named as in the ESI file.
    /// </summary>
    public enum SmType
    {
        MBoxOut,
        MBoxIn,
        Outputs,
        Inputs
    }
}

namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// The use of an EtherCAT FMMU, named as in the ESI file.
    /// </summary>
    public enum FmmuType
    {
        Outputs,
        Inputs,
        MBoxState
    }
}

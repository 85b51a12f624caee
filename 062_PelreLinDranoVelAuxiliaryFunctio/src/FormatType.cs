namespace PelreLin.DranoVel.Auxiliary.Function.PlcReset
{
    /// <summary>
    /// What the PLC reset sends: Format resets the controller's module (ExeControllerResetModule),
    /// ProgramCleaning clears its program (ExeControllerProgramClear).
    /// </summary>
    public enum FormatType
    {
        Format,
        ProgramCleaning,
    }
}

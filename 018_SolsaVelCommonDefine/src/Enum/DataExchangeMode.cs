namespace SolsaVel.Define.Enum
{
    public enum DataExchangeMode : int
    {
        /// <summary>
        /// ProgramControl is 0 and is therefore the default mode.
        /// </summary>
        ProgramControl = 0,
        PLCRun,
        AlwaysEnable
    }
}

namespace SolsaVel.Define.Enum
{
    public enum DataExchangeMode : int
    {
        /// <summary>
        /// ProgramControl is 0 and is therefore the default mode.
        /// </summary>
        ProgramControl = 0,
        PLCRun,
        AlwaysEnable,
        // Members that the network device model names.
        Auto = 3,
        BlockMode = 4,
        Continuous = 5,
        Master = 6,
        Polling = 7,
    }
}

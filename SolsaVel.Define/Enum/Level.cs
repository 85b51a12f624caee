namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The level of a log entry, from the least to the most severe.
    /// </summary>
    public enum Level
    {
        Debug,
        Info,
        Warn,
        Warning,
        Error,
        Exception,
        Fatal,
        // Members that the network device model names.
        None = 7,
        // The level of the parameter grid rows' (SolsaVel.ViewModel) fault dumps.
        Dump,
        // The most detailed level: user command logs of the EtherCAT network.
        Verbose = 9,
        // Members that the AS device view (006) names.
        Alert,
        Information,
        // The level of the configurator's (209) own output messages.
        Message,
    }
}

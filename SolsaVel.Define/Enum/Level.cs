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
        Fatal
    }
}

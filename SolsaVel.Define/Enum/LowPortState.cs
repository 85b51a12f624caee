namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The link state of a rack's lower (extension) port, main or backup.
    /// </summary>
    public enum LowPortState
    {
        Normal,
        Unset,
        Unknown,
        NotChecked,
        Connect,
        DisConnect,
        NotEstablished,
        ErrorEstablished,
    }
}

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The edit and online state of a network node as the network views show it: normal, marked by
    /// copy or cut, found or missing online, or detached from the configuration.
    /// </summary>
    public enum NodeEditStatus
    {
        Normal,
        No,
        Copied,
        Cut,
        New,
        Clean,
        Online,
        Alive,
        Fake,
        DETACH,
    }
}

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The state of a rack of a node: in the editor (normal, cut) and as read from the controller.
    /// </summary>
    public enum RackState
    {
        Normal,
        Cut,
        NoPower,
        Offline,
        Recovery,
        Unauthorized,
        Redundant,
        HotSwapping,
        Identical,
        Modified,
        Mismatch,
        Error,
        OnlineFaild,
        Configuration_Ok,
        Configuration_Ok_With_Warning,
    }
}

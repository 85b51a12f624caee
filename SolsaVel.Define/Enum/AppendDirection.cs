namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Where a module goes relative to a rack or to another module: at its left or right, in
    /// front of or behind it, at the tail or bottom of the rack, or after the group master or
    /// slave it follows.
    /// </summary>
    public enum AppendDirection
    {
        Left,
        Right,
        Front,
        Behind,
        Bottom,
        FollowGroupMaster,
        FollowSlave,
        // Members that the AS device view (006) names.
        Append,
        Backward,
        Dependent,
        Forward,
        Head,
        Insert,
        // The rack's tail is its right end: the AS view looks up the right placeholder it draws under this name.
        Tail = Right,
    }
}

namespace SolsaVel.Define.Project
{
    /// <summary>
    /// Status of an installed description file. The first three are the values stored as Lock in
    /// the catalogue (0 to 2); any other stored value reads back as InValid.
    /// </summary>
    public enum DescriptionFileStatus
    {
        NotLocked = 0,
        Locked = 1,
        Default = 2,
        InValid,
        New,
        Official,
        User
    }
}

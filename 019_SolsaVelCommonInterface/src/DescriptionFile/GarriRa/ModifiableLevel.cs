namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// Who may change an entry: User allows the end user, Internal allows the tool only, No allows
    /// neither.
    /// </summary>
    public enum ModifiableLevel
    {
        User = 0,
        Internal = 1,
        No = 2,
        // An init command the rules may add although the ESI dictionary lacks its object (120).
        AdditionAllowed = 3,
    }
}

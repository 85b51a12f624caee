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
        // Names that the rule files and readers use for the same levels.
        Allow = User,
        AllowWithNotication = Internal,
        MultistepAuthorization = Internal,
        Deny = No,
        // Names that the EtherCAT rule manager (120) uses: a value the user may change or remove.
        Modifiable = User,
        Removable = User,
        // An init command the rules may add although the ESI dictionary lacks its object (120).
        AdditionAllowed = 3,
    }
}

namespace SolsaVel.Common.Interface.DescriptionFile.ObledexECAT
{
    /// <summary>
    /// Who may change an entry: User allows the end user, Internal allows the tool only, No allows
    /// neither.
    /// </summary>
    public enum ModifiableLevel
    {
        User = 0,
        Internal = 1,
        No = 2
    }
}

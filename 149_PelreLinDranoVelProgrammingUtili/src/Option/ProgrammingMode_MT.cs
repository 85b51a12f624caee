namespace PelreLin.DranoVel.Programming.Utility.Option
{
    /// <summary>
    /// Add and Insertion are distinct values here (1 and 2), unlike the Insertion/Overwrite pair in
    /// the other mode enums.
    /// </summary>
    public enum ProgrammingMode_MT
    {
        None = 0,
        Add = 1,
        Insertion = 2,
        LoadPreviousSetting = 3,
        // The modes that the programming options page sets: names shown as symbols, or as
        // numeric addresses.
        modeSymbol = 4,
        modeNumbericEx = 5,
        // The monitor table's edit mode option: off (the previous mode stays), or automatic.
        OFF = 6,
        AUTO = 7
    }
}

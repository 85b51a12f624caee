namespace PelreLin.DranoVel.Programming.Utility.Option
{
    /// <summary>
    /// None is 0 and is the default. LoadPreviousSetting is 3.
    /// </summary>
    public enum ProgrammingMode_IL
    {
        None = 0,
        Insertion = 1,
        Overwrite = 2,
        LoadPreviousSetting = 3,
        // The modes that the programming options page sets: names shown as symbols, or as
        // numeric addresses.
        modeSymbol = 4,
        modeNumbericEx = 5
    }
}

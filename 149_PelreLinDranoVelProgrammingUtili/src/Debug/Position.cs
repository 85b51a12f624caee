namespace PelreLin.DranoVel.Programming.Utility.Debug
{
    /// <summary>
    /// Program is 0 and is the default.
    /// </summary>
    public enum Position
    {
        Program,
        VariableTable,
        None
    }
}

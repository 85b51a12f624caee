namespace PelreLin.DranoVel.Programming.Utility.Debug
{
    /// <summary>
    /// Program is 0 and is the default.
    /// </summary>
    public enum Position
    {
        Program,
        VariableTable,
        None,
        // A location inside a function block's code, and one in a parameter of a call.
        InFb,
        Parameter,
    }
}

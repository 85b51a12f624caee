namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    /// <summary>
    /// What a macro head on the ladder canvas opens: a plain macro, a function or an MPS group.
    /// </summary>
    public enum MacroType
    {
        normal,
        function,
        mps
    }
}

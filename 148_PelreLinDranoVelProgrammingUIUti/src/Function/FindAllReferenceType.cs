namespace PelreLin.DranoVel.Programming.UI.Utility.Function
{
    /// <summary>
    /// Scope for finding all references, either global or local.
    /// </summary>
    public enum FindAllReferenceType
    {
        Global,
        Local
    }
}

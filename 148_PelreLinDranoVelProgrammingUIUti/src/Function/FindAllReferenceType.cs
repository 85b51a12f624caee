namespace PelreLin.DranoVel.Programming.UI.Utility.Function
{
    /// <summary>
    /// Scope for finding all references, either global or local.
    /// </summary>
    public enum FindAllReferenceType
    {
        Global,
        Local,
        // Searches that the SFC editor starts: in the POU being edited, and in every POU.
        CurrentPou,
        POU
    }
}
